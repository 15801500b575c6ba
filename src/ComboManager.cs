using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ComboManager : MonoBehaviour {

	private static ComboManager instance = null;

	public static ComboManager GetInstance() {
		return instance;
	}

	// Numero de pruebas a realizar
	private int countPrueba = 0;
	private int countDegrees = 0;

	public comboTextBehaviour[] combosName;
	public CombosData data;
	
	// Control tags assigned
	private int currentTextShowing = -1;
	private int oldTextShowing = -1;
	private string currentTagCombo = string.Empty;
	private string currentTagPowerUp = string.Empty;

	// lista de directions
	private List<ComboEnum> comboPlayingList;
	// lista del tipo power up
	private List<DataGame.powerUpType> powerUpPlayingList;
	// bool configura la entrada que se tiene que reproducir
	private bool isComboChange = false;
	// Bool decide si se debe de colocar en la posicion inicial
	private bool isInitialize = false;
	// Current direction
	private ComboEnum currentDirection;
	// current degress
	private int currentDegrees = 0;
	// Current pose
	private ComboEnum currentPose = ComboEnum.NONE;
	// Bool decide cuando los textos se colocan en la posicion 
	private bool isShowingText = false;
	// Bool decide cuando es la primera vez que se muestra el texto
	private bool isFirstTextShowing = false;
	// Score multiplier
	private float pointsMultiplier = 1.0f;
	// Number characters
	private int numberCharacters = 1;
	// Recoller nuts
	private recollectNuts nuts;
	private List<DataGame.PowerUpBase> powerUps;

	void Awake()
	{
		instance = this;
		// Instance nuts number
		nuts = FindObjectOfType<recollectNuts>();
		// List combo
		comboPlayingList = new List<ComboEnum> ();
		// List power up
		powerUpPlayingList = new List<DataGame.powerUpType> ();

		float xPos = 512;
		int yPos = 715;

		combosName[0].initialize(new Vector2(xPos, yPos));
		combosName[1].initialize(new Vector2(xPos, yPos));
	}

	public void prueba()
	{
		ComboEnum direccion = ComboEnum.CE_JUMP;
		ComboEnum tag = ComboEnum.CE_UP;
		ComboEnum land = ComboEnum.CE_CAR_LAND_GOOD;
		
		ComboEnum direccion2 = ComboEnum.CE_JUMP;
		ComboEnum tag2 = ComboEnum.CE_UP;
		ComboEnum land2 = ComboEnum.CE_CAR_LAND_GOOD;

		Debug.Log ("Count " + countPrueba);
		if (countPrueba == 0) {
			setCombo (direccion);
			// Test sequence driven by Invoke: jump, spin ramp, pose, landing, then the same again,
			// looping because the counter is reset to -1 before the increment.
			Invoke("prueba",1.0f);
		} else if(countPrueba == 1){
			// hole
			pruebaDegrees();

			Invoke("prueba",4.0f);
		}else if(countPrueba == 2){
			CancelInvoke("pruebaDegrees");
			// combos tag
			setCombo (tag);
			Invoke("prueba",1.0f);
		} else if(countPrueba == 3) {
			// landing
			setCombo(land);
			Invoke("prueba",0.5f);
		} else if(countPrueba == 4) {
			// combo again
			setCombo(direccion2);
			Invoke("prueba",1.0f);
		} else if(countPrueba == 5) {
			// combos tag again
			setCombo(tag2);
			Invoke("prueba",1.0f);
		} else if(countPrueba == 6) {
			// landing again
			setCombo(land2);
			Invoke("prueba",1.0f);
			countPrueba = -1;
		}
		countPrueba++;
	}

	private void resizeText(Text text, string message){
		int totalLength = 0;
		
		Font myFont = text.font;
		myFont.RequestCharactersInTexture(message, text.resizeTextMaxSize); 
		
		char[] arr = message.ToCharArray();	
		
		foreach (char c in arr)	{
			CharacterInfo characterInfo;
			myFont.GetCharacterInfo(c,out characterInfo, text.resizeTextMaxSize);
			
			totalLength += characterInfo.advance;
		}
		Vector2 size = text.gameObject.GetComponent<RectTransform> ().sizeDelta;
		text.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2(totalLength, size.y);
		text.text = message;
	}

	// Set combo tag button
	public void setCombo(ComboEnum combo){
		if (combo == ComboEnum.CE_CAR_LAND_GOOD) {
			// A landing only scores when there are at least two entries, or one jump entry with
			// more than 60 degrees of spin; other landings are ignored.
			if (comboPlayingList.Count >= 2 || 
			    (comboPlayingList.Count == 1 && currentDegrees > 60)) {
				goodCombo ();
			}
		} else if (combo == ComboEnum.CE_CAR_LAND_BAD) {
			if (comboPlayingList.Count >= 2 ||
			    (comboPlayingList.Count == 1 && currentDegrees > 60)) {
				badCombo ();
			}
		} else {
			isComboChange = false;
			addComboToList (combo);
			// Text appears only after a second entry has been added, so a plain jump on its own
			// shows nothing.
			if (comboPlayingList.Count >= 2 && isComboChange) {
				printComboText ();
				showTexts ();
			}
		}
	}

	// add turn degress
	private void addTurnToList() {
		ComboEnum tagTurn = ComboEnum.NONE;
		// Maps spin to a turn tag in 180-degree bands centred on each turn: 161-340 is 180,
		// 341-520 is 360, 521-700 is 540, above 700 is 720; 160 or less adds nothing.
		if (currentDegrees > 160 && currentDegrees <= 340) {
			tagTurn = ComboEnum.CE_TURN_180;
		} else if (currentDegrees > 340 && currentDegrees <= 520) {
			tagTurn = ComboEnum.CE_TURN_360;
		} else if (currentDegrees > 520 && currentDegrees <= 700) {
			tagTurn = ComboEnum.CE_TURN_540;
		} else if (currentDegrees > 700) {
			tagTurn = ComboEnum.CE_TURN_720;
		}
		if(tagTurn != ComboEnum.NONE)
			comboPlayingList.Add (tagTurn);
	}

	// degrees combos
	public void setDegrees(int degrees) {
		currentDegrees = degrees;
		// Mostrar o sobrescribir el combo text tag + degrees
		if (comboPlayingList.Count >= 1 && currentDegrees > 60) {
			printComboText();
			showTexts();
		}
	}

	public void setPointsMultiplier(float multiplier) {
		pointsMultiplier = multiplier;
	}

	// Add combo list
	private void addComboToList(ComboEnum combo){
		// (comboPlayingList.Count >= 2) check is finish a combo
		if (combo == ComboEnum.CE_JUMP ||
		    combo == ComboEnum.CE_JUMP_BACKWARD) {
			// A jump or backward jump starts a new combo: it resets the tag text, spin and lists,
			// and the next print moves on to the other text slot.
			isInitialize = false;
			currentTagCombo = string.Empty;
			currentDegrees = 0;
			// Clear the list of all objects
			comboPlayingList.Clear();
			powerUpPlayingList.Clear();
			// Add actual direction
			currentDirection = combo;
			comboPlayingList.Add (combo);
			// Add power ups to the list
			addPowerUpTag();
			// add name combo to text
			addComboTag(combo);
			// Change to O
			isComboChange = true;
		} else if(comboPlayingList.Count > 0) {
			// After a pose (up, down, left, right) no further entry is accepted until the next
			// jump, so only one pose per combo is recorded.
			ComboEnum lastCombo = comboPlayingList[comboPlayingList.Count - 1];
			// prevent repeated poses
			if(lastCombo != ComboEnum.CE_UP &&
			   lastCombo != ComboEnum.CE_DOWN &&
			   lastCombo != ComboEnum.CE_LEFT &&
			   lastCombo != ComboEnum.CE_RIGHT) {
				comboPlayingList.Add (combo);
				// add name combo to text
				addComboTag(combo);
				// Change to O
				isComboChange = true;
			}
		}
		// Runs for every input, including rejected ones, so the current pose is reset to NONE by
		// any non-pose input.
		keepCurrentPose(combo);
	}

	// Keep replay the current pose on actual direction
	private void keepCurrentPose(ComboEnum combo){
		if (combo == ComboEnum.CE_UP ||
			combo == ComboEnum.CE_DOWN ||
			combo == ComboEnum.CE_LEFT ||
			combo == ComboEnum.CE_RIGHT) {
			currentPose = combo;
		} else {
			currentPose = ComboEnum.NONE;
		}
	}

	// Initialize combo
	private void checkInitializeCombo(){
		// when you invoke new combo, put in initial position the next text
		if (!isInitialize) {
			isInitialize = true;
			// Change from text
			currentTextShowing++;
			// Alternates between text slots 0 and 1; after reaching 2 it wraps to 0, so combosName
			// must hold at least two entries.
			if (currentTextShowing == 0) {
				oldTextShowing = 1;
			} else if (currentTextShowing == 1) {
				oldTextShowing = 0;
			} else if (currentTextShowing == 2) {
				currentTextShowing = 0;
				oldTextShowing = 1;
			}
			posInitialText ();
			oldComboTextMoveFromNew();
			isShowingText = false;
			isFirstTextShowing = false;
		}
	}

	// Set number characters visible
	public void setNumberCharacters(int num){
		numberCharacters = num;
	}

	// Put all the texts in te initial position
	private void posInitialText(){
		combosName[currentTextShowing].positionInitial(); 
	}

	// add combo tag
	private void addComboTag(ComboEnum tag){
		// Setting tag name to current tag
		if(currentTagCombo == string.Empty)
			currentTagCombo = Translation.GetInstance().getString(getNameComboTag(tag)) ;
		else
			currentTagCombo = currentTagCombo + " + " + Translation.GetInstance().getString(getNameComboTag(tag));
	}

	// Get pose number
	private int getIndexPose() {
		int pose = -1;
		// Indices 0-3 are forward-jump poses and 4-7 backward-jump poses in up, down, left, right
		// order; 8 means no pose, and -1 is left for any other pairing.
		if (currentPose == ComboEnum.CE_UP && currentDirection == ComboEnum.CE_JUMP) {
			pose = 0;
		} else if (currentPose == ComboEnum.CE_DOWN && currentDirection == ComboEnum.CE_JUMP) {
			pose = 1;
		} else if (currentPose == ComboEnum.CE_LEFT && currentDirection == ComboEnum.CE_JUMP) {
			pose = 2;
		} else if (currentPose == ComboEnum.CE_RIGHT && currentDirection == ComboEnum.CE_JUMP) {
			pose = 3;
		} else if (currentPose == ComboEnum.CE_UP && currentDirection == ComboEnum.CE_JUMP_BACKWARD) {
			pose = 4;
		} else if (currentPose == ComboEnum.CE_DOWN && currentDirection == ComboEnum.CE_JUMP_BACKWARD) {
			pose = 5;
		} else if (currentPose == ComboEnum.CE_LEFT && currentDirection == ComboEnum.CE_JUMP_BACKWARD) {
			pose = 6;
		} else if (currentPose == ComboEnum.CE_RIGHT && currentDirection == ComboEnum.CE_JUMP_BACKWARD) {
			pose = 7;
		} else if (currentPose == ComboEnum.NONE){
			pose = 8;
		}
		return pose;
	}

	// Combo final
	private void comboFinal(){
		// get combo final string; the lookup also sets the score read below
		string final = Translation.GetInstance().getString(getNameComboFinal());
		// Get current playing Score
		float coins = data.getCurrentScore() * pointsMultiplier;
		// Set nuts to player
		nuts.addCoins((int)coins);
		Debug.Log ("Nuts COMBOFINAL " + coins);
		// Set combo text and show on the screen
		combosName[currentTextShowing].setFinalTextCombo (final, coins.ToString());
	}

	// Get combo name tag by tag
	private string getNameComboTag(ComboEnum tag){
		return data.getNameComboTag (tag, currentDirection);
	}
	// Get combo name tag by powerup
	private string getNamePowerUpTag(DataGame.powerUpType type){
		return data.getNamePowerUpTag (type);
	}
	// Get name to disinguish what combo is
	private string getNameComboFinal(){
		int index = getIndexPose ();
		return data.getNameComboFinal (comboPlayingList, index, numberCharacters, powerUpPlayingList);
	}

	// Show texts on the screen
	private void showTexts(){
		if(!isShowingText){
			isShowingText = true;
			combosName[currentTextShowing].showText();
		}
	}

	// make the texts scale more bigger
	private void scaleUpTexts(){
		combosName[currentTextShowing].scaleUpTexts ();
	}

	// make the texts scale more down
	private void scaleDownTexts(){
		combosName[currentTextShowing].scaleDownTexts ();
	}

	// Display old combo text moving from the new text position
	private void oldComboTextMoveFromNew(){
		// when a encima el texto viejo, moverlo a la posicion del nuevo por debajo
		if (isFirstTextShowing)
			combosName [oldTextShowing].moveNextPosition ();
	}

	// hide texts from the screen
	private void hideTexts(bool isGood){
		combosName [currentTextShowing].hideTexts (isGood);
	}

	// during combo is good
	private void goodCombo() {
		// The turn tag must be added before comboFinal so that the final name lookup sees it.
		addTurnToList ();
		// Put text is perfect
		comboFinal ();
		combosName [currentTextShowing].setColor (true);
		// make the text on the screen more movable
		scaleUpTexts ();
		// Set bool for move only then can't be throw
		isFirstTextShowing = true;
		// hide texts out of the field
		hideTexts (true);
		// Clear list
		comboPlayingList.Clear ();
	}

	// during combo is bad
	private void badCombo() {
		combosName [currentTextShowing].setColor (false);
		// make the text on the screen more movable
		scaleUpTexts ();
		// Set bool for move only then can't be throw
		isFirstTextShowing = true;
		// hide texts out of the field
		hideTexts (false);
		// Clear list
		comboPlayingList.Clear ();
	}

	// Show the combo and degress text
	private void printComboText(){
		checkInitializeCombo ();
		if (currentDegrees > 60) {
			// Appends the raw degree count to the tag, e.g. "Jump + Up + 95".
			combosName [currentTextShowing].setTagCombo (currentTagCombo + " + " + currentDegrees);
		} else {
			combosName [currentTextShowing].setTagCombo (currentTagCombo);
		}
	}

	// Add the current powerUp
	private void addPowerUpTag(){
		powerUps = DataGame.GetInstance().getPowerUpsActive();
		// Add powerup
		if(powerUps.Count > 0) {
			for(int i = 0; i < powerUps.Count; ++i) {
				// Get power up playing
				DataGame.powerUpType type = powerUps[i].type;
				// character type is skipped
				if(type != DataGame.powerUpType.PT_FIRST_CHARACTER && 
				   type != DataGame.powerUpType.PT_SECOND_CHARACTER) {
					// Add power up playing into list
					powerUpPlayingList.Add (type);

					// Setting tag name to current tag
					if(currentTagCombo == string.Empty)
						currentTagCombo = Translation.GetInstance().getString(getNamePowerUpTag (type));
					else
						currentTagCombo = currentTagCombo + " + " + Translation.GetInstance().getString(getNamePowerUpTag (type));
					// Only the first non-character power-up is tagged, even when several are
					// active.
					break;
				}
			}
		}
	}

	private void pruebaDegrees()
	{
		countDegrees++;
		setDegrees (countDegrees);
		Invoke ("pruebaDegrees", 0.1f);
	}
}
