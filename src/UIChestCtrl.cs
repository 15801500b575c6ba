/*
 * Runs the chest screen, which has five chest slots, each timed in hours from data.chest. Spending
 * a key starts one chest's countdown, and no other chest can start while it runs. The running
 * chest's index and ready moment are kept in the SGamePackageSaveNew singleton and saved, so
 * SetupChest can rebuild the countdown on every load. UpdateChestTime runs once a minute through
 * InvokeRepeating and refreshes the timer, the clock icon and the nut price. A rewarded video
 * moves the ready moment 30 minutes earlier, and nuts can skip the wait entirely. Once the chest
 * is ready, tapping it opens it, SetupCards fills CardManager, and tapping the last card pays out
 * and frees the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Firebase.Analytics;

public class UIChestCtrl : MonoBehaviour
{
    /// <summary>
    /// Plays the expand and collapse states for each slot, as named in openChest0 through
    /// closeChest4.
    /// </summary>
    private Animator animator;

    [SerializeField, Header ("Cuadros Llaves y Tuercas")]
    public Text KeyCounter;
    public Text NutCounter;

    /// <summary>
    /// Holds the scene references for one chest slot. Because it is a struct, var chest = chests[i]
    /// makes a copy, but the copied fields still point at the same Unity objects, so setting a
    /// sprite or active state on the copy changes the real UI.
    /// </summary>
    [System.Serializable]
    public struct ChestCard
    {
		public RectTransform Box; 
		public GameObject particlesObject;      
		public Image chestImage;      
        public Sprite chestClose;
        public Sprite chestOpen;
        public Text CardNumbers;        
        public Text Title;        
		public GameObject TimeObject;      
        public Text Timer;      
		public GameObject keyButton;       
        public GameObject OpenButton;       
        public Button VideoButton;      
        public Button NutsButton;      
        public Text NutsButtonText;
        public Image Shadow;
        public Text ShadowText;
        public Image Clock;
        public GameObject NoKeysMsg;
        public GameObject ExplosionChest;
    };

    /// <summary>
    /// Set to false when openChest starts an animation and back to true by endedAnim. LateUpdate
    /// keeps centering the expanded chest while it is false.
    /// </summary>
    private bool endAnim = true;
    /// <summary>
    /// Index of the chest whose card is expanded, or -1 when every card is collapsed. openChest
    /// uses it to decide whether a tap opens or closes a slot.
    /// </summary>
    private int chestOpenend = -1;
    
    [SerializeField,Header ("Combobox Cofre boxs")]
    public ChestCard[] chests = new ChestCard[5];

    [Header ("Iconos de los relojes")]
    public Sprite[] clockImages;

    public ChestData data;
    public ScrollRectEnsureVisible ensureVisible;
    /// <summary>
    /// Price per remaining whole minute when the wait is skipped with nuts. With the default of 10
    /// and 95 minutes left, the cost is 950.
    /// </summary>
    public int nutsToOpenChest = 10;

    public CardManager cardMng;
    /// <summary>
    /// Set once the countdown reaches zero, so the next tap on that chest opens it instead of doing
    /// nothing.
    /// </summary>
    private bool waitingOpen = false;
    /// <summary>
    /// Chest whose shadow overlay is fading, or -1 when no fade is running. changeColor and
    /// resetShadow do nothing at -1.
    /// </summary>
    private int tweenShadowIndex = -1;
    /// <summary>
    /// Requests a single centering scroll on the restored running chest. LateUpdate consumes it
    /// once the expand animation has ended.
    /// </summary>
    private bool CenterChest = false;
    
 
    //-------
    void Start()
    {
        SAdsManager.GetInstance ().HideBanner();
        SAdsManager.GetInstance().LoadVideoReward();
        animator = GetComponent<Animator>();

        SetupChest();
        KeyCounter.text = SGamePackageSaveNew.GetInstance().keys.ToString();
        NutCounter.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString();

        cardMng.onCardTapped += OnCardTapped;

        // The unlock tutorial opens only while its flag is clear. The flag is set before opening,
        // so later loads skip it.
        if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.DESBLOQUEA) == 0)
        {
            SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.DESBLOQUEA;
            UITutorial.instance.Open(TutorialData.TutorialFlag.DESBLOQUEA);
        }
    }

    public void GoBack()
    {
        SScenesManager.GetInstance().PushScene(SceneNames.SN_INTRO);
    }

    public void GoMarket ()
    {
        SScenesManager.GetInstance().PushScene (SceneNames.SN_MARKET);
    }
    
    /// <summary>
    /// Resets all five slots to the closed, idle look from data.chest, then reapplies the running
    /// chest's state if a countdown was saved. It reads indices 0 to 4 directly, so chests and
    /// data.chest each need at least five entries.
    /// </summary>
    private void SetupChest()
    {
        for (int i = 0; i < 5; i++)
        {
            var chest = chests[i];
            var D = data.chest[i];
            
            chest.chestImage.sprite = chest.chestClose;
            
            // The card count shown is the sum of itemsPerPack, e.g. packs of 3, 5 and 2 show 10.
            int numCards = 0;
            foreach (var itc in D.itemsPerPack)
            {
                numCards += itc;
            }

            chest.CardNumbers.text = numCards.ToString ();           
            Translation.GetInstance ().getString (chest.Title, D.title);
            chest.Timer.text = D.hoursToOpen.ToString()+"h";

            chest.TimeObject.SetActive(true);
            chest.OpenButton.SetActive(false);
            chest.particlesObject.SetActive ( false); 
            // Exactly one of these two shows: the key button when keys is above zero, the no-keys
            // message otherwise.
            chest.keyButton.SetActive (SGamePackageSaveNew.GetInstance().keys>0);
            chest.NoKeysMsg.SetActive (SGamePackageSaveNew.GetInstance().keys<1);
            chest.Shadow.gameObject.SetActive(false);
            chest.Clock.gameObject.SetActive(false);
            chest.ExplosionChest.SetActive(false);
        }

        //Mientras se estÃ¡ usando pase lo que pase configurar todo de nuevo
        //aunque se cierre el juego o se le arranque el watch a los cofres y las llaves
        if (SGamePackageSaveNew.GetInstance().openingChestIndex > -1)
        {
            var idx = SGamePackageSaveNew.GetInstance().openingChestIndex;
            var chest = chests[idx];
            
            chest.keyButton.SetActive(false);
            chest.OpenButton.SetActive(true);
            chest.particlesObject.SetActive(false);
            chest.NoKeysMsg.SetActive (false);
            chest.Clock.gameObject.SetActive(true);

            // With zero delay the timer refreshes at once, then every 60 seconds, which is why the
            // display is in whole minutes.
            InvokeRepeating("UpdateChestTime", 0f, 60f);

            // Expands the running chest. CenterChest then makes LateUpdate scroll it into view
            // after the animation finishes.
            openChest(idx);
            CenterChest = true;
        }
        
    }

    /// <summary>
    /// Recomputes the time left from the saved ready moment, so the value stays correct across
    /// restarts. It then updates the price, the buttons, the timer text and the clock icon. When no
    /// time is left, it switches the slot to its ready state and stops the repeating call.
    /// </summary>
    void UpdateChestTime()
	{
        int ind = SGamePackageSaveNew.GetInstance().openingChestIndex;
        if (ind < 0){
            return;
        }

        var chest = chests[ind];
        var DC = data.chest[ind];

        // openingChestStartDateTime holds the moment the chest becomes ready (now plus hoursToOpen
        // when the key was used). This difference is therefore the time remaining, and it goes
        // negative once that moment has passed.
        DateTime dT = DateTime.Parse(SGamePackageSaveNew.GetInstance().openingChestStartDateTime);
        TimeSpan ts = dT - DateTime.Now;

        double sec = ts.TotalSeconds;
        int min = Mathf.FloorToInt( (float)(ts.TotalMinutes));
        // The price never drops below one minute's worth: with 40 seconds left, min is 0 and the
        // cost is nutsToOpenChest, which is 10 by default.
        int nuts = nutsToOpenChest*Mathf.Max(min,1);

        Debug.Log("Nuts to open chest = " + nuts);

        chest.NutsButton.interactable = (SGamePackageSaveNew.GetInstance().player_nuts >= nuts);
        chest.NutsButtonText.text = nuts.ToString();
        
        // Players with gameBought never see the video button. For everyone else it is pressable
        // only while a rewarded video is loaded.
        if (!SGamePackageSaveNew.GetInstance().gameBought)
        {
            chest.VideoButton.interactable = SAdsManager.GetInstance().IsVideoRewardLoaded();
        }else{
            chest.VideoButton.gameObject.SetActive(false);
        }

        // In the ready state the timing widgets are hidden and the particles and a looping shake
        // appear. CancelInvoke stops every pending Invoke on this component, including this
        // repeating refresh.
        if( sec <= 0){
            chest.keyButton.SetActive(false);
            chest.OpenButton.SetActive(false);
            chest.TimeObject.SetActive(false);
            chest.Clock.gameObject.SetActive(false);
            waitingOpen = true;
            chest.particlesObject.SetActive(true);
            ShakeChest();
            CancelInvoke();
            SSoundManager.GetInstance().playSoundFX( TypeSound.TS_CHEST_READY );
        }else{
            // Hours and minutes come from the TimeSpan components: 2h 5m left shows "2h 05m" and
            // 42m shows "42m". Anything under a minute still shows "01m".
            if(ts.Hours >  0){
                chest.Timer.text = ts.Hours.ToString() + "h " + ts.Minutes.ToString("D2") + "m";
            }else if(ts.Minutes > 0){
                chest.Timer.text =  ts.Minutes.ToString("D2") + "m";
            }else{
                chest.Timer.text = "01m";
            }                               
            
            double maxsec = DC.hoursToOpen * 60 * 60;
            
            // Fraction of the full wait still left: 1 at the start and close to 0 just before the
            // chest is ready.
            double perCent = sec/maxsec;

            // The last quarter of the wait uses sprites from index 3 to the end of clockImages,
            // moving toward the last one as time runs out. Earlier quarters use sprites 2, 1 and
            // 0. With 7 sprites, steps is 4 and step is 0.0625, so 0.1 left gives stepNumber 1 and
            // sprite 5, while 0.01 left gives sprite 6.
            if (perCent <0.25)
            {
                int steps = clockImages.Length - 3 ;
                double step = 0.25 /steps;
                int stepNumber =  Mathf.FloorToInt( (float) ( perCent/ step ));

                chest.Clock.sprite = clockImages [clockImages.Length - stepNumber -1];
            }else if (perCent < 0.5 )
            {
                chest.Clock.sprite = clockImages [2];
            }else if (perCent < 0.75 )
            {
                chest.Clock.sprite = clockImages [1];
            }else{
                chest.Clock.sprite = clockImages [0];
            }

        }         
        
    }
    /// <summary>
    /// Runs after Update so centering uses the layout the animation has just set. The first block
    /// centers the restored running chest once. The second keeps centering the expanded chest every
    /// frame until endedAnim sets endAnim.
    /// </summary>
    void LateUpdate () {
        if (SGamePackageSaveNew.GetInstance().openingChestIndex > -1 && 
            CenterChest && endAnim ){
            
            int idx = SGamePackageSaveNew.GetInstance().openingChestIndex;            
            var chest = chests[idx];

            ensureVisible.CenterOnItem(chest.Box);
            CenterChest = false;
        }

        if (chestOpenend > -1 && !endAnim){
            int idx = chestOpenend;
            var chest = chests[idx];
            ensureVisible.CenterOnItem(chest.Box);
        }
    }
    public void soundButton()
    {
        SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK);
    }

    void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            GoBack();
        }
        
        // Between the once-a-minute refreshes, this keeps the running chest's video button in step
        // with whether a rewarded video is loaded.
        int ind = SGamePackageSaveNew.GetInstance().openingChestIndex;
        if (ind > -1){
            var chest = chests[ind];
            chest.VideoButton.interactable = SAdsManager.GetInstance().IsVideoRewardLoaded();
        }
    }

    public void UseKeyWithChest(int chestIndex)
    {
        // Starts a countdown only when no chest is running and a key is available. It spends the
        // key, stores the index and the ready moment, and saves.
        if (SGamePackageSaveNew.GetInstance().openingChestIndex < 0 && SGamePackageSaveNew.GetInstance().keys > 0)
        {
            var D = data.chest[chestIndex];

            SGamePackageSaveNew.GetInstance().keys--;
            SGamePackageSaveNew.GetInstance().openingChestIndex = chestIndex;
            KeyCounter.text = SGamePackageSaveNew.GetInstance().keys.ToString();
            
            TimeSpan ts = new TimeSpan(D.hoursToOpen,0,0);
            DateTime dM = DateTime.Now + ts;
            // The ready moment is stored as text, and every other method reads it back through
            // DateTime.Parse.
            SGamePackageSaveNew.GetInstance().openingChestStartDateTime = dM.ToString();

            var chest = chests[chestIndex];
            chest.keyButton.SetActive(false);
            chest.OpenButton.SetActive(true);
            chest.Clock.gameObject.SetActive(true);
            
            // Reading the value back gives just under the full wait, so for a 2 hour chest the
            // first price shown is about 1190 nuts at the default rate.
            DateTime dT = DateTime.Parse(SGamePackageSaveNew.GetInstance().openingChestStartDateTime);
            TimeSpan ts1 = dT - DateTime.Now;
            int min = Mathf.FloorToInt( (float)(ts1.TotalMinutes));
            chest.NutsButtonText.text = (nutsToOpenChest*Mathf.Max(min,1)).ToString();
            
            InvokeRepeating("UpdateChestTime", 0f, 60f);
            SSaveLoad.save();
            SSoundManager.GetInstance().playSoundFX(TypeSound.TS_OPEN_BUTTON);
        }                 
    }
    
    /// <summary>
    /// Refreshes the display, then shows a rewarded video whose result arrives in VideoRewarded.
    /// CancelInvoke halts the minute refresh until that callback restarts it.
    /// </summary>
    public void Accelerate30Minutes()
    {
        UpdateChestTime();
        SAdsManager.GetInstance ().ShowRewardBasedVideo (gameObject, "VideoRewarded");
        CancelInvoke();
    }

    /// <summary>
    /// A status of "null" means no reward, so only a new video load is requested. Any other status
    /// moves the ready moment 30 minutes earlier (13:00 becomes 12:30) and saves. In both cases the
    /// minute refresh restarts immediately.
    /// </summary>
    public void VideoRewarded( object [] param ){        
        
        string status = (string)param[0];        
        Debug.Log("Chest VideoRewarded " + status);
        if (status != "null")
        {
            TimeSpan ts = new TimeSpan(0, 30, 0);
            DateTime dT = DateTime.Parse(SGamePackageSaveNew.GetInstance().openingChestStartDateTime);
            DateTime dTncreased = dT - ts;
            SGamePackageSaveNew.GetInstance().openingChestStartDateTime = dTncreased.ToString();

            SSaveLoad.save();

            FirebaseAnalytics.LogEvent("Chest_VideoReward");
        }else{
            SAdsManager.GetInstance().LoadVideoReward();
        }
		InvokeRepeating("UpdateChestTime", 0f, 60f);
	}

    /// <summary>
    /// Charges nutsToOpenChest for each whole minute left and sets the ready moment to now. The
    /// UpdateChestTime call below then finds no time left and switches the slot to ready. With 30.5
    /// minutes left and the default rate, the cost is 300 nuts.
    /// </summary>
    public void OpenChestNow(){                                        
        DateTime dT = DateTime.Parse(SGamePackageSaveNew.GetInstance().openingChestStartDateTime);
        TimeSpan ts = dT - DateTime.Now;
        int min = Mathf.FloorToInt( (float)(ts.TotalMinutes)); 

        if (SGamePackageSaveNew.GetInstance().player_nuts >= (nutsToOpenChest * min))
        {
            SGamePackageSaveNew.GetInstance().player_nuts -= nutsToOpenChest * min;
            NutCounter.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString();
            SGamePackageSaveNew.GetInstance().openingChestStartDateTime = DateTime.Now.ToString ();            

            SSaveLoad.save();
            SSoundManager.GetInstance().playSoundFX( TypeSound.TS_BUY_NUTS );
                        
            UpdateChestTime();

            FirebaseAnalytics.LogEvent("Chest_Nuts");
        }
    }

    /// <summary>
    /// Builds one card per itemsPerPack entry of the running chest, then activates cardMng to show
    /// them. toggleChest schedules this three seconds after the chest opens.
    /// </summary>
    public void SetupCards()
    {
        int ind = SGamePackageSaveNew.GetInstance().openingChestIndex;
        var D = data.chest[ind];

        int numCards = D.itemsPerPack.Length;
        CardManager.cardData cardData;

        cardMng.cardsData.Clear();

        int nutCardIdx = -1;
        // The chance of a nut card grows with pack size as numCards/5: a 3-card pack gets one 60%
        // of the time, and a pack of 5 or more always gets one.
        float rN = UnityEngine.Random.Range(0.0f,1.0f);
        if(rN <= (numCards/5.0f)){
            nutCardIdx = UnityEngine.Random.Range(0,numCards-1);
        }

        for (int i = 0; i < numCards; i++)
        {
			cardData = new CardManager.cardData ();
            cardData.pieces = D.itemsPerPack[i];

            if (nutCardIdx == i){
                cardData.Face = cardMng.NutSprite;
                // Nut cards, and cards for items already completed, pay 50 nuts per piece, so 4
                // pieces become 200 nuts.
                cardData.pieces *= 50;
                cardData.itemIndex = -1;                
            }else{
                // The item is picked uniformly from data.items, and the same index reads
                // piecesOfCar, so piecesOfCar needs at least as many entries as data.items.
                int rand = UnityEngine.Random.Range(0, data.items.Length);
                cardData.Face = data.items[rand].cardImage;
                // An item whose saved piece count has already reached amountToUnlock gives nuts
                // instead of pieces.
                if (SGamePackageSaveNew.GetInstance().piecesOfCar[rand] >= data.items[rand].amountToUnlock)
                {
                    cardData.ToNuts = true;
                    cardData.pieces *= 50;
                }else{
                    cardData.itemIndex = rand;
                }
            }


            cardMng.cardsData.Add (cardData);
        }

        //Activate the cards
        cardMng.gameObject.SetActive(true);        
    }

    /// <summary>
    /// Pays out a tapped card: nut cards add to player_nuts, and item cards add pieces, capped at
    /// amountToUnlock. Only a tap on the highest index finishes the chest; it resets the slot to
    /// idle, clears openingChestIndex and saves.
    /// </summary>
    void OnCardTapped (int idx)
    {
		Debug.Log ("Card " + idx.ToString() +" Tapped of "+ cardMng.cardsData.Count.ToString() );

        CardManager.cardData cD = cardMng.cardsData [idx];        
        if (cD.itemIndex == -1 || cD.ToNuts)
        {            
            SGamePackageSaveNew.GetInstance().player_nuts += cD.pieces;
           	NutCounter.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString(); 
        }else{
            int index = cD.itemIndex;
            SGamePackageSaveNew.GetInstance().piecesOfCar[index] += cD.pieces;
            // The cap holds the count at amountToUnlock: 8 held plus 5 with a limit of 10 stores
            // 10.
            if (SGamePackageSaveNew.GetInstance().piecesOfCar[index] > data.items[index].amountToUnlock)
            {
                SGamePackageSaveNew.GetInstance().piecesOfCar[index] = data.items[index].amountToUnlock;
            }
        }
        
        int ind = SGamePackageSaveNew.GetInstance().openingChestIndex;
        var D = data.chest[ind];
        int numCards = D.itemsPerPack.Length;
        
        if (idx >= (numCards-1)){

            // Toggles the slot through openChest, which collapses it if this chest is the one
            // currently expanded.
            openChest(SGamePackageSaveNew.GetInstance().openingChestIndex);

            var chest = chests[ind];

            chest.OpenButton.SetActive(false);
            chest.TimeObject.SetActive(true);
            chest.particlesObject.SetActive(false);      
            chest.Timer.text = D.hoursToOpen.ToString()+"h";      
            chest.Clock.gameObject.SetActive(false);
            chest.chestImage.sprite = chest.chestClose;
            chest.ExplosionChest.SetActive(false);

            chest.keyButton.SetActive (SGamePackageSaveNew.GetInstance().keys>0);
            chest.NoKeysMsg.SetActive (SGamePackageSaveNew.GetInstance().keys<1);

            // Clearing the index frees the slot for the next key, and the stored time is
            // overwritten with now.
            SGamePackageSaveNew.GetInstance().openingChestIndex = -1;
            SGamePackageSaveNew.GetInstance().openingChestStartDateTime = DateTime.Now.ToString ();            

            SSaveLoad.save();
            waitingOpen = false;
        }
    }

    /// <summary>
    /// Handles a tap on a chest. While a countdown runs, other chests only flash their shadow
    /// overlay, and the running chest responds only once it is ready. With no countdown running,
    /// the tap expands or collapses that chest.
    /// </summary>
    public void toggleChest( int i)
    {        
        Debug.Log("toggleChest " + i.ToString());
        if (SGamePackageSaveNew.GetInstance().openingChestIndex > -1){
            if (SGamePackageSaveNew.GetInstance().openingChestIndex != i){
                ShowShadow(i);
            }
            else if( waitingOpen ){                                
                Debug.Log("Open Chest Now");
                var chest = chests[i];
                
                // Stops the looping shake from ShakeChest and resets the rotation, so the open
                // sprite shows upright.
                iTween.Stop(chest.chestImage.gameObject);
                chest.chestImage.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
                
                waitingOpen = false;
                chest.particlesObject.SetActive(false);
				chest.chestImage.sprite = chest.chestOpen;
                chest.ExplosionChest.SetActive(true);
                SSoundManager.GetInstance().playSoundFX( TypeSound.TS_CHEST_OPENNING );                

                // SetupCards runs three seconds later through Invoke, and any CancelInvoke on this
                // component before then would drop it.
                Invoke("SetupCards", 3f);

                // Analytics event names are chosen by slot index, not by
                // data.chest[i].hoursToOpen.
                switch (i)
                {
                    case 0:
                        FirebaseAnalytics.LogEvent("Open_Chest_2h");
                        break;
                    case 1:
                        FirebaseAnalytics.LogEvent("Open_Chest_4h");
                        break;
                    case 2:
                        FirebaseAnalytics.LogEvent("Open_Chest_8h");
                        break;
                    case 3:
                        FirebaseAnalytics.LogEvent("Open_Chest_12h");
                        break;
                    case 4:
                        FirebaseAnalytics.LogEvent("Open_Chest_24h");
                        break;
                }
            }
            return;
        }

        openChest(i);
	}

    /// <summary>
    /// Toggles a slot's animation: the slot already expanded is collapsed and any other slot is
    /// expanded. endAnim stays false until endedAnim is called.
    /// </summary>
    private void openChest(int i)
    {
        endAnim = false;
        switch (i)
        {
            case 0:
                if (chestOpenend == 0)
                {
                    closeChest0();
                }
                else
                {
                    openChest0();
                }
                break;
            case 1:
                if (chestOpenend == 1)
                {
                    closeChest1();
                }
                else
                {
                    openChest1();
                }
                break;
            case 2:
                if (chestOpenend == 2)
                {
                    closeChest2();
                }
                else
                {
                    openChest2();
                }
                break;
            case 3:
                if (chestOpenend == 3)
                {
                    closeChest3();
                }
                else
                {
                    openChest3();
                }
                break;
            case 4:
                if (chestOpenend == 4)
                {
                    closeChest4();
                }
                else
                {
                    openChest4();
                }
                break;
        }
    }

    /// <summary>
    /// Each open method records the expanded slot and plays its state. Each close method sets
    /// chestOpenend to -1 and plays the state with the " 0" suffix.
    /// </summary>
    public void openChest0()
    {
        chestOpenend = 0;
        animator.Play("OpenChest01");
    }
    public void closeChest0()
    {
        chestOpenend = -1;
        animator.Play("OpenChest01 0");
    }

    public void openChest1()
    {
        chestOpenend = 1;
        animator.Play("OpenChest02");
    }
    public void closeChest1()
    {
        chestOpenend = -1;
        animator.Play("OpenChest02 0");
    }

    public void openChest2()
    {
        chestOpenend = 2;
        animator.Play("OpenChest03");
    }
    public void closeChest2()
    {
        chestOpenend = -1;
        animator.Play("OpenChest03 0");
    }

    public void openChest3()
    {
        chestOpenend = 3;
        animator.Play("OpenChest04");
    }
    public void closeChest3()
    {
        chestOpenend = -1;
        animator.Play("OpenChest04 0");
    }

    public void openChest4()
    {
        chestOpenend = 4;
        animator.Play("OpenChest05");
    }
    public void closeChest4()
    {
        chestOpenend = -1;
        animator.Play("OpenChest05 0");
    }

    /// <summary>
    /// Stops the per-frame centering in LateUpdate and allows a pending restore centering to run.
    /// </summary>
    public void endedAnim()
    {
        endAnim = true;
    }

    /// <summary>
    /// Fades a dimming overlay over a locked chest. Any fade still running is stopped and reset
    /// first. The value then tweens from 1 to 0 over 2 seconds after a 1 second delay, ignoring
    /// timeScale, and resetShadow hides the overlay at the end.
    /// </summary>
    void ShowShadow(int index)
    {                
        if(tweenShadowIndex > -1){
            iTween.Stop(this.gameObject);
            resetShadow();
        }

        tweenShadowIndex = index;
        var chest = chests[tweenShadowIndex];
        chest.Shadow.gameObject.SetActive(true);
        iTween.ValueTo (this.gameObject, iTween.Hash (
			"from",1.0f,
			"to", 0.0f,			
			"time", 2.0f,
            "delay", 1.0f,
			"onupdatetarget", this.gameObject,
			"onupdate", "changeColor",
			"oncompletetarget", this.gameObject,
			"oncomplete", "resetShadow",
            "ignoretimescale",true	));        
    }	

    /// <summary>
    /// Receives the tween value: the overlay image fades from half to zero alpha and its text from
    /// full to zero, so a value of 0.4 gives alphas of 0.2 and 0.4.
    /// </summary>
    void changeColor (float value){
        if (tweenShadowIndex < 0){
			return;
		}
        
        var chest = chests[tweenShadowIndex];
        Color c = new Color(chest.Shadow.color.r, chest.Shadow.color.g,chest.Shadow.color.b, value *0.5f);        
		chest.Shadow.color = c;

        c = new Color(chest.ShadowText.color.r, chest.ShadowText.color.g,chest.ShadowText.color.b, value );        
		chest.ShadowText.color = c;
	}

	/// <summary>
	/// Restores the starting alphas so the next ShowShadow begins from the same look, then hides
	/// the overlay and marks no fade as running.
	/// </summary>
	void resetShadow(){
		if (tweenShadowIndex < 0){
			return;
		}
        
        var chest = chests[tweenShadowIndex];        
		Color c = new Color(chest.Shadow.color.r, chest.Shadow.color.g,chest.Shadow.color.b, 0.5f );        
		chest.Shadow.color = c;
		
        c = new Color(chest.ShadowText.color.r, chest.ShadowText.color.g,chest.ShadowText.color.b, 1f );        
		chest.ShadowText.color = c;
		
		chest.Shadow.gameObject.SetActive(false);        
        tweenShadowIndex = -1;       
	}

    /// <summary>
    /// Shakes the running chest's image around the z axis in an endless loop, until toggleChest
    /// stops it with iTween.Stop.
    /// </summary>
    void ShakeChest(){        
        int ind = SGamePackageSaveNew.GetInstance().openingChestIndex;
        var chest = chests[ind];
        
        iTween.ShakeRotation(chest.chestImage.gameObject, iTween.Hash (
			"amount",new Vector3(0, 0, 1),			
			"time", 1.5f,
            "delay", 0.5f,	       
            "looptype",iTween.LoopType.loop,		
            "ignoretimescale",true ));
    }

}
