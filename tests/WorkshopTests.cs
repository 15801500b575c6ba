/*
 * These xUnit tests drive the game's workshop, garage and TV-remote menus through scripted command
 * strings and check the result in two places. Most tests first seed a save folder with WithSave,
 * then pass a semicolon-separated script to Run and check the text it returns. That text holds the
 * UI texts, analytics events, scene names and press errors. Save(dir) then reads back what the
 * game wrote. One test instead loads the Start scene in a live host and reads GameObjects
 * directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HostRun;

public class WorkshopTests
{
    /// <summary>
    /// Each workshop script opens the workshop first; the short wait lets the scene appear before
    /// any cell is pressed.
    /// </summary>
    const string ToWorkshop = "call UIAnimatorCtr.loadWorkshopScene; wait 0.2";
    /// <summary>
    /// Ends in a slash so a cell name such as Turbo can be appended to make a full press command.
    /// </summary>
    const string Cell = "press UI/Canvas/Workshop/WorkshopContainer/Grid/";
    const string Buy = "press UI/Canvas/Workshop/WorkshopContainer/Panel/BuyButton";

    [Fact]
    public void BuyingAnUpgradeSpendsNutsRaisesTheLevelAndSaves()
    {
        string dir = WithSave(s => s.player_nuts = 1000);
        // The panel texts are captured before and after the buy, so the old price of 300 and the
        // new nut count both appear in the output.
        string output = Run(ToWorkshop + "; " + Cell + "Turbo; texts; " + Buy + "; texts", dir);
        Assert.Contains("Panel/Title: Turbo", output);
        Assert.Contains("Panel/Description: The turbo lasts longer", output);
        Assert.Contains("Panel/BuyButton/Nuts: 300", output);
        Assert.Contains("analytics: HAS_TURBO_0", output);
        // 1000 nuts minus the 300 price leaves 700, in the header and in the save.
        Assert.Contains("Header/Nuts: 700", output);
        Assert.Equal(700, Save(dir).player_nuts);
        Assert.Equal(0, Save(dir).turboLevel);
    }

    [Fact]
    public void AfterABuyThePanelShowsTheNextPriceAndCannotBuyWhatIsTooDear()
    {
        string dir = WithSave(s => s.player_nuts = 1000);
        // The end of the buy clip redraws the panel: 800 for the next level, more than is left.
        string output = Run(ToWorkshop + "; call UITutorial.Close; " + Cell + "Turbo; " + Buy + "; wait 2; texts; " + Buy, dir);
        Assert.Contains("Panel/BuyButton/Nuts: 800", output);
        // The second press buys nothing: the next level costs 800 but only 700 remain, so no event
        // fires and the save keeps 700 nuts and level 0.
        Assert.DoesNotContain("HAS_TURBO_1", output);
        Assert.Equal(700, Save(dir).player_nuts);
        Assert.Equal(0, Save(dir).turboLevel);
    }

    [Fact]
    public void AtTheCapTheBuyButtonIsHidden()
    {
        // Every upgrade is seeded at its cap, with 9000 nuts so that price is never the reason a
        // buy fails.
        string dir = WithSave(s => { s.player_nuts = 9000; s.turboLevel = 4; s.bulletTimeLevel = 2; s.startTurboLevel = 4; s.magnetLevel = 4; });
        string output = Run(ToWorkshop + "; " + Cell + "Turbo; " + Buy + "; key Escape; " + Cell + "StartTurbo; key Escape; " + Cell + "Magnet; key Escape; " + Cell + "BulletTime; texts", dir);
        // At the cap the Buy button is inactive, so pressing it on Turbo gives this error instead
        // of a purchase.
        Assert.Contains("press: no active button", output);
        Assert.Contains("Panel/Title: Bullet time", output);
        // The owned level's entry: the tables hold no entry past the cap.
        Assert.Contains("Panel/Description: Slow motion lasts longer.", output);
        Assert.DoesNotContain("BuyButton/Nuts", output);
    }

    [Fact]
    public void BuyingEllyAndPatoSetsThemRunning()
    {
        string dir = WithSave(s => s.player_nuts = 4000);
        string output = Run(ToWorkshop + "; " + Cell + "Elly; " + Buy + "; key Escape; " + Cell + "Pato; " + Buy + "; key Escape; " + Cell + "Elly; texts", dir);
        Assert.Contains("analytics: HAS_ELLY", output);
        Assert.Contains("analytics: HAS_PATO", output);
        Assert.Contains("Panel/Title: Elly", output);
        Assert.DoesNotContain("BuyButton/Nuts", output);
        Assert.True(Save(dir).runningElly);
        Assert.True(Save(dir).runningPato);
        // The two buys together cost 3500 of the 4000 nuts seeded.
        Assert.Equal(500, Save(dir).player_nuts);
    }

    [Fact]
    public void GarageUsesACompleteCarAndPlaysIt()
    {
        // Thirty pieces fill car 4's bar, so Use is available and adds that car to the owned list.
        string dir = WithSave(s => s.piecesOfCar[4] = 30);
        string output = Run("press UI/Canvas/Buttons/Player; press UI/Canvas/Garage/Left; wait 1.5; texts; press UI/Canvas/Garage/Use; press UI/Canvas/Garage/Play; scene", dir);
        Assert.Contains("Garage/SkillBox/name/Text: Roberto", output);
        Assert.Contains("Garage/ProgressBar/Value: 30/30", output);
        Assert.Contains("analytics: New_Car_Roberto", output);
        Assert.Contains("scene: SN_LOADING", output);
        Assert.Equal(4, Save(dir).currentCar);
        Assert.Equal(new[] { 4 }, Save(dir).cars);
    }

    [Fact]
    public void GarageShowsPiecesOfAnIncompleteCarWithoutUseAndOpensTheChests()
    {
        string dir = WithSave(s => s.piecesOfCar[5] = 12);
        // Two steps right, each given time to slide, reach car 5, whose 12 pieces fall short of
        // 40.
        string output = Run("press UI/Canvas/Buttons/Player; press UI/Canvas/Garage/Right; wait 1.2; press UI/Canvas/Garage/Right; wait 1.5; texts; press UI/Canvas/Garage/Use; press UI/Canvas/Garage/Chest; scene", dir);
        Assert.Contains("Garage/SkillBox/name/Text: Lea Cart", output);
        Assert.Contains("Garage/ProgressBar/Value: 12/40", output);
        // Use stays inactive for an unfinished car, so only Chest leads on, to the chest scene.
        Assert.Contains("press: no active button or toggle UI/Canvas/Garage/Use", output);
        Assert.Contains("scene: SN_CHEST", output);
    }

    [Fact]
    public void GarageOpenedByTheStartShowsTheCarAndTheBarFillsByThePiecesCollected()
    {
        // With nuts for an upgrade the menu opens the garage at once, before its first frame.
        ChestTests.Seed(s => { s.player_nuts = 1000; s.piecesOfCar[5] = 12; });
        ScoreTests.Load("Start");
        var host = ScoreTests.Host;
        host.Wait(1.1f);
        // Name and SkillBox alpha are compared as one tuple; alpha 1 means the box is fully shown.
        Assert.Equal(("Shopping Cart", 1f), (GameObject.Find("UI/Canvas/Garage/SkillBox/name/Text").GetComponent<Text>().text, GameObject.Find("UI/Canvas/Garage/SkillBox").GetComponent<CanvasGroup>().alpha));
        // The same script syntax is split and fed one command at a time to the live host.
        foreach (string c in "press UI/Canvas/Garage/Right; wait 1.2; press UI/Canvas/Garage/Right; wait 1.5".Split("; ")) host.Run(c);
        // Lea Cart, 12 of 40 pieces: the 200 wide bar slides left by the 70 % still missing.
        Assert.Equal(-140f, GameObject.Find("UI/Canvas/Garage/ProgressBar/Bar").transform.localPosition.x, 3);
    }

    [Fact]
    public void TvMenuAndWorkshopMoveTheFocus()
    {
        string dir = WithSave(s => s.player_nuts = 1000);
        // The --tvos flag turns on the remote-control focus path. Language 1 switches the texts to
        // Spanish, and EventSystem calls log which object holds focus after each step.
        string output = Run("texts; scene; press UI/Canvas/Menu/Player; texts; scene; press UI/Canvas/Menu/QuestsButton; call EventSystem.get_currentSelectedGameObject; call tvOS_UIVariables.onLanguagePress 1; texts; "
            + "call UIAnimatorCtr.loadWorkshopScene; wait 0.2; press UI/Canvas/Workshop/Grid/Magnet; call EventSystem.get_currentSelectedGameObject; texts; "
            + "press UI/Canvas/Workshop/Panel/BuyButton; press UI/Canvas/Workshop/PanelBack; call EventSystem.get_currentSelectedGameObject", dir, "--tvos");
        Assert.Contains("Menu/Quests/Quest0/Description: Run 500 meters", output);
        Assert.Contains("Menu/NotificationPanel/Text: Upgrade available!", output);
        // The start opened the player panel, so its badge shows only once the panel is closed.
        string[] badge = output.Split("scene: SN_INTRO");
        Assert.DoesNotContain("Menu/Player/Notification/Text", badge[0]);
        Assert.Contains("Menu/Player/Notification/Text: !", badge[1]);
        Assert.Contains("Menu/Quests/Quest0/Description: Recorre 500 metros", output);
        Assert.Contains("currentSelectedGameObject = Exit", output);
        Assert.Contains("Workshop/Panel/Title: Imán", output);
        Assert.Contains("currentSelectedGameObject = MarketButton", output);
        Assert.Contains("currentSelectedGameObject = Magnet", output);
        // Buying the first magnet level takes 400 of the 1000 nuts.
        Assert.Equal(600, Save(dir).player_nuts);
        Assert.Equal(0, Save(dir).magnetLevel);
    }

    [Fact]
    public void TvWorkshopAtTheCapShowsTheOwnedLevelsAndPatoItsOwnTitle()
    {
        string dir = WithSave(s => { s.player_nuts = 9000; s.turboLevel = 4; s.bulletTimeLevel = 2; s.startTurboLevel = 4; s.magnetLevel = 4; });
        // For each of five cells, the script opens it, dumps the panel texts and backs out, so
        // each panel is checked on its own.
        string cells = string.Concat(new[] { "Turbo", "BulletTime", "StartTurbo", "Magnet", "Pato" }.Select(c => "; press UI/Canvas/Workshop/Grid/" + c + "; texts; press UI/Canvas/Workshop/PanelBack"));
        string output = Run("call UIAnimatorCtr.loadWorkshopScene; wait 0.2" + cells, dir, "--tvos");
        Assert.Contains("Workshop/Panel/Description: The magnet pulls nuts for longer.", output);
        // Pato's own title, not the magnet's left from the cell before.
        Assert.Contains("Workshop/Panel/Title: Pato", output);
    }

    [Fact]
    public void TvMenuRemovesAnOldQuestAndKeepsTheVolume()
    {
        // The quest is dated four days back so the menu offers to remove it.
        string dir = WithSave(s => { s.player_nuts = 1000; s.questProgress[0].startTime = System.DateTime.Now.AddDays(-4).ToString(); });
        string output = Run("press UI/Canvas/Menu/Quests/Quest0/Trash; press UI/Canvas/MessageBox/Buttons/Ok; wait 1; texts; "
            + "call Slider.set_value 0.3; call UIAnimatorCtr.loadWorkshopScene", dir, "--tvos");
        Assert.Contains("Menu/Quests/Quest0/Description: Collect 50 nuts in a run", output);
        // Trashing the quest costs 50 nuts, and a new quest takes slot 0.
        Assert.Equal(950, Save(dir).player_nuts);
        // The slider value set before leaving for the workshop is what the save holds.
        Assert.Equal(0.3f, Save(dir).sfxVolumen);
    }
}
