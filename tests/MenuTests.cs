// The menu jobs, each run from the host's start through the menu scene as the host builds it.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
    // A save whose quests all started the given hours ago.
    static string QuestsAged(int hours, int nuts = 0) => HostRun.WithSave(s =>
    {
        // Every quest's startTime is written in the sortable "s" format, the given number of hours
        // before now.
        for (int i = 0; i < s.questProgress.Length; i++) s.questProgress[i].startTime = DateTime.Now.AddHours(-hours).ToString("s");
        s.player_nuts = nuts;
    });

    [Fact]
    public void MenuShowsThreeQuestsOfANewSave()
    {
        // No data folder is given, so HostRun.Run makes an empty one and the host starts from a
        // new save.
        string texts = HostRun.Run("texts");
        Assert.Contains("UI/Canvas/Quests/Quest0/Description: Run 500 meters", texts);
        Assert.Contains("UI/Canvas/Quests/Quest1/Description: Collect 50 nuts in a run", texts);
        Assert.Contains("UI/Canvas/Quests/Quest2/Description: Strike 3 poses", texts);
        Assert.Contains("UI/Canvas/Quests/Quest2/Nuts: 100", texts);
        Assert.DoesNotContain("Upgrade available!", texts);
        Assert.DoesNotContain("Chest ready!", texts);
    }

    [Fact]
    public void StartShowsUpgradeAndChestNotifications()
    {
        // Turbo at its top level; start turbo, at 250, is affordable.
        string data = HostRun.WithSave(s => { s.player_nuts = 300; s.turboLevel = 4; s.openingChestIndex = 0; s.openingChestStartDateTime = DateTime.Now.AddHours(-73).ToString("s"); });
        string texts = HostRun.Run("texts", data);
        Assert.Contains("UI/Canvas/NotificationPanel/Text: Upgrade available!", texts);
        Assert.Contains("UI/Canvas/ChestNotification/Text: Chest ready!", texts);
    }

    [Fact]
    public void SlidersSetSoundVolumesAndSave()
    {
        string data = HostRun.NewData();
        // The bad argument for Slider.set_value only prints an error line; the volumes from the
        // two slides still reach the save.
        string output = HostRun.Run("slide UI/Canvas/Options/SfxVolumen 0.25; slide UI/Canvas/Options/MusicVolumen 0.3; call Slider.set_value x; " +
                                    "call SSoundManager.getVolumeFX; press UI/Canvas/Buttons/Credits", data);
        Assert.Contains("SSoundManager.getVolumeFX = 0.25", output);
        Assert.Contains("call: bad argument for Slider.set_value", output);
        Assert.Equal((0.25f, 0.3f), (HostRun.Save(data).sfxVolumen, HostRun.Save(data).musicVolumen));
    }

    [Fact]
    public void LanguageToggleSwitchesTextsAndIsSaved()
    {
        string data = HostRun.NewData();
        string texts = HostRun.Run("press UI/Canvas/Options/Language/es; texts", data);
        Assert.Contains("Quest0/Description: Recorre 500 metros", texts);
        Assert.Contains("Quests/Title: Misiones", texts);
        Assert.Contains("Language/Title: Idioma", texts);
        Assert.Equal(1, HostRun.Save(data).languageSystem);
        // The second run loads the saved language first, so its first texts are still Spanish and
        // only the second are English; languageSystem goes from 1 for es to 2 for en.
        texts = HostRun.Run("texts; press UI/Canvas/Options/Language/en; texts", data);
        Assert.Contains("Quests/Title: Misiones", texts);
        Assert.Contains("Quests/Title: Quests", texts);
        Assert.Equal(2, HostRun.Save(data).languageSystem);
    }

    [Fact]
    public void RemovingAnOldQuestReplacesItAndTakesThePrice()
    {
        // Quests 73 hours old with 200 nuts: removing quest 0 costs 50, which leaves the 150
        // checked below.
        string data = QuestsAged(73, 200);
        string output = HostRun.Run("press UI/Canvas/Quests/Quest0/Trash; texts; press UI/Canvas/MessageBox/Buttons/Ok; wait 1; texts", data);
        Assert.Contains("Message: Do you want to remove this quest for 50 eggs?", output);
        Assert.Contains("Quest0/Description: Collect 50 nuts in a run", output);
        Assert.Contains("Quest2/Description: Do 2 flips", output);
        // Indices 1, 2, 3: the old quests 1 and 2 move up a place and a new quest 3 fills the last
        // one.
        Assert.Equal(new[] { 1, 2, 3 }, HostRun.Save(data).questProgress.Select(q => q.index));
        Assert.Equal(150, HostRun.Save(data).player_nuts);
    }

    [Fact]
    public void CancelOnTheMessageBoxKeepsTheQuest()
    {
        string data = QuestsAged(73, 200);
        // Cancel closes the box and removes nothing.
        string texts = HostRun.Run("press UI/Canvas/Quests/Quest0/Trash; press UI/Canvas/MessageBox/Buttons/Cancel; wait 1; texts", data);
        Assert.DoesNotContain("MessageBox", texts);
        Assert.Contains("Quest0/Description: Run 500 meters", texts);
    }

    [Fact]
    public void QuestYoungerThan72HoursHasNoTrash()
    {
        // 71 hours is under the 72 needed, so pressing the trash opens no removal box.
        string data = QuestsAged(71);
        Assert.DoesNotContain("Remove Quest?", HostRun.Run("press UI/Canvas/Quests/Quest1/Trash; texts", data));
    }

    [Fact]
    public void LinksAskThePlatformForTheirUrls()
    {
        string output = HostRun.Run("press UI/Canvas/Links/Terms; press UI/Canvas/Links/Privacy; press UI/Canvas/Links/Facebook; press UI/Canvas/Links/Twitter; press UI/Canvas/Links/Web; press UI/Canvas/Links/MoreApps");
        Assert.Contains("OpenURL: http://www.kidsbrand.example/en/term-use", output);
        Assert.Contains("OpenURL: http://www.kidsbrand.example/en/privacy-policy", output);
        Assert.Contains("OpenURL: https://www.facebook.com/", output);
        Assert.Contains("OpenURL: https://twitter.com/", output);
        Assert.Contains("OpenURL: http://www.kidsbrand.example/apps", output);
        // More apps has a store only on iPhone and Android, not on this desktop platform.
        Assert.Equal(5, Regex.Matches(output, "OpenURL").Count);
    }

    [Fact]
    public void CreditsGoBackToTheMenuByButtonAndByEscape()
    {
        string output = HostRun.Run("press UI/Canvas/Buttons/Credits; scene; wait 0.1; texts; press UI/Canvas/Back; scene; press UI/Canvas/Buttons/Credits; key Escape; scene");
        Assert.Contains("UI/Canvas/Title: Credits", output);
        // The scene names in output order: Credits, then the menu after Back, and the menu again
        // after Escape.
        Assert.Equal("scene: SN_CREDITS scene: SN_INTRO scene: SN_INTRO", string.Join(" ", Regex.Matches(output, "scene: \\w+")));
    }

    // Stands for a screen that opens the popup and takes its answer.
    class AnswerReceiver : MonoBehaviour
    {
        /// <summary>
        /// Filled by Answer, the method whose name showPopup is given along with this object.
        /// </summary>
        public readonly System.Collections.Generic.List<AnswerPopup> answers = new System.Collections.Generic.List<AnswerPopup>();
        void Answer(AnswerPopup answer) => answers.Add(answer);
    }

    [Fact]
    public void PopupSendsTheAnswerToItsParentOnceShown()
    {
        // This test runs the host in its own process through ScoreTests, so the data path is set
        // here directly.
        Application.persistentDataPath = HostRun.NewData();
        ScoreTests.Load("SN_INTRO");
        var host = ScoreTests.Host;
        var parent = new GameObject("Parent").AddComponent<AnswerReceiver>();
        var popup = UnityEngine.Object.FindObjectOfType<SPopups>();
        popup.showPopup(parent.gameObject, "Answer");
        // The test expects this exitPopup(1), made right after showPopup, to send nothing;
        // exitPopup(0) after the wait sends AP_NO, and the last exitPopup(1) sends AP_YES.
        popup.exitPopup(1);
        host.Wait(1);
        popup.exitPopup(0);
        popup.showPopup(parent.gameObject, "Answer");
        host.Wait(1);
        popup.exitPopup(1);
        Assert.Equal(new[] { AnswerPopup.AP_NO, AnswerPopup.AP_YES }, parent.answers);
    }
}
