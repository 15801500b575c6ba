/*
 * Runs a car selection carousel. Start copies chest unlock data and saved purchases into each
 * car's UICarSelected and reorders the list so the saved car sits at slot 6, where actualIndex
 * starts. It then lays the cars out on a circle. The left and right buttons turn the whole
 * carousel one step and move actualIndex, while a fade and slide of the skill box hides the swap
 * as ShowInfo redraws name, stars, progress and the Play/Use choice. Touch drags spin the car at
 * actualIndex with decaying inertia. buyCar and playCar persist the choice, and the blocked flag
 * keeps turns from overlapping.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;

public class UIGarage : MonoBehaviour
{
	/// <summary>
	/// The car currently in front, which is the one that touch spins and idle inertia rotate.
	/// </summary>
	private GameObject actualGameObject;
	
	public GameObject skillBox, progressBar, bar;
	public Button playButton, useButton, leftButton, rightButton;
	public GameObject panelUnavailable;

	public List<GameObject> cars;
	public Text percentageValue;

	public int radius = 20;

	public int defaultAngle;
	
	bool dragging = false;
	/// <summary>
	/// Inertia state: accel decays by friction each idle frame, and delay scales how much of the
	/// fling survives.
	/// </summary>
	float defaultSpeed = 0.2f, accel = 0f, friction = 0.8f, pressedPosX, delay = 1f;
	/// <summary>
	/// actualIndex points into the sorted cars list; actualPlayIndex is the selected car's index
	/// plus one, matching the +1 offset used for the save index.
	/// </summary>
	int actualIndex = 6, actualPlayIndex, inc;
	bool blocked = false;

    public ChestData chestdata;

    private bool launched = false;

    public Canvas canvas;


    void Start ()
	{
        // cars[0] gets no chest data, so chest item i maps to cars[i + 1]; cars needs at least one
        // entry more than the chest item array.
        for (int i = 0; i < chestdata.items.Length; i++)
        {
            cars[i + 1].GetComponent<UICarSelected>().amountToUnlock = chestdata.items[i].amountToUnlock;
            cars[i + 1].GetComponent<UICarSelected>().nameIndex = chestdata.items[i].title;
            cars[i + 1].GetComponent<UICarSelected>().actualAmount = SGamePackageSaveNew.GetInstance().piecesOfCar[i];
            // Marks the car bought when its chest index appears anywhere in the saved bought list;
            // duplicates just set true again.
            for (int j = 0; j < SGamePackageSaveNew.GetInstance().getCarsBought().Count; j++)
            {
                if (SGamePackageSaveNew.GetInstance().getCarsBought()[j] == i)
                    cars[i + 1].GetComponent<UICarSelected>().bought = true;
            }
        }

        // The saved car index is shifted by one to match the list slot offset above.
        int actual = SGamePackageSaveNew.GetInstance().car + 1;
		actualPlayIndex = actual;
		
		// Els ordno de manera que el del mig sigui sempre el seleccionat
		for(int i = 0; i < cars.Count; i++){
			if(i == actual){
				cars[i].GetComponent<UICarSelected>().order = 6;
			}
			else if(i == 6){
				cars[i].GetComponent<UICarSelected>().order = actual;
			}
			else{
				cars[i].GetComponent<UICarSelected>().order = i;
			}
		}
		cars.Sort(delegate(GameObject car1, GameObject car2)
		{
			return (int)Mathf.Sign(car1.GetComponent<UICarSelected>().order - car2.GetComponent<UICarSelected>().order);
		});
		
		// This must come after the sort, since the object at slot 6 has just changed.
		actualGameObject = cars[actualIndex].gameObject;
		
		// El poso "circular"
		for(int i = 0; i < cars.Count; i++){
			// Cars are spaced evenly around the circle. With 8 cars each step is 45 degrees at a
			// distance of radius.
			float theta = i * Mathf.PI * 2 / cars.Count;
			
			Vector3 pos = new Vector3(Mathf.Cos(theta), 0, Mathf.Sin(theta)) * radius;
			cars[i].gameObject.transform.localPosition = pos;
			
			// i * 360 / cars.Count is integer division, so with counts that do not divide 360 the
			// facing angles are truncated to whole degrees.
			cars[i].gameObject.transform.localRotation = Quaternion.Euler(0f, 360 - (i * 360 / cars.Count) + defaultAngle, 0f);
		}
		
		// L'animació del nom i les estrelles del principi
		skillBox.GetComponent<CanvasGroup>().alpha = 0f;
		
        launched = true;
        OnEnable();
	}

    /// <summary>
    /// launched is set by Start, which then runs this itself, since the first enable comes before
    /// Start: the intro slide plays once, after Start. Later enables just clear any leftover block.
    /// </summary>
    void OnEnable()
    {
        if (this.launched)
        {
            animateOnStart();
            this.launched = false;
        }
        unblock();
    }

    public void pressLeftButton(){
		dragging = false;
		// While a turn is running, both buttons do nothing; unblock clears the flag when the
		// one-second rotation ends.
		if(!blocked){
            leftButton.interactable = false;
			blocked = true;
			// One step is 360 / cars.Count degrees in integer division, turned over one second.
			iTween.RotateAdd(this.gameObject, iTween.Hash("y", (-360)/cars.Count, "time", 1, "easetype", "easeInOutCubic", "onComplete", "unblock"));
			
			animate();
			
			// Wraps below zero to the last car, so the index always stays in range of cars.
			actualIndex--;
			if(actualIndex < 0){
				actualIndex = cars.Count - 1;
			}
			
			actualGameObject = cars[actualIndex].gameObject;
		}
	}
	public void pressRightButton(){
		dragging = false;
		if(!blocked){
			rightButton.interactable = false;
			blocked = true;
			// Same step in the opposite direction.
			iTween.RotateAdd(this.gameObject, iTween.Hash("y", (360)/cars.Count, "time", 1, "easetype", "easeInOutCubic", "oncomplete", "unblock"));
			
			animate();
			
			actualIndex++;
			// Wraps past the end back to the first car.
			if(actualIndex == cars.Count){
				actualIndex = 0;
			}
			
			actualGameObject = cars[actualIndex].gameObject;
		}
	}
	
	void onComplete(){
		// Called when the fade-out ends, so the info is redrawn while the skill box is invisible
		// and then faded back in over 0.5 s.
		ShowInfo();
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "time", .5f, "easetype", "easeOutCubic", "onupdate", "fade"));
	}
	void animate(){
		// Two tweens start together: alpha goes 1 to 0 and then onComplete refreshes, while x
		// slides to -25 and onCompleteSlide brings it back to 0.
		iTween.ValueTo (this.gameObject, iTween.Hash("from", 1, "to", 0, "time", .5f, "easetype", "easeOutCubic", "onupdate", "fade", "oncomplete", "onComplete"));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", -25, "time", .5f, "easetype", "easeOutCubic", "oncomplete", "onCompleteSlide", "onupdate", "slide"));
	}
	
	void animateOnStart(){
	    // A 0 to 0 fade lasting 0.01 s changes nothing visible; it only makes onComplete run
	    // almost at once, which shows the info and fades it in while the box slides from -25.
	    iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 0, "time", 0.01f, "easetype", "easeOutCubic", "onupdate", "fade", "oncomplete", "onComplete"));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", -25, "to", 0, "time", 1f, "easetype", "easeOutCubic", "onupdate", "slide"));
	}
	
	void fade(float newValue){
		skillBox.GetComponent<CanvasGroup>().alpha = newValue;
	}
	void slide(float newValue){
		skillBox.GetComponent<RectTransform>().localPosition = new Vector2(newValue, skillBox.GetComponent<RectTransform>().localPosition.y);
	}
	
	void onCompleteSlide(){
		iTween.ValueTo(this.gameObject, iTween.Hash("from", -25, "to", 0, "time", .5f, "easetype", "easeOutCubic", "onupdate", "slide"));
	}
	
	public void buyCar (){
		this.useButton.gameObject.SetActive(false);
		this.playButton.gameObject.SetActive(true);
		
		UICarSelected car = cars[actualIndex].GetComponent<UICarSelected>();
		
		// index + 1 > 0 holds for index 0 and above, so a car with index -1 is never added to the
		// bought list or logged.
		if(!car.bought && car.index + 1 > 0){
			car.bought = true;
			SGamePackageSaveNew.GetInstance().addNewCarBought(car.index);

            switch (car.index)
            {
                case 0:
                    FirebaseAnalytics.LogEvent("New_Car_Logmobile");
                    break;
                case 1:
                    FirebaseAnalytics.LogEvent("New_Car_Vamoosh");
                    break;
                case 2:
                    FirebaseAnalytics.LogEvent("New_Car_RaceCart");
                    break;
                case 3:
                    FirebaseAnalytics.LogEvent("New_Car_Buggy");
                    break;
                case 4:
                    FirebaseAnalytics.LogEvent("New_Car_Roberto");
                    break;
                case 5:
                    FirebaseAnalytics.LogEvent("New_Car_LeaCart");
                    break;
                case 6:
                    FirebaseAnalytics.LogEvent("New_Car_GoldenCart");
                    break;
            }
            // Counted after the add, so the event reflects the total including this car.
            int nCars = SGamePackageSaveNew.GetInstance().getCarsBought().Count;
            FirebaseAnalytics.LogEvent("Total_Cars: " + nCars);
        }
		
		SGamePackageSaveNew.GetInstance().car = car.index;
		// The saved car uses the plain index while chooseCar and actualPlayIndex use index + 1.
		permanentVariables.GetInstance().chooseCar = car.index + 1;
		
		SSaveLoad.save();
		
		// Keeping this in step makes ShowInfo show Play rather than Use for this car next time.
		actualPlayIndex = car.index + 1;
	}
	
	public void playCar(){
		UICarSelected car = cars[actualIndex].GetComponent<UICarSelected>();
		
		// Only the selected index is saved before loading; ownership is not checked here.
		SGamePackageSaveNew.GetInstance().car = car.index;
		
		SSaveLoad.save();
		
		SScenesManager.GetInstance().PushScene(SceneNames.SN_LOADING);
	}
	
	void ShowInfo(){
		// All three are hidden first, so each call ends with exactly one of Play, Use or the
		// unavailable panel showing.
		useButton.gameObject.SetActive(false);
		playButton.gameObject.SetActive(false);
		this.panelUnavailable.SetActive(false);
		
		int starts = 0;
		
		UICarSelected car = cars[actualIndex].GetComponent<UICarSelected>();
		
		// The bar shows the fraction of the pieces collected, so for example 3/5 fills 0.6 of it.
		// From this point the Use or Play choice compares against actualPlayIndex, which is
		// also +1 based.
		if(car.amountToUnlock > 0)
		{
			percentageValue.text = car.actualAmount + "/" + car.amountToUnlock;
			progressBar.SetActive(true);
			showProgressBar((float)car.actualAmount / car.amountToUnlock);
			
			if(car.actualAmount >= car.amountToUnlock)
			{
				if(car.index + 1 == actualPlayIndex)
					playButton.gameObject.SetActive(true);
				else
					useButton.gameObject.SetActive(true);
			}
			else
			{
				this.panelUnavailable.SetActive(true);
			}
		}
		else
		{
			progressBar.SetActive(false);
			
			if(car.index + 1 == actualPlayIndex)
				playButton.gameObject.SetActive(true);
			else
				useButton.gameObject.SetActive(true);
		}
		
		GameObject nameC = skillBox.transform.Find("name").Find("Text").gameObject;

        // A car with index -1 shows a fixed translated name instead of its own nameIndex key.
        if(car.index == -1)
        {
            nameC.GetComponent<Text>().text = Translation.GetInstance().getString("2cc872b493d9f8ae");
        }
        else {
            nameC.GetComponent<Text>().text = Translation.GetInstance().getString(car.nameIndex);
        }
		
		for(int i = 0; i < skillBox.transform.Find("box").transform.childCount; i++){
			skillBox.transform.Find("box").GetChild(i).Find("line").gameObject.GetComponent<Text>().text = string.Empty;
			// Uses the character count from the label's last text layout. Labels under 12
			// characters count one more and others one less, so 17 minus that is the dot count: a
			// label of 8 characters gets 8 dots and one of 14 gets 4.
			int chars = skillBox.transform.Find("box").GetChild(i).Find("label").gameObject.GetComponent<Text>().cachedTextGenerator.characterCount;
			if(chars < 12){
				chars += 1;
			}else{
				chars -= 1;
			}
			for(int j = 0; j < (17 - chars); j++){
				skillBox.transform.Find("box").GetChild(i).Find("line").gameObject.GetComponent<Text>().text += ".";
			}
			// Each of the first seven rows maps to one stat; rows past the seventh reuse the value
			// from the previous row because starts is not reset.
			for(int p = 0; p < skillBox.transform.Find("box").GetChild(i).Find("starContainer").transform.childCount; p++){
				if(i == 0){
					starts = car.speed;
				}else if(i == 1){
					starts = car.jump;
				}else if(i == 2){
					starts = car.nuts;
				}else if(i == 3){
					starts = car.tricks;
				}else if(i == 4){
					starts = car.acceleration;
				}else if(i == 5){
					starts = car.speedRotation;
				}else if(i == 6){
					starts = car.speedOutMud;
				}
				
				// Star p is shown when p is below the stat, so a stat of 3 lights the first three
				// stars and hides the rest.
				if(p < starts){
					skillBox.transform.Find("box").GetChild(i).Find("starContainer").transform.GetChild(p).gameObject.SetActive(true);
				}else{
				    skillBox.transform.Find("box").GetChild(i).Find("starContainer").transform.GetChild(p).gameObject.SetActive(false);
				}
			}
		}
	}
	
	private void showProgressBar(float percentage){
		// Shifts the bar left by the unfilled share of its width. With a width of 200 and 0.6
		// filled, it sits at x = -80.
		bar.GetComponent<RectTransform>().localPosition = new Vector2(-bar.GetComponent<RectTransform>().rect.width * (1 - percentage), 0);
	}
	
	void unblock(){
		// Also ends any drag, so inertia resumes in Update after a button turn.
		blocked = dragging = false;
		rightButton.interactable = leftButton.interactable = true;
	}
	
	void Update ()
	{
		// Only the first touch is read, and none while a turn is blocking.
		if(!blocked && Input.touchCount > 0){
			Touch touch = Input.GetTouch(0);
			
			// Handle finger movements based on touch phase.
			switch ( touch.phase ) {
				// Record initial touch position.
				case TouchPhase.Began:
					pressedPosX = touch.position.x;
					dragging = true;
					delay = 1f;
					break;
				case TouchPhase.Moved:
					// Each moved frame lowers delay by 0.05, so a longer drag leaves less of the
					// fling in the spin; after 20 moved frames it reaches zero.
					delay -= 0.05f;
					actualGameObject.transform.Rotate (Vector3.down * Input.GetAxis("Mouse X") * 5f);
					break;
				case TouchPhase.Ended:
					// Fling strength is the horizontal travel over 20, so a swipe of 200 px right
					// gives an accel of 10.
					accel = ( touch.position.x - pressedPosX ) / 20;
					dragging = false;
					break;
			}
		}
		
		if(!dragging){
			// delay can go below zero during a long drag; the clamp stops the fling from reversing
			// the spin.
			delay = Mathf.Max(delay, 0f); // Evitem situacions estranyes
			accel *= friction;
			// Direction follows the sign of accel, and zero counts as negative.
			if(accel > 0){
				inc = 1;
			}else{
				inc = -1;
			}
			// Each idle frame turns the car by 0.2 in the fling direction plus the decayed fling.
			// With accel 10, the first frame decays it to 8, and with delay 0.5 the turn is 0.2 +
			// 4 = 4.2 degrees.
			actualGameObject.transform.Rotate (Vector3.down * (inc * defaultSpeed + accel * delay));
		}
	}

    public void OpenChest()
    {
        SScenesManager.GetInstance().PushScene(SceneNames.SN_CHEST);
    }
}
