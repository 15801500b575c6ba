/*
 * Runs the workshop screen. A grid of four upgrade cells (0 turbo, 1 bullet time, 2 start turbo, 3
 * magnet) and two character cells (4 Elly, 5 Pato) is drawn from the save data and a WorkshopData
 * asset. Opening a cell fills a detail panel and remembers the cell in lastCellNumber, which
 * upgradePowerUp and playBuyAnimation then act on. Purchases take nuts from the save object and
 * write it to disk. toggleWorkshopPanel and toggleWorkshopGrid hand the remote's focus back and
 * forth through prev_selected. Start must run first, because it caches the Animator that the panel
 * and animation methods use.
 */
using UnityEngine;
using UnityEngine.UI;

public class tvOS_UIWorkshopVariables : MonoBehaviour 
{
    [Header("Workshop")]
    public WorkshopData _workshopData;
    
    [SerializeField]
    private Text Workshop_NutNumbers;
    
    [SerializeField]
    private GameObject EllyTick;

    [SerializeField]
    private GameObject PatoTick;

    
    [SerializeField]
    private WorkshopPanel Worshop_Panel;
    
    [SerializeField]
    private UnityEngine.EventSystems.EventSystem eventSystem;

    /// <summary>
    /// The grid control that had focus when the panel opened, so closing the panel returns the
    /// remote's focus to the same cell.
    /// </summary>
    private GameObject prev_selected;

    /// <summary>
    /// Cached in Start. Any animation call made before Start runs would dereference null.
    /// </summary>
    private Animator animator;

    /// <summary>
    /// Cell currently shown in the panel: 0 to 5, or -1 when none has been opened yet. Both
    /// upgradePowerUp and playBuyAnimation return early on -1.
    /// </summary>
    private int lastCellNumber = -1;


    public GameObject _WorkshopGrid;
    public GameObject _WorkshopPanel;
    public GameObject _WorkshopGridBackButton;
    public GameObject _WorkshopPanelBackButton;


    /// <summary>
    /// Indexed by cell number 0 to 3. Characters have no entry here; they show status through
    /// EllyTick and PatoTick instead.
    /// </summary>
    [SerializeField]
    private WorkshopItem[] Workshop_Item = new WorkshopItem[4];

    [System.Serializable]
    public struct WorkshopItem
    {
        public Image Background;
        public Image Start;
        public Image Arrow;
    }

    [System.Serializable]
    public struct WorkshopPanel
    {
        public Text    Title;
        public Image   PowerImage;
        public Image   CharacterImage;
        public Image   TimerImage;
        public Text    Description;
        public Image   StartImage;
        public Text    BuyNuts;
        public Button  BuyButton;
        public GameObject   Character;
        public Button MarketButton;
    }


    // Setup Workshop 
    public void SetupWorkshop ()
    {
	    int player_nuts = SGamePackageSaveNew.GetInstance().player_nuts;
	    int turboLevel = SGamePackageSaveNew.GetInstance().turboLevel;
        int slowLevel = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
        int startTurboLevel = SGamePackageSaveNew.GetInstance().startTurboLevel;
        int magnetLevel = SGamePackageSaveNew.GetInstance().magnetLevel;
	    bool runningElly = SGamePackageSaveNew.GetInstance().runningElly;
	    bool runningPato = SGamePackageSaveNew.GetInstance().runningPato;
        
        // Any running tween on this object is stopped first, so repeated calls do not stack
        // several arrow bobbing loops.
        iTween.Stop(gameObject);
        // Tweens a value from 25 to 12 and back every 0.66 s without end, passing it to
        // moveArrows. It ignores time scale, so the arrows still move while the game is paused.
        iTween.ValueTo(gameObject, iTween.Hash("from", 25f, "to", 12f, "time", .66f, "looptype", iTween.LoopType.pingPong, "onupdatetarget", gameObject, "onupdate", "moveArrows", "ignoretimescale", true ));
        
        EllyTick.SetActive(runningElly);
        PatoTick.SetActive(runningPato);

        // Levels -1 to 3 show the next level's art, and the arrow appears when that level is
        // affordable. For example, turboLevel -1 shows TurboLevels[0]; turboLevel 3 shows
        // TurboLevels[4] and checks its price against the balance.
        if (turboLevel >= -1 && turboLevel < 4)
        {
            Workshop_Item[0].Background.sprite  = _workshopData.TurboLevels[turboLevel + 1].GridBackground;
            Workshop_Item[0].Start.sprite       = _workshopData.TurboLevels[turboLevel + 1].GridStart;
	        Workshop_Item[0].Arrow.gameObject.SetActive(_workshopData.TurboLevels[turboLevel + 1].PanelBuyNuts <= player_nuts);
        }

        // Bullet time has three entries, indices 0 to 2, so its upgradeable range stops at 1.
        if (slowLevel >= -1 && slowLevel < 2)
        {
            Workshop_Item[1].Background.sprite = _workshopData.BulletTimeLevels[slowLevel + 1].GridBackground;
            Workshop_Item[1].Start.sprite      = _workshopData.BulletTimeLevels[slowLevel + 1].GridStart;
	        Workshop_Item[1].Arrow.gameObject.SetActive(_workshopData.BulletTimeLevels[slowLevel + 1].PanelBuyNuts <= player_nuts);
        }

        if (startTurboLevel >= -1 && startTurboLevel < 4)
        {
            Workshop_Item[2].Background.sprite = _workshopData.StartTurboLevels[startTurboLevel + 1].GridBackground;
            Workshop_Item[2].Start.sprite      = _workshopData.StartTurboLevels[startTurboLevel + 1].GridStart;
	        Workshop_Item[2].Arrow.gameObject.SetActive(_workshopData.StartTurboLevels[startTurboLevel + 1].PanelBuyNuts <= player_nuts);
        }

        if (magnetLevel >= -1 && magnetLevel < 4)
        {
            Workshop_Item[3].Background.sprite = _workshopData.MagnetLevels[magnetLevel + 1].GridBackground;
            Workshop_Item[3].Start.sprite      = _workshopData.MagnetLevels[magnetLevel + 1].GridStart;
	        Workshop_Item[3].Arrow.gameObject.SetActive(_workshopData.MagnetLevels[magnetLevel + 1].PanelBuyNuts <= player_nuts);
        }

        // At the top level there is no next entry, so the current level's art is shown and the
        // arrow is hidden. Levels outside -1 to the top leave the cell as it was.
        if (turboLevel == 4)
        {
            Workshop_Item[0].Background.sprite = _workshopData.TurboLevels[turboLevel].GridBackground;
            Workshop_Item[0].Start.sprite      = _workshopData.TurboLevels[turboLevel].GridStart;
            Workshop_Item[0].Arrow.gameObject.SetActive(false);
        }

        if (slowLevel == 2)
        {
            Workshop_Item[1].Background.sprite = _workshopData.BulletTimeLevels[slowLevel].GridBackground;
            Workshop_Item[1].Start.sprite      = _workshopData.BulletTimeLevels[slowLevel].GridStart;
            Workshop_Item[1].Arrow.gameObject.SetActive(false);
        }

        if (startTurboLevel == 4)
        {
            Workshop_Item[2].Background.sprite = _workshopData.StartTurboLevels[startTurboLevel].GridBackground;
            Workshop_Item[2].Start.sprite      = _workshopData.StartTurboLevels[startTurboLevel].GridStart;
            Workshop_Item[2].Arrow.gameObject.SetActive(false);
        }

        if (magnetLevel == 4)
        {
            Workshop_Item[3].Background.sprite = _workshopData.MagnetLevels[magnetLevel].GridBackground;
            Workshop_Item[3].Start.sprite      = _workshopData.MagnetLevels[magnetLevel].GridStart;
            Workshop_Item[3].Arrow.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Runs every tween update. Only arrows switched on by SetupWorkshop move; each keeps x = 122
    /// and takes the tweened y.
    /// </summary>
    private void moveArrows (float value)
    {
        if (Workshop_Item[0].Arrow.gameObject.activeSelf)
        {
            Workshop_Item[0].Arrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(122f, value);
        }
        
        if (Workshop_Item[1].Arrow.gameObject.activeSelf)
        {
            Workshop_Item[1].Arrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(122f, value);
        }

        if (Workshop_Item[2].Arrow.gameObject.activeSelf)
        {
            Workshop_Item[2].Arrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(122f, value);
        }

        if (Workshop_Item[3].Arrow.gameObject.activeSelf)
        {
            Workshop_Item[3].Arrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(122f, value);
        }
    }


    // Upgrade
    public void upgradePowerUp()
    {
        // Nothing has been selected yet, so there is no cell to buy.
        if (lastCellNumber == -1)
            return;
        
        switch (lastCellNumber)
        {
            case 0:
                // The price is the next level's entry, read before the level is incremented. This
                // method does not check the balance; that gating is done by the buy button's
                // interactable state in SetupWorkshopPanel.
                SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.TurboLevels[SGamePackageSaveNew.GetInstance().turboLevel + 1].PanelBuyNuts;
                SGamePackageSaveNew.GetInstance().turboLevel ++;
                break;
            case 1:
                SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.BulletTimeLevels[SGamePackageSaveNew.GetInstance().bulletTimeLevel + 1].PanelBuyNuts;
                SGamePackageSaveNew.GetInstance().bulletTimeLevel ++;
                break;
            case 2:
                SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.StartTurboLevels[SGamePackageSaveNew.GetInstance().startTurboLevel + 1].PanelBuyNuts;
                SGamePackageSaveNew.GetInstance().startTurboLevel ++;
                break;
            case 3:
                SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.MagnetLevels[SGamePackageSaveNew.GetInstance().magnetLevel + 1].PanelBuyNuts;
                SGamePackageSaveNew.GetInstance().magnetLevel ++;
                break;
            case 4:
                // Characters are one-off purchases: the flag is set and the price taken. The flag
                // later hides the buy button and shows the tick.
                SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.EllyData.PanelBuyNuts;
				SGamePackageSaveNew.GetInstance().runningElly = true;
                break;
            case 5:
                SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.PatoData.PanelBuyNuts;
				SGamePackageSaveNew.GetInstance().runningPato = true;
                break;
        }

		// The sound, counter refresh and save also run for a cell number outside 0 to 5, in which
		// case no balance or level changes.
		SSoundManager.GetInstance().playSoundFX(TypeSound.SFX_COMPRA);

        Workshop_NutNumbers.text =  SGamePackageSaveNew.GetInstance().player_nuts.ToString();
        // The grid is not redrawn here. BackButtonAction calls SetupWorkshop when the panel
        // closes, so the grid shows the new levels.
        SSaveLoad.save();
    }

    // Setup Panel
    public void SetupWorkshopPanel(int gridCellNumber)
    {
        // Passing -1 redraws the last opened cell, for example after a purchase to show the new
        // level and balance.
        if (gridCellNumber == -1)
            gridCellNumber = lastCellNumber;
        
        lastCellNumber = gridCellNumber;

	    int player_nuts = SGamePackageSaveNew.GetInstance().player_nuts;
	    int turboLevel = SGamePackageSaveNew.GetInstance().turboLevel;
	    int slowLevel = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
	    int startTurboLevel = SGamePackageSaveNew.GetInstance().startTurboLevel;
	    int magnetLevel = SGamePackageSaveNew.GetInstance().magnetLevel;
	    bool runningElly = SGamePackageSaveNew.GetInstance().runningElly;
	    bool runningPato = SGamePackageSaveNew.GetInstance().runningPato;
        
        // All four images are switched back on first, because an earlier character or upgrade cell
        // may have hidden some of them; each case then hides the ones it does not use.
        Worshop_Panel.PowerImage.gameObject.SetActive(true);
        Worshop_Panel.CharacterImage.gameObject.SetActive(true);
        Worshop_Panel.TimerImage.gameObject.SetActive(true);
        Worshop_Panel.StartImage.gameObject.SetActive(true);

        if (gridCellNumber == 5)
        {
            animator.Play("pato_idle");
        }
        else if (gridCellNumber == 4)
        {
            animator.Play("elly_blink");
        }
        else
        {
            animator.Play("pulpo_blink");
        }

        switch (gridCellNumber)
        {
            case 0:
            {
                // Clamped to the top level so a maxed upgrade still shows its last entry. For
                // example, turboLevel 4 gives Min(5, 4) = 4, and the buy button below is hidden
                // because 4 < 4 is false.
                int level = Mathf.Min(turboLevel + 1, 4);
                string title = _workshopData.TurboTitle;
                string description = _workshopData.TurboLevels[level].PanelDescription;

                Translation.GetInstance().getString(Worshop_Panel.Title, title);
                
                Worshop_Panel.PowerImage.sprite = _workshopData.TurboLevels[level].PanelPowerImage;
                Worshop_Panel.CharacterImage.gameObject.SetActive (false);
                Worshop_Panel.TimerImage.sprite = _workshopData.TurboLevels[level].PanelTimerImage;
                
                Translation.GetInstance().getString(Worshop_Panel.Description, description);
                
                Worshop_Panel.StartImage.sprite = _workshopData.TurboLevels[level].PanelStart;
                Worshop_Panel.BuyNuts.text = _workshopData.TurboLevels[level].PanelBuyNuts.ToString();

                Worshop_Panel.BuyButton.gameObject.SetActive(turboLevel < 4);

                // Color and interactable are reset on every redraw, since the same panel is reused
                // for all cells. An unaffordable price is greyed and disables buying.
                Worshop_Panel.BuyNuts.color = Color.black;
                Worshop_Panel.BuyButton.interactable = true;
	            if (_workshopData.TurboLevels[level].PanelBuyNuts > player_nuts) 
				{
                    Worshop_Panel.BuyNuts.color = new Color (.2f, .2f, .2f);
                    Worshop_Panel.BuyButton.interactable = false;
                }
            } break;

            case 1:
            {
                // Bullet time clamps to 2, matching its shorter level table.
                int level = Mathf.Min(slowLevel + 1, 2);
                string title = _workshopData.BulletTimeTitle;
                string description = _workshopData.BulletTimeLevels[level].PanelDescription;

                Translation.GetInstance().getString(Worshop_Panel.Title, title);

                Worshop_Panel.PowerImage.sprite = _workshopData.BulletTimeLevels[level].PanelPowerImage;
                Worshop_Panel.CharacterImage.gameObject.SetActive(false);
                Worshop_Panel.TimerImage.sprite = _workshopData.BulletTimeLevels[level].PanelTimerImage;
                
                Translation.GetInstance().getString(Worshop_Panel.Description, description);

                Worshop_Panel.StartImage.sprite = _workshopData.BulletTimeLevels[level].PanelStart;
                Worshop_Panel.BuyNuts.text = _workshopData.BulletTimeLevels[level].PanelBuyNuts.ToString();

                Worshop_Panel.BuyButton.gameObject.SetActive(slowLevel < 2);

                Worshop_Panel.BuyNuts.color = Color.black;
                Worshop_Panel.BuyButton.interactable = true;
	            if (_workshopData.BulletTimeLevels[level].PanelBuyNuts > player_nuts) 
				{
                    Worshop_Panel.BuyNuts.color = new Color (.2f, .2f, .2f);
                    Worshop_Panel.BuyButton.interactable = false;
                }
            } break;

            case 2:
            {
                int level = Mathf.Min(startTurboLevel + 1, 4);
                string title = _workshopData.StartTurboTitle;
                string description = _workshopData.StartTurboLevels[level].PanelDescription;

                Translation.GetInstance().getString(Worshop_Panel.Title, title);

                Worshop_Panel.PowerImage.sprite = _workshopData.StartTurboLevels[level].PanelPowerImage;
                Worshop_Panel.CharacterImage.gameObject.SetActive(false);
                Worshop_Panel.TimerImage.sprite = _workshopData.StartTurboLevels[level].PanelTimerImage;

                Translation.GetInstance().getString(Worshop_Panel.Description, description);
                
                Worshop_Panel.StartImage.sprite = _workshopData.StartTurboLevels[level].PanelStart;
                Worshop_Panel.BuyNuts.text = _workshopData.StartTurboLevels[level].PanelBuyNuts.ToString();

                Worshop_Panel.BuyButton.gameObject.SetActive(startTurboLevel < 4);

                Worshop_Panel.BuyNuts.color = Color.black;
                Worshop_Panel.BuyButton.interactable = true;
	            if (_workshopData.StartTurboLevels[level].PanelBuyNuts > player_nuts) 
				{
                    Worshop_Panel.BuyNuts.color = new Color (.2f, .2f, .2f);
                    Worshop_Panel.BuyButton.interactable = false;
                }
            } break;

            case 3:
            {
                int level = Mathf.Min(magnetLevel + 1, 4);
                string title = _workshopData.MagnetTitle;
                string description = _workshopData.MagnetLevels[level].PanelDescription;

                Translation.GetInstance().getString(Worshop_Panel.Title, title);

                Worshop_Panel.PowerImage.sprite = _workshopData.MagnetLevels[level].PanelPowerImage;
                Worshop_Panel.CharacterImage.gameObject.SetActive(false);
                Worshop_Panel.TimerImage.sprite = _workshopData.MagnetLevels[level].PanelTimerImage;

                Translation.GetInstance().getString(Worshop_Panel.Description, description);

                Worshop_Panel.StartImage.sprite = _workshopData.MagnetLevels[level].PanelStart;
                Worshop_Panel.BuyNuts.text = _workshopData.MagnetLevels[level].PanelBuyNuts.ToString();

                Worshop_Panel.BuyButton.gameObject.SetActive(magnetLevel < 4);
                
                Worshop_Panel.BuyNuts.color = Color.black;
                Worshop_Panel.BuyButton.interactable = true;
	            if (_workshopData.MagnetLevels[level].PanelBuyNuts > player_nuts) 
				{
                    Worshop_Panel.BuyNuts.color = new Color (.2f, .2f, .2f);
                    Worshop_Panel.BuyButton.interactable = false;
                }
            } break;

            case 4:
            {
                string description = _workshopData.EllyData.PanelDescription;

                // Elly's title text is assigned directly, while the other cells pass their titles
                // through Translation.getString.
                Worshop_Panel.Title.text = _workshopData.EllyData.Title;
                Worshop_Panel.PowerImage.gameObject.SetActive(false);
                Worshop_Panel.TimerImage.gameObject.SetActive(false);
                Worshop_Panel.CharacterImage.sprite = _workshopData.EllyData.PanelPowerImage;

                Translation.GetInstance().getString(Worshop_Panel.Description, description);
                
                Worshop_Panel.StartImage.gameObject.SetActive (false);
                Worshop_Panel.BuyNuts.text = _workshopData.EllyData.PanelBuyNuts.ToString();
                // An owned character keeps its panel, but the buy button is hidden so it cannot be
                // bought again.
                Worshop_Panel.BuyButton.gameObject.SetActive(!runningElly);

                Worshop_Panel.BuyNuts.color = Color.black;
                Worshop_Panel.BuyButton.interactable = true;
	            if (_workshopData.EllyData.PanelBuyNuts > player_nuts) 
				{
                    Worshop_Panel.BuyNuts.color = new Color (.2f, .2f, .2f);
                    Worshop_Panel.BuyButton.interactable = false;
                }
            } break;

            case 5:
            {
                string description = _workshopData.PatoData.PanelDescription;

                // Pato's title, unlike Elly's, is looked up through Translation.
                Translation.GetInstance().getString(Worshop_Panel.Title, _workshopData.PatoData.Title);
                Worshop_Panel.PowerImage.gameObject.SetActive(false);
                Worshop_Panel.TimerImage.gameObject.SetActive(false);
                Worshop_Panel.CharacterImage.sprite = _workshopData.PatoData.PanelPowerImage;
                
                Translation.GetInstance().getString(Worshop_Panel.Description, description);
                Worshop_Panel.StartImage.gameObject.SetActive(false);
                Worshop_Panel.BuyNuts.text = _workshopData.PatoData.PanelBuyNuts.ToString();

                Worshop_Panel.BuyButton.gameObject.SetActive(!runningPato);

                Worshop_Panel.BuyNuts.color = Color.black;
                Worshop_Panel.BuyButton.interactable = true;
	            if (_workshopData.PatoData.PanelBuyNuts > player_nuts) 
				{
                    Worshop_Panel.BuyNuts.color = new Color (.2f, .2f, .2f);
                    Worshop_Panel.BuyButton.interactable = false;
                }
            } break;
        }
    }

    public void playBuyAnimation ()
    {
        if (lastCellNumber == -1)
            return;
        
        // The animation follows the cell's character: Pato and Elly for cells 5 and 4, and the
        // default character for the four upgrades.
        if (lastCellNumber == 5)
            animator.Play("pato_select");
        else if (lastCellNumber == 4)
            animator.Play("elly_select");
        else
            animator.Play("pulpo_working");
    }

    // Navigation 
    public void toggleWorkshopGrid ()
    {
        // Flips the grid and its back button together. When the grid is shown again, focus goes
        // back to the control saved by toggleWorkshopPanel, if there is one.
        _WorkshopGrid.SetActive (!_WorkshopGrid.activeSelf);
		_WorkshopGridBackButton.SetActive (!_WorkshopGridBackButton.activeSelf);
        if (_WorkshopGrid.activeSelf && prev_selected != null)
        {
            eventSystem.SetSelectedGameObject(prev_selected);
        }
    }

    public void toggleWorkshopPanel ()
    {
        _WorkshopPanel.SetActive (!_WorkshopPanel.activeSelf);
		_WorkshopPanelBackButton.SetActive (!_WorkshopPanelBackButton.activeSelf);
        if (_WorkshopPanel.activeSelf)
        {
            // The current selection is saved before focus moves to the market button, so
            // toggleWorkshopGrid can restore it.
            prev_selected = eventSystem.currentSelectedGameObject;
            eventSystem.SetSelectedGameObject (Worshop_Panel.MarketButton.gameObject);
        }
    }
   
    // Pulpo Animation
    public void pulpoBlink()
    {
        animator.Play("pulpo_blink");
    }

    public void pulpoIdle()
    {
        animator.Play("pulpo_idle");
    }

    public void pulpoWorking()
    {
        animator.Play("pulpo_working");
    }


    // Elly Animation
    public void ellyBlink()
    {
        animator.Play("elly_blink");
    }

    public void ellyIdle()
    {
        animator.Play("elly_idle");
    }

    public void ellySelected()
    {
        animator.Play("elly_select");
    }

    // Pato Animation
    public void patoIdle()
    {
        animator.Play("pato_idle");
    }

    public void patoSelected()
    {
        animator.Play("pato_select");
    }

    // Start and Update
    void Start () 
    {
        // The counter is filled and the panel hidden before the grid setup, so the screen opens on
        // the grid with the current balance.
        animator = GetComponent<Animator>();
        Workshop_NutNumbers.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString();
        
        _WorkshopPanel.SetActive(false);
        _WorkshopPanelBackButton.SetActive(false);
        SetupWorkshop();
    }

    public void BackButtonAction ()
    {
        // The grid is redrawn first so it shows any purchase made in the panel. The grid is then
        // shown, with its saved focus restored, and the panel is hidden. Outside the panel, back
        // leaves the scene.
        if (_WorkshopPanel.activeSelf)
        {
            SetupWorkshop();
            toggleWorkshopGrid();
            toggleWorkshopPanel();
        }
        else
        {
            loadMainMenuScene();
        }
    }

	public void GetNutsAction ()
	{
		// The save is written before the market scene is pushed, so purchases made here persist
		// across the scene change.
		SSaveLoad.save();
		SScenesManager.GetInstance().PushScene(SceneNames.SN_MARKET);
	}

    public void loadMainMenuScene ()
    {
        SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK);
        SSaveLoad.save();
        SScenesManager.GetInstance().PushScene(SceneNames.SN_INTRO);
    }

    public void soundButton()
    {
	    SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK);
    }

    // Update is called once per frame
    void Update () 
    {   
        // Escape always goes to the intro scene, even with the panel open, unlike
        // BackButtonAction, which first closes the panel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            loadMainMenuScene ();
        }
    }
}
