/*
 * Runs a workshop screen where the player spends nuts from the SGamePackageSaveNew singleton on
 * four levelled power-ups (grid cells 0 to 3) and two one-time unlocks, Elly and Pato (cells 4 and
 * 5). Start fills the counters and calls SetupWorkshop, which paints each grid cell from its
 * current level and starts an iTween loop that feeds moveArrows to bounce the arrows on affordable
 * cells. Picking a cell calls SetupWorkshopPanel, which stores it in lastCellNumber.
 * upgradePowerUp later reads that field to know what to charge and raise, then saves.
 * BackButtonAction, also fired by Escape, repaints the grid and swaps back from the panel, or
 * leaves the scene.
 */
using System;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start fetches an Animator from this same GameObject, and every animation method and
/// SetupWorkshopPanel play states on it, so the object needs that component.
/// </summary>
public class UIWorkshopVariables : MonoBehaviour
{
	/// <summary>
	/// Visuals of one power-up grid cell. Its position in Workshop_Item is the cell number used
	/// everywhere else.
	/// </summary>
	[Serializable]
	public struct WorkshopItem
	{
		public Image Background;

		public Image Start;

		public Image Arrow;
	}

	/// <summary>
	/// One detail panel shared by all six cells. SetupWorkshopPanel shows or hides its images
	/// depending on whether the cell is a power-up or a character.
	/// </summary>
	[Serializable]
	public struct WorkshopPanel
	{
		public Text Title;

		public Image PowerImage;

		public Image CharacterImage;

		public Image TimerImage;

		public Text Description;

		public Image StartImage;

		public Text BuyNuts;

		public Button BuyButton;

		public GameObject Character;
	}

	[SerializeField]
	private Text Workshop_NutNumbers;

	public Text Workshop_KeyNumbers;

	[Header("Workshop")]
	public WorkshopData _workshopData;

	[SerializeField]
	private GameObject EllyTick;

	[SerializeField]
	private GameObject EllyArrow;

	[SerializeField]
	private GameObject PatoTick;

	[SerializeField]
	private GameObject PatoArrow;

	/// <summary>
	/// Indexed by cell: 0 turbo, 1 bullet time, 2 start turbo, 3 magnet. SetupWorkshop and
	/// moveArrows index 0 to 3 directly, so all four entries must be filled in the scene.
	/// </summary>
	[SerializeField]
	private WorkshopItem[] Workshop_Item = new WorkshopItem[4];

	[SerializeField]
	private WorkshopPanel Worshop_Panel;

	private Animator animator;

	/// <summary>
	/// -1 means no cell has been picked yet. While it is -1, upgradePowerUp and playBuyAnimation
	/// return without acting.
	/// </summary>
	private int lastCellNumber = -1;

	public GameObject _WorkshopGrid;

	public GameObject _WorkshopPanel;

	public GameObject WorkshopContainer;

	public GameObject CarsContainer;

	public GameObject BackgroundCarsContainer;

	public GameObject BackgroundWorkshop;

	public GameObject GarageCarsContainer;

	/// <summary>
	/// A stored level of -1 means nothing has been bought. Below the cap a cell shows entry
	/// level+1, the next one to buy; at the cap it shows the owned top entry with no arrow.
	/// Example: turboLevel 1 shows TurboLevels[2], and turboLevel 4 shows TurboLevels[4]. Turbo,
	/// start turbo and magnet cap at 4 (entries 0 to 4); bullet time caps at 2.
	/// </summary>
	public void SetupWorkshop()
	{
		int player_nuts = SGamePackageSaveNew.GetInstance().player_nuts;
		int turboLevel = SGamePackageSaveNew.GetInstance().turboLevel;
		int bulletTimeLevel = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
		int startTurboLevel = SGamePackageSaveNew.GetInstance().startTurboLevel;
		int magnetLevel = SGamePackageSaveNew.GetInstance().magnetLevel;
		bool runningElly = SGamePackageSaveNew.GetInstance().runningElly;
		bool runningPato = SGamePackageSaveNew.GetInstance().runningPato;
		// Stopping earlier tweens first keeps repeated calls, such as the one from
		// BackButtonAction, from stacking several arrow loops on the same object.
		iTween.Stop(base.gameObject);
		// Ping-pongs a value between 25 and 12 over 0.66 s and hands it to moveArrows by method
		// name on each update. Ignoring time scale keeps the arrows moving even while the game is
		// paused.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 25f, "to", 12f, "time", 0.66f, "looptype", iTween.LoopType.pingPong, "onupdatetarget", base.gameObject, "onupdate", "moveArrows", "ignoretimescale", true));
		EllyTick.SetActive(runningElly);
		PatoTick.SetActive(runningPato);
		// A character's arrow shows only while it is not owned and its price is at most the
		// current nuts.
		EllyArrow.SetActive(!runningElly && _workshopData.EllyData.PanelBuyNuts <= player_nuts);
		PatoArrow.SetActive(!runningPato && _workshopData.PatoData.PanelBuyNuts <= player_nuts);
		// For -1 to 3 a next level exists at index level+1. A value outside -1 to 4 leaves the
		// cell exactly as the scene set it.
		if (turboLevel >= -1 && turboLevel < 4)
		{
			Workshop_Item[0].Background.sprite = _workshopData.TurboLevels[turboLevel + 1].GridBackground;
			Workshop_Item[0].Start.sprite = _workshopData.TurboLevels[turboLevel + 1].GridStart;
			Workshop_Item[0].Arrow.gameObject.SetActive(_workshopData.TurboLevels[turboLevel + 1].PanelBuyNuts <= player_nuts);
		}
		if (bulletTimeLevel >= -1 && bulletTimeLevel < 2)
		{
			Workshop_Item[1].Background.sprite = _workshopData.BulletTimeLevels[bulletTimeLevel + 1].GridBackground;
			Workshop_Item[1].Start.sprite = _workshopData.BulletTimeLevels[bulletTimeLevel + 1].GridStart;
			Workshop_Item[1].Arrow.gameObject.SetActive(_workshopData.BulletTimeLevels[bulletTimeLevel + 1].PanelBuyNuts <= player_nuts);
		}
		if (startTurboLevel >= -1 && startTurboLevel < 4)
		{
			Workshop_Item[2].Background.sprite = _workshopData.StartTurboLevels[startTurboLevel + 1].GridBackground;
			Workshop_Item[2].Start.sprite = _workshopData.StartTurboLevels[startTurboLevel + 1].GridStart;
			Workshop_Item[2].Arrow.gameObject.SetActive(_workshopData.StartTurboLevels[startTurboLevel + 1].PanelBuyNuts <= player_nuts);
		}
		if (magnetLevel >= -1 && magnetLevel < 4)
		{
			Workshop_Item[3].Background.sprite = _workshopData.MagnetLevels[magnetLevel + 1].GridBackground;
			Workshop_Item[3].Start.sprite = _workshopData.MagnetLevels[magnetLevel + 1].GridStart;
			Workshop_Item[3].Arrow.gameObject.SetActive(_workshopData.MagnetLevels[magnetLevel + 1].PanelBuyNuts <= player_nuts);
		}
		// At the cap the range check above is false, so this block alone paints the cell, using
		// the owned entry rather than level+1.
		if (turboLevel == 4)
		{
			Workshop_Item[0].Background.sprite = _workshopData.TurboLevels[turboLevel].GridBackground;
			Workshop_Item[0].Start.sprite = _workshopData.TurboLevels[turboLevel].GridStart;
			Workshop_Item[0].Arrow.gameObject.SetActive(false);
		}
		if (bulletTimeLevel == 2)
		{
			Workshop_Item[1].Background.sprite = _workshopData.BulletTimeLevels[bulletTimeLevel].GridBackground;
			Workshop_Item[1].Start.sprite = _workshopData.BulletTimeLevels[bulletTimeLevel].GridStart;
			Workshop_Item[1].Arrow.gameObject.SetActive(false);
		}
		if (startTurboLevel == 4)
		{
			Workshop_Item[2].Background.sprite = _workshopData.StartTurboLevels[startTurboLevel].GridBackground;
			Workshop_Item[2].Start.sprite = _workshopData.StartTurboLevels[startTurboLevel].GridStart;
			Workshop_Item[2].Arrow.gameObject.SetActive(false);
		}
		if (magnetLevel == 4)
		{
			Workshop_Item[3].Background.sprite = _workshopData.MagnetLevels[magnetLevel].GridBackground;
			Workshop_Item[3].Start.sprite = _workshopData.MagnetLevels[magnetLevel].GridStart;
			Workshop_Item[3].Arrow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Receives the tweened y value and moves only the arrows that are active, at a fixed x of 122.
	/// Because iTween calls it by name, renaming this method stops the bounce without any compile
	/// error.
	/// </summary>
	private void moveArrows(float value)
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
		if (EllyArrow.gameObject.activeSelf)
		{
			EllyArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(122f, value);
		}
		if (PatoArrow.gameObject.activeSelf)
		{
			PatoArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(122f, value);
		}
	}

	/// <summary>
	/// Charges the price of the entry the panel showed (level+1 for power-ups), then raises the
	/// level or sets the ownership flag. It logs a Firebase event named after the new level,
	/// refreshes the counters and saves. Example: turboLevel 0 charges TurboLevels[1].PanelBuyNuts,
	/// sets turboLevel to 1 and logs HAS_TURBO_1.
	/// </summary>
	public void upgradePowerUp()
	{
		if (lastCellNumber == -1)
		{
			return;
		}
		// Disabling the button at once stops a second tap from buying again. It becomes
		// interactable again only when SetupWorkshopPanel repaints the panel.
		Worshop_Panel.BuyButton.interactable = false;
		switch (lastCellNumber)
		{
		case 0:
			SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.TurboLevels[SGamePackageSaveNew.GetInstance().turboLevel + 1].PanelBuyNuts;
			SGamePackageSaveNew.GetInstance().turboLevel++;
			// Reads the level after the increment, so the event names the level just bought.
			FirebaseAnalytics.LogEvent("HAS_TURBO_" + SGamePackageSaveNew.GetInstance().turboLevel.ToString());
			break;
		case 1:
			SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.BulletTimeLevels[SGamePackageSaveNew.GetInstance().bulletTimeLevel + 1].PanelBuyNuts;
			SGamePackageSaveNew.GetInstance().bulletTimeLevel++;
			FirebaseAnalytics.LogEvent("HAS_BULLETTIME_" + SGamePackageSaveNew.GetInstance().bulletTimeLevel.ToString());
			break;
		case 2:
			SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.StartTurboLevels[SGamePackageSaveNew.GetInstance().startTurboLevel + 1].PanelBuyNuts;
			SGamePackageSaveNew.GetInstance().startTurboLevel++;
			FirebaseAnalytics.LogEvent("HAS_INITIALTURBO_" + SGamePackageSaveNew.GetInstance().startTurboLevel.ToString());
			break;
		case 3:
			SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.MagnetLevels[SGamePackageSaveNew.GetInstance().magnetLevel + 1].PanelBuyNuts;
			SGamePackageSaveNew.GetInstance().magnetLevel++;
			FirebaseAnalytics.LogEvent("HAS_MAGNET_" + SGamePackageSaveNew.GetInstance().magnetLevel.ToString());
			break;
		case 4:
			// Character prices are flat single values, unlike the per-level entries of the
			// power-ups.
			SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.EllyData.PanelBuyNuts;
			SGamePackageSaveNew.GetInstance().runningElly = true;
			FirebaseAnalytics.LogEvent("HAS_ELLY");
			break;
		case 5:
			SGamePackageSaveNew.GetInstance().player_nuts -= _workshopData.PatoData.PanelBuyNuts;
			SGamePackageSaveNew.GetInstance().runningPato = true;
			FirebaseAnalytics.LogEvent("HAS_PATO");
			break;
		}
		SSoundManager.GetInstance().playSoundFX(TypeSound.SFX_COMPRA);
		// Only the counters are refreshed here. The grid cells and panel keep their old look until
		// SetupWorkshop or SetupWorkshopPanel runs again, as BackButtonAction does.
		Workshop_NutNumbers.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString();
		Workshop_KeyNumbers.text = SGamePackageSaveNew.GetInstance().keys.ToString();
		// Writes the new balance and levels to storage so the purchase survives a scene change.
		SSaveLoad.save();
	}

	/// <summary>
	/// Fills the shared panel for a cell: 0 to 3 are levelled power-ups, 4 is Elly and 5 is Pato.
	/// Passing -1 redraws the last picked cell, for example after a purchase. Any other number only
	/// resets the images and plays the blink animation.
	/// </summary>
	public void SetupWorkshopPanel(int gridCellNumber)
	{
		if (gridCellNumber == -1)
		{
			gridCellNumber = lastCellNumber;
		}
		// Stored so that a later upgradePowerUp or playBuyAnimation acts on this cell.
		lastCellNumber = gridCellNumber;
		int player_nuts = SGamePackageSaveNew.GetInstance().player_nuts;
		int turboLevel = SGamePackageSaveNew.GetInstance().turboLevel;
		int bulletTimeLevel = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
		int startTurboLevel = SGamePackageSaveNew.GetInstance().startTurboLevel;
		int magnetLevel = SGamePackageSaveNew.GetInstance().magnetLevel;
		bool runningElly = SGamePackageSaveNew.GetInstance().runningElly;
		bool runningPato = SGamePackageSaveNew.GetInstance().runningPato;
		// All four images are turned on again first, because character cells hide three of them
		// and power-up cells hide CharacterImage. Without this reset, an image hidden for one kind
		// of cell would stay hidden for the next.
		Worshop_Panel.PowerImage.gameObject.SetActive(value: true);
		Worshop_Panel.CharacterImage.gameObject.SetActive(value: true);
		Worshop_Panel.TimerImage.gameObject.SetActive(value: true);
		Worshop_Panel.StartImage.gameObject.SetActive(value: true);
		// Plays pato_idle for cell 5, elly_blink for 4, and pulpo_blink for every other number.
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
			// The next level's entry, or at the cap (no next level) the owned one, as the grid shows.
			int level = Mathf.Min(turboLevel + 1, 4);
			string title = _workshopData.TurboTitle;
			string description = _workshopData.TurboLevels[level].PanelDescription;
			Translation.GetInstance().getString(Worshop_Panel.Title, title);
			Worshop_Panel.PowerImage.sprite = _workshopData.TurboLevels[level].PanelPowerImage;
			Worshop_Panel.CharacterImage.gameObject.SetActive(value: false);
			Worshop_Panel.TimerImage.sprite = _workshopData.TurboLevels[level].PanelTimerImage;
			Translation.GetInstance().getString(Worshop_Panel.Description, description);
			Worshop_Panel.StartImage.sprite = _workshopData.TurboLevels[level].PanelStart;
			Worshop_Panel.BuyNuts.text = _workshopData.TurboLevels[level].PanelBuyNuts.ToString();
			// The button is hidden only at the cap; there, level is still 4, so the owned entry is
			// shown without a buy option.
			Worshop_Panel.BuyButton.gameObject.SetActive(turboLevel < 4);
			Worshop_Panel.BuyNuts.color = Color.black;
			Worshop_Panel.BuyButton.interactable = true;
			// If the price is above the current nuts, the button stays visible but greyed and
			// unpressable. Any other price restores black text and a live button, as set just
			// above.
			if (_workshopData.TurboLevels[level].PanelBuyNuts > player_nuts)
			{
				Worshop_Panel.BuyNuts.color = new Color(0.2f, 0.2f, 0.2f);
				Worshop_Panel.BuyButton.interactable = false;
			}
			break;
		}
		case 1:
		{
			// Bullet time caps at 2, so bulletTimeLevel 2 gives Mathf.Min(3, 2) = 2, the owned
			// entry.
			int level = Mathf.Min(bulletTimeLevel + 1, 2);
			string title = _workshopData.BulletTimeTitle;
			string description = _workshopData.BulletTimeLevels[level].PanelDescription;
			Translation.GetInstance().getString(Worshop_Panel.Title, title);
			Worshop_Panel.PowerImage.sprite = _workshopData.BulletTimeLevels[level].PanelPowerImage;
			Worshop_Panel.CharacterImage.gameObject.SetActive(value: false);
			Worshop_Panel.TimerImage.sprite = _workshopData.BulletTimeLevels[level].PanelTimerImage;
			Translation.GetInstance().getString(Worshop_Panel.Description, description);
			Worshop_Panel.StartImage.sprite = _workshopData.BulletTimeLevels[level].PanelStart;
			Worshop_Panel.BuyNuts.text = _workshopData.BulletTimeLevels[level].PanelBuyNuts.ToString();
			Worshop_Panel.BuyButton.gameObject.SetActive(bulletTimeLevel < 2);
			Worshop_Panel.BuyNuts.color = Color.black;
			Worshop_Panel.BuyButton.interactable = true;
			if (_workshopData.BulletTimeLevels[level].PanelBuyNuts > player_nuts)
			{
				Worshop_Panel.BuyNuts.color = new Color(0.2f, 0.2f, 0.2f);
				Worshop_Panel.BuyButton.interactable = false;
			}
			break;
		}
		case 2:
		{
			// Same clamp as turbo: start turbo levels run up to 4.
			int level = Mathf.Min(startTurboLevel + 1, 4);
			string title = _workshopData.StartTurboTitle;
			string description = _workshopData.StartTurboLevels[level].PanelDescription;
			Translation.GetInstance().getString(Worshop_Panel.Title, title);
			Worshop_Panel.PowerImage.sprite = _workshopData.StartTurboLevels[level].PanelPowerImage;
			Worshop_Panel.CharacterImage.gameObject.SetActive(value: false);
			Worshop_Panel.TimerImage.sprite = _workshopData.StartTurboLevels[level].PanelTimerImage;
			Translation.GetInstance().getString(Worshop_Panel.Description, description);
			Worshop_Panel.StartImage.sprite = _workshopData.StartTurboLevels[level].PanelStart;
			Worshop_Panel.BuyNuts.text = _workshopData.StartTurboLevels[level].PanelBuyNuts.ToString();
			Worshop_Panel.BuyButton.gameObject.SetActive(startTurboLevel < 4);
			Worshop_Panel.BuyNuts.color = Color.black;
			Worshop_Panel.BuyButton.interactable = true;
			if (_workshopData.StartTurboLevels[level].PanelBuyNuts > player_nuts)
			{
				Worshop_Panel.BuyNuts.color = new Color(0.2f, 0.2f, 0.2f);
				Worshop_Panel.BuyButton.interactable = false;
			}
			break;
		}
		case 3:
		{
			// Magnet also caps at 4, so magnetLevel 4 still shows entry 4 with the buy button
			// hidden.
			int level = Mathf.Min(magnetLevel + 1, 4);
			string title = _workshopData.MagnetTitle;
			string description = _workshopData.MagnetLevels[level].PanelDescription;
			Translation.GetInstance().getString(Worshop_Panel.Title, title);
			Worshop_Panel.PowerImage.sprite = _workshopData.MagnetLevels[level].PanelPowerImage;
			Worshop_Panel.CharacterImage.gameObject.SetActive(value: false);
			Worshop_Panel.TimerImage.sprite = _workshopData.MagnetLevels[level].PanelTimerImage;
			Translation.GetInstance().getString(Worshop_Panel.Description, description);
			Worshop_Panel.StartImage.sprite = _workshopData.MagnetLevels[level].PanelStart;
			Worshop_Panel.BuyNuts.text = _workshopData.MagnetLevels[level].PanelBuyNuts.ToString();
			Worshop_Panel.BuyButton.gameObject.SetActive(magnetLevel < 4);
			Worshop_Panel.BuyNuts.color = Color.black;
			Worshop_Panel.BuyButton.interactable = true;
			if (_workshopData.MagnetLevels[level].PanelBuyNuts > player_nuts)
			{
				Worshop_Panel.BuyNuts.color = new Color(0.2f, 0.2f, 0.2f);
				Worshop_Panel.BuyButton.interactable = false;
			}
			break;
		}
		case 4:
		{
			// Character cells reuse CharacterImage for the entry's PanelPowerImage and hide the
			// power, timer and start images. The buy button disappears once the character is
			// owned.
			string description = _workshopData.EllyData.PanelDescription;
			Translation.GetInstance().getString(Worshop_Panel.Title, _workshopData.EllyData.Title);
			Worshop_Panel.PowerImage.gameObject.SetActive(value: false);
			Worshop_Panel.TimerImage.gameObject.SetActive(value: false);
			Worshop_Panel.CharacterImage.sprite = _workshopData.EllyData.PanelPowerImage;
			Translation.GetInstance().getString(Worshop_Panel.Description, description);
			Worshop_Panel.StartImage.gameObject.SetActive(value: false);
			Worshop_Panel.BuyNuts.text = _workshopData.EllyData.PanelBuyNuts.ToString();
			Worshop_Panel.BuyButton.gameObject.SetActive(!runningElly);
			Worshop_Panel.BuyNuts.color = Color.black;
			Worshop_Panel.BuyButton.interactable = true;
			if (_workshopData.EllyData.PanelBuyNuts > player_nuts)
			{
				Worshop_Panel.BuyNuts.color = new Color(0.2f, 0.2f, 0.2f);
				Worshop_Panel.BuyButton.interactable = false;
			}
			break;
		}
		case 5:
		{
			// Mirrors the Elly case using PatoData and the runningPato flag.
			string description = _workshopData.PatoData.PanelDescription;
			Translation.GetInstance().getString(Worshop_Panel.Title, _workshopData.PatoData.Title);
			Worshop_Panel.PowerImage.gameObject.SetActive(value: false);
			Worshop_Panel.TimerImage.gameObject.SetActive(value: false);
			Worshop_Panel.CharacterImage.sprite = _workshopData.PatoData.PanelPowerImage;
			Translation.GetInstance().getString(Worshop_Panel.Description, description);
			Worshop_Panel.StartImage.gameObject.SetActive(value: false);
			Worshop_Panel.BuyNuts.text = _workshopData.PatoData.PanelBuyNuts.ToString();
			Worshop_Panel.BuyButton.gameObject.SetActive(!runningPato);
			Worshop_Panel.BuyNuts.color = Color.black;
			Worshop_Panel.BuyButton.interactable = true;
			if (_workshopData.PatoData.PanelBuyNuts > player_nuts)
			{
				Worshop_Panel.BuyNuts.color = new Color(0.2f, 0.2f, 0.2f);
				Worshop_Panel.BuyButton.interactable = false;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Plays the select or working animation that matches the last picked cell. It does nothing
	/// before any cell has been picked.
	/// </summary>
	public void playBuyAnimation()
	{
		if (lastCellNumber != -1)
		{
			if (lastCellNumber == 5)
			{
				animator.Play("pato_select");
			}
			else if (lastCellNumber == 4)
			{
				animator.Play("elly_select");
			}
			else
			{
				animator.Play("pulpo_working");
			}
		}
	}

	/// <summary>
	/// Flips the grid's current state. BackButtonAction calls both toggles together, so the grid
	/// and panel must start in opposite states; Start makes sure the panel starts hidden.
	/// </summary>
	public void toggleWorkshopGrid()
	{
		_WorkshopGrid.SetActive(!_WorkshopGrid.activeSelf);
	}

	public void toggleWorkshopPanel()
	{
		_WorkshopPanel.SetActive(!_WorkshopPanel.activeSelf);
	}

	/// <summary>
	/// Each of these helpers only plays an Animator state by name, so the strings must match state
	/// names in the Animator controller.
	/// </summary>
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

	public void patoIdle()
	{
		animator.Play("pato_idle");
	}

	public void patoSelected()
	{
		animator.Play("pato_select");
	}

	private void Start()
	{
		// This sets the frame rate for the whole application, not just this screen, from the
		// moment Start runs.
		Application.targetFrameRate = 30;
		animator = GetComponent<Animator>();
		Workshop_NutNumbers.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString();
		Workshop_KeyNumbers.text = SGamePackageSaveNew.GetInstance().keys.ToString();
		_WorkshopPanel.SetActive(false);
		// Runs after the counters are filled. It paints the grid and starts the arrow tween that
		// keeps running while this object lives.
		SetupWorkshop();
		WorkshopContainer.SetActive(true);
		CarsContainer.SetActive(false);
		GarageCarsContainer.SetActive(false);
		// The tutorial flag is set in the save singleton before the tutorial opens, so each flag's
		// tutorial opens only on its first visit.
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.MEJORAS) == 0)
		{
			SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.MEJORAS;
			UITutorial.instance.Open(TutorialData.TutorialFlag.MEJORAS);
		}
	}

	/// <summary>
	/// With the panel open, it repaints the grid, since a purchase may have changed levels and
	/// nuts, and swaps the panel back to the grid. Otherwise it leaves for the intro scene.
	/// </summary>
	public void BackButtonAction()
	{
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

	/// <summary>
	/// Saving before the scene push keeps in-memory changes, such as a tutorial flag set in Start,
	/// across the scene change.
	/// </summary>
	public void GetNutsAction()
	{
		SSaveLoad.save();
		SScenesManager.GetInstance().PushScene(SceneNames.SN_MARKET);
	}

	public void loadMainMenuScene()
	{
		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK);
		SSaveLoad.save();
		SScenesManager.GetInstance().PushScene(SceneNames.SN_INTRO);
	}

	public void soundButton()
	{
		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK);
	}

	public void soundNutsButton()
	{
		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_BUY_NUTS);
	}

	public void soundNextButton()
	{
		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_NEXT_CART);
	}

	/// <summary>
	/// On Android the back button arrives as KeyCode.Escape, so both routes share BackButtonAction.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			BackButtonAction();
		}
	}

	/// <summary>
	/// Moving BackgroundWorkshop to just after BackgroundCarsContainer makes it draw on top,
	/// assuming both share a parent. Example: if the cars background is at sibling index 2, the
	/// workshop background moves to 3.
	/// </summary>
	public void ShowWorkshopContainer()
	{
		WorkshopContainer.SetActive(true);
		CarsContainer.SetActive(false);
		GarageCarsContainer.SetActive(false);
		int siblingIndex = BackgroundCarsContainer.transform.GetSiblingIndex();
		BackgroundWorkshop.transform.SetSiblingIndex(siblingIndex + 1);
	}

	/// <summary>
	/// The mirror of ShowWorkshopContainer, putting the cars background on top. The first visit
	/// also opens the CARRO tutorial once, with the same set-then-open order as Start.
	/// </summary>
	public void ShowCarContainer()
	{
		WorkshopContainer.SetActive(false);
		CarsContainer.SetActive(true);
		GarageCarsContainer.SetActive(true);
		int siblingIndex = BackgroundWorkshop.transform.GetSiblingIndex();
		BackgroundCarsContainer.transform.SetSiblingIndex(siblingIndex + 1);
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.CARRO) == 0)
		{
			SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.CARRO;
			UITutorial.instance.Open(TutorialData.TutorialFlag.CARRO);
		}
	}
}
