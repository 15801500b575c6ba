/*
 * Keeps pocoyo, Pato and Elly animating together while they ride the car. Each frame, Update reads
 * pocoyo's animator state. On an arrow key it starts the same pose on all three and reports a
 * combo. The pose depends on whether that state faces front (Iddle, Jump_Standard) or back
 * (IddleBack, Jump_B_Standard), and setPose does the same from an index. A pose started while idle
 * ends after TimePose seconds through endTimePose, and Jump and endJump cancel that timer.
 * playersInCar is a queue of riders: showNewCharacter appends and removeCharacterInCar moves the
 * head into characterOutCar. characteresCrahs then reads characterOutCar, so removal must come
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatorCharacteres : MonoBehaviour {
	
	public PatoController Pato;
	public EllyController Elly;
	public PocoyoController pocoyo;
	public GameObject pajaritos;
	public Animator Pajarito_1, Pajarito_2;
	public ManagerCharacterRunning managerRunning;
	
	/// <summary>
	/// Pose ids passed to posePocoyo, posePato and poseElly; the front and back facings use
	/// different ids for the same arrow.
	/// </summary>
	private static int POSEDISCO = 1;
	private static int PIRATA = 2;
	private static int POSETE = 3;
	private static int POSESLEEP = 4;
	private static int MUSIC = 5;
	private static int POSESELFIE = 6;
	private static int CIRCUS = 7;
	private static int ARTIST = 8;
	
	private MovementCar car;
	/// <summary>
	/// Refreshed from pocoyo at the start of each Update; setPose reads the value left by the last
	/// Update rather than fetching a new one.
	/// </summary>
	private AnimatorStateInfo currentBaseState;
	/// <summary>
	/// Riders in boarding order; only Pato and Elly are ever added, and the count is passed to Pato
	/// so he can place himself in the car.
	/// </summary>
	private List<playerRunning> playersInCar;
	private playerRunning characterOutCar;
	private bool inPose;
	/// <summary>
	/// Set by Jump and cleared by endJump, so endJump does nothing unless a Jump came before it.
	/// </summary>
	private bool pushJump;
	private float TimePose = 2.0f;

	// Use this for initialization
	void Start () {
		// Pato and Elly start hidden and appear only through showNewCharacter; both get the car
		// transform to follow.
		car = GetComponent<MovementCar> ();
		playersInCar = new List<playerRunning> ();
		pushJump = false;
		Elly.gameObject.SetActive(false);
		Pato.gameObject.SetActive(false);
		Elly.carPocoyo = car.gameObject.transform;
		Pato.carPocoyo = car.gameObject.transform;
		
	}

	void Update () {
		currentBaseState = pocoyo.getCurrentBase();
		
		// Up maps to POSEDISCO facing front and MUSIC facing back, then registers CE_UP even if
		// neither pose branch ran.
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			// && binds tighter than ||, so this reads (!inPose && Iddle) || Jump_Standard: while
			// jumping, a new pose starts even during another pose.
			if(!inPose && currentBaseState.IsName("Iddle") || currentBaseState.IsName("Jump_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				pocoyo.posePocoyo(POSEDISCO);
				Pato.posePato(POSEDISCO);
				Elly.poseElly(POSEDISCO);
				
				// The end timer is armed only from the idle state; for a pose begun mid-jump,
				// endJump clears inPose instead.
				if(currentBaseState.IsName("Iddle"))
					Invoke("endTimePose", TimePose);
			}
			if(!inPose && currentBaseState.IsName("IddleBack") || currentBaseState.IsName("Jump_B_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				pocoyo.posePocoyo(MUSIC);
				Pato.posePato(MUSIC);
				Elly.poseElly(MUSIC);

				if(currentBaseState.IsName("IddleBack"))
					Invoke("endTimePose", TimePose);
			}
			ComboManager.GetInstance().setCombo(ComboEnum.CE_UP);
		}
		
		// Down, Left and Right repeat the Up pattern. Down gives PIRATA or POSESELFIE, Left gives
		// POSETE or CIRCUS, and Right gives POSESLEEP or ARTIST, for front or back.
		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			if(!inPose && currentBaseState.IsName("Iddle") || currentBaseState.IsName("Jump_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				pocoyo.posePocoyo(PIRATA);
				Pato.posePato(PIRATA);
				Elly.poseElly(PIRATA);
				
				if(currentBaseState.IsName("Iddle"))
					Invoke("endTimePose", TimePose);
			}
			if(!inPose && currentBaseState.IsName("IddleBack") || currentBaseState.IsName("Jump_B_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				pocoyo.posePocoyo(POSESELFIE);
				Pato.posePato(POSESELFIE);
				Elly.poseElly(POSESELFIE);

				if(currentBaseState.IsName("IddleBack"))
					Invoke("endTimePose", TimePose);
			}
			ComboManager.GetInstance().setCombo(ComboEnum.CE_DOWN);
		}
		
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			if(!inPose && currentBaseState.IsName("Iddle") || currentBaseState.IsName("Jump_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				pocoyo.posePocoyo(POSETE);
				Pato.posePato(POSETE);
				Elly.poseElly(POSETE);
				
				if(currentBaseState.IsName("Iddle"))
					Invoke("endTimePose", TimePose);
			}
			if(!inPose && currentBaseState.IsName("IddleBack") || currentBaseState.IsName("Jump_B_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				pocoyo.posePocoyo(CIRCUS);
				Pato.posePato(CIRCUS);
				Elly.poseElly(CIRCUS);
				
				if(currentBaseState.IsName("IddleBack"))
					Invoke("endTimePose", TimePose);
			}
			ComboManager.GetInstance().setCombo(ComboEnum.CE_LEFT);
		}
		
		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			if(!inPose && currentBaseState.IsName("Iddle") || currentBaseState.IsName("Jump_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				pocoyo.posePocoyo(POSESLEEP);
				Pato.posePato(POSESLEEP);
				Elly.poseElly(POSESLEEP);
				
				if(currentBaseState.IsName("Iddle"))
					Invoke("endTimePose", TimePose);
			}
			if(!inPose && currentBaseState.IsName("IddleBack") || currentBaseState.IsName("Jump_B_Standard"))
			{
				CancelInvoke("endTimePose");
				inPose = true;
				
				pocoyo.posePocoyo(ARTIST);
				Pato.posePato(ARTIST);
				Elly.poseElly(ARTIST);
				
				if(currentBaseState.IsName("IddleBack"))
					Invoke("endTimePose", TimePose);
			}
			ComboManager.GetInstance().setCombo(ComboEnum.CE_RIGHT);
		}
		
		// Only the idle states follow the car's speed; during poses and jumps all three animators
		// run at 1.0.
		if(currentBaseState.IsName("Iddle") || currentBaseState.IsName("IddleBack"))
		{
			float speed = car.getVelocityCharacteres();
			Pato.setSpeed(speed);
			Elly.setSpeed(speed);
			pocoyo.setSpeed(speed);
		}
		else
		{
			Pato.setSpeed(1.0f);
			Elly.setSpeed(1.0f);
			pocoyo.setSpeed(1.0f);
		}
		
	}

	/// <summary>
	/// Pato receives the rider count so he can place himself; adding Elly instead makes Pato
	/// recompute his slot from the new count. Any other player value is ignored.
	/// </summary>
	public void showNewCharacter(playerRunning player, string position)
	{
		if(player == playerRunning.PR_PATO)
		{
			playersInCar.Add(playerRunning.PR_PATO);
			Pato.visibleCharacter(true, playersInCar.Count, position);
		}
		else if(player == playerRunning.PR_ELLY)
		{
			playersInCar.Add(playerRunning.PR_ELLY);
			Elly.visibleCharacter(true, position);
			Pato.changePositionCar(playersInCar.Count);
		}
	}

	/// <summary>
	/// pocoyo is always called, while Pato and Elly are called only if active, since they may not
	/// have boarded yet.
	/// </summary>
	void endTimePose()
	{
		pocoyo.endTimePose();
		if(Pato.gameObject.activeSelf)
		{
			Pato.endTimePose();
		}
		
		if(Elly.gameObject.activeSelf)
		{
			Elly.endTimePose();
		}
		inPose = false;
	}
	
	/// <summary>
	/// Cancels any pending pose end and clears inPose so a jump overrides a pose, then marks
	/// pushJump for endJump.
	/// </summary>
	public void Jump()
	{
		CancelInvoke("endTimePose");
		inPose = false;
		pushJump = true;
		pocoyo.Jump();
		if(Pato.gameObject.activeSelf)
		{
			Pato.Jump(playersInCar.Count);
		}
		
		if(Elly.gameObject.activeSelf)
		{
			Elly.Jump();
		}
	}
	
	public void endJump(string position)
	{
		
		if(pushJump)
		{
			CancelInvoke("endTimePose");
			inPose = false;
			pocoyo.endJump(position);

			// Front resets the birds to the local origin. Back moves them 7 units along local z
			// and turns them 180 degrees about y (quaternion 0,1,0,0). Any other string leaves
			// them in place, and nothing moves if Pajarito_1 is unset.
			if(position == "Front" && Pajarito_1 != null)
			{
				pajaritos.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				pajaritos.transform.localRotation = Quaternion.identity;
				Pajarito_1.SetBool("positionFront", true);
				Pajarito_2.SetBool("positionFront", true);
			}
			else if(position == "Back" && Pajarito_1 != null)
			{
				Pajarito_1.SetBool("positionFront", false);
				Pajarito_2.SetBool("positionFront", false);
				pajaritos.transform.localPosition= new Vector3(0.0f, 0.0f, 7.0f);
				pajaritos.transform.localRotation = new Quaternion(0.0f, 1.0f, 0.0f, 0.0f);
			}

			if(Pato.gameObject.activeSelf)
			{
				Pato.endJump(position, playersInCar.Count);
			}
			
			if(Elly.gameObject.activeSelf)
			{
				Elly.endJump(position);
			}
			
			pushJump = false;
		}
	}
	
	/// <summary>
	/// typePose 0 to 3 mirrors the Up, Down, Left and Right keys, but unlike Update it poses Pato
	/// and Elly only while they are active. Any other index still sets inPose and arms the end
	/// timer, without starting a pose or a combo.
	/// </summary>
	public void setPose(int typePose)
	{
		// Same precedence as in Update: a jump state enters this branch whatever inPose holds.
		if(!inPose && currentBaseState.IsName("Iddle") || currentBaseState.IsName("Jump_Standard"))
		{
			CancelInvoke("endTimePose");
			inPose = true;
			
			if(typePose == 0)//POSEDISCO
			{
				pocoyo.posePocoyo(POSEDISCO);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(POSEDISCO);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(POSEDISCO);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_UP);
			}
			else if(typePose == 1)
			{
				pocoyo.posePocoyo(PIRATA);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(PIRATA);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(PIRATA);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_DOWN);
			}
			else if(typePose == 2)
			{
				pocoyo.posePocoyo(POSETE);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(POSETE);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(POSETE);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_LEFT);
			}
			else if(typePose == 3)
			{
				pocoyo.posePocoyo(POSESLEEP);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(POSESLEEP);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(POSESLEEP);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_RIGHT);
			}
			
			if(currentBaseState.IsName("Iddle"))
				Invoke("endTimePose", TimePose);
		}
		else if(!inPose && currentBaseState.IsName("IddleBack") || currentBaseState.IsName("Jump_B_Standard"))
		{
			CancelInvoke("endTimePose");
			inPose = true;
			
			if(typePose == 0)
			{
				pocoyo.posePocoyo(MUSIC);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(MUSIC);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(MUSIC);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_UP);
			}
			else if(typePose == 1)
			{
				pocoyo.posePocoyo(POSESELFIE);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(POSESELFIE);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(POSESELFIE);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_DOWN);
			}
			else if(typePose == 2)
			{
				pocoyo.posePocoyo(CIRCUS);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(CIRCUS);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(CIRCUS);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_LEFT);
			}
			else if(typePose == 3)
			{
				pocoyo.posePocoyo(ARTIST);
				if(Pato.gameObject.activeSelf)
				{
					Pato.posePato(ARTIST);
				}
				if(Elly.gameObject.activeSelf)
				{
					Elly.poseElly(ARTIST);
				}
				
				ComboManager.GetInstance().setCombo(ComboEnum.CE_RIGHT);
			}
			
			if(currentBaseState.IsName("IddleBack"))
				Invoke("endTimePose", TimePose);
		}
	}
	
	/// <summary>
	/// Relies on characterOutCar, which removeCharacterInCar sets. pocoyo crashes when the car was
	/// empty. For Elly or Pato, the running manager relaunches them before their crash animation,
	/// and Elly leaving makes Pato recompute his slot.
	/// </summary>
	public void characteresCrahs()
	{
		CancelInvoke("endTimePose");
		inPose = false;
		
		if(characterOutCar == playerRunning.PR_POCOYO)
		{
			pocoyo.Crash();
		}
		else if(characterOutCar == playerRunning.PR_ELLY)
		{
			managerRunning.relaunchPlayerRunning(characterOutCar);
			if(Elly.gameObject.activeSelf)
			{
				Elly.Crash();
				Pato.changePositionCar(playersInCar.Count);
			}
		}
		else if(characterOutCar == playerRunning.PR_PATO)
		{
			managerRunning.relaunchPlayerRunning(characterOutCar);
			if(Pato.gameObject.activeSelf)
			{
				Pato.Crash();
			}
		}
	}
	
	/// <summary>
	/// Removes the first rider, so riders leave in the order they boarded; with nobody aboard,
	/// PR_POCOYO becomes the one out of the car.
	/// </summary>
	public void removeCharacterInCar()
	{
		if(playersInCar.Count > 0)
		{
			characterOutCar = playersInCar[0];
			playersInCar.Remove( playersInCar[0]);
		}
		else
		{
			characterOutCar = playerRunning.PR_POCOYO;
		}
	}
	
	public playerRunning getCharacterOutCar()
	{
		return characterOutCar;
	}
	
	/// <summary>
	/// One rider returns that rider and two return PR_BOTH; zero, or any other count, falls back to
	/// PR_POCOYO.
	/// </summary>
	public playerRunning characteresInCar()
	{
		playerRunning retorno;
		if(playersInCar.Count == 1)
		{
			retorno = playersInCar[0];
		}
		else if(playersInCar.Count == 2)
		{
			retorno = playerRunning.PR_BOTH;
		}
		else
		{
			retorno = playerRunning.PR_POCOYO;
		}
		
		return retorno;
	}
	
}
