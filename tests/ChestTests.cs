/*
 * Checks the chest screens end to end. Each test reaches them with the command chains below, run
 * either in a separate host process through HostRun.Run or in this process through a GameHost,
 * then reads the printed texts and the save.json the run left in its data folder. Seed prepares
 * such a folder with the game's own SSaveLoad and the chest tutorial flag already set. Tests that
 * switch on a static test flag set it back in a finally block, because HostRun turns parallel runs
 * off and every later test shares this process.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChestTests
{
    /// <summary>
    /// HostRun.Run turns each "; " into a new line, so this is a chain of host commands: press the
    /// Player button, then carry on as FromGarage does.
    /// </summary>
    public const string ToChest = "press UI/Canvas/Buttons/Player; " + FromGarage;
    // With nuts enough for an upgrade the menu opens the garage by itself.
    public const string FromGarage = "call UIGarage.OpenChest; wait 0.2";

    // A save written beforehand, the chest tutorial already seen.
    public static string Seed(Action<SGamePackageSaveNew> edit)
    {
        // Each call gets its own empty folder, so seeded tests never see each other's saves.
        string dir = HostRun.NewData();
        // The static persistentDataPath is pointed at the new folder so that SSaveLoad.save below
        // writes there; it stays set after Seed returns.
        Application.persistentDataPath = dir;
        var save = new SGamePackageSaveNew();
        // The new save is installed as the singleton's save, so the flag, the edit and
        // SSaveLoad.save all act on this same object.
        SGamePackageSaveNew.GetInstance().setSave(save);
        save.tutorialState = TutorialData.TutorialFlag.DESBLOQUEA;
        // The edit runs after the tutorial flag is set, so a test can still change that flag.
        edit(save);
        SSaveLoad.save();
        return dir;
    }

    [Fact]
    public void KeyStartsTheChestAndShowsItsPrice()
    {
        string dir = HostRun.NewData();
        // A fresh folder rather than Seed's, so the run closes the tutorial itself before it uses
        // a key on chest 0 and tries to open it now.
        string output = HostRun.Run(ToChest + "; call UITutorial.Close; call UIChestCtrl.UseKeyWithChest 0; call UIChestCtrl.OpenChestNow; texts", dir);
        Assert.Contains("Canvas/Keys: 4", output);
        // The price is 1190, or 1180 once a minute of the two hours has gone by, so both are
        // accepted.
        Assert.Matches("Chest1/Open/Nuts/Price: 11[89]0", output);
        Assert.Contains("Chest1/Time/Timer: 1h 59m", output);
        Assert.Equal(4, HostRun.Save(dir).keys);
        Assert.Equal(0, HostRun.Save(dir).openingChestIndex);
        // The stored openingChestStartDateTime has to lie 118 to 120 minutes after now, so it
        // holds when the two-hour wait ends, not when it began.
        var end = DateTime.Parse(HostRun.Save(dir).openingChestStartDateTime);
        Assert.InRange((end - DateTime.Now).TotalMinutes, 118, 120);
        // Without the nuts, opening now does nothing.
        Assert.Contains("Canvas/Nuts: 0", output);
    }

    [Fact]
    public void WithoutKeysNoChestStarts()
    {
        // With keys at 0 the chest prints its NoKeys text, no price appears, and openingChestIndex
        // keeps -1 because no chest is opening.
        string dir = Seed(s => s.keys = 0);
        string output = HostRun.Run(ToChest + "; call UIChestCtrl.UseKeyWithChest 0; texts", dir);
        Assert.Contains("Chest1/NoKeys: No keys", output);
        Assert.DoesNotContain("Price", output);
        Assert.Equal(-1, HostRun.Save(dir).openingChestIndex);
    }

    [Fact]
    public void OpenNowDealsCardsThatCreditPiecesCappedAndNuts()
    {
        // Every car one piece short of its unlock amount: the cards (the last of 2 pieces is never
        // the nut card) would pass it without the cap.
        int[] caps = { 10, 15, 20, 25, 30, 40, 50 };
        // Each car starts at its cap less one, for example 9 of 10 and 49 of 50, with 20000 nuts
        // to pay for opening at once.
        string dir = Seed(s => { s.player_nuts = 20000; s.piecesOfCar = Array.ConvertAll(caps, c => c - 1); });
        // Chest 4 gets the key and is opened now; the five tapCard calls go through all five
        // cards, the last reported as "Card 4 Tapped of 5".
        string output = HostRun.Run(FromGarage + "; call UIChestCtrl.UseKeyWithChest 4; call UIChestCtrl.OpenChestNow; " +
            "call UIChestCtrl.toggleChest 4; wait 3.2; texts; call CardManager.tapCard; call CardManager.tapCard; " +
            "call CardManager.tapCard; call CardManager.tapCard; call CardManager.tapCard; texts", dir);
        Assert.Contains("Open Chest Now", output);
        Assert.Matches("Canvas/Cards/Pieces: x\\d+", output);
        Assert.Contains("Card 4 Tapped of 5", output);
        Assert.Equal(-1, HostRun.Save(dir).openingChestIndex);
        int[] pieces = HostRun.Save(dir).piecesOfCar;
        // A count may only rise by the one piece left below its cap: for the first car, 9 or 10.
        for (int i = 0; i < caps.Length; i++) Assert.InRange(pieces[i], caps[i] - 1, caps[i]);
        // 14390 (or 14380 a minute on) paid, one nut card of 3 to 5 pieces at 50 each.
        Assert.InRange(HostRun.Save(dir).player_nuts, 20000 - 14390 + 150, 20000 - 14380 + 250);
    }

    [Fact]
    public void UnpaidVideoLeavesTheTimeAndAsksForAnother()
    {
        Seed(s => { });
        // loadForTest is static and this host runs in the test's own process, so the finally block
        // puts it back for the tests that follow.
        SAdsManager.loadForTest = true;
        try
        {
            var host = new GameHost();
            host.Start();
            // Commands go to host.Run one at a time, split on "; " as HostRun.Run splits them, so
            // the scene can be inspected with GameObject.Find between them.
            foreach (string c in (ToChest + "; call UIChestCtrl.toggleChest 1").Split("; ")) host.Run(c);
            // Opening the chest's panel scrolls it to the centre.
            Assert.Equal(400f, ((RectTransform)GameObject.Find("Canvas/Scroll/Viewport/Content").transform).anchoredPosition.x);
            host.Run("call UIChestCtrl.UseKeyWithChest 1");
            // Read right after the key is used and before any video, to compare against
            // afterwards.
            string end = SGamePackageSaveNew.GetInstance().openingChestStartDateTime;
            var video = GameObject.Find("Canvas/Scroll/Viewport/Content/Chest2/Open/Video").GetComponent<Button>();
            Assert.True(video.interactable);
            host.Run("call UIChestCtrl.Accelerate30Minutes");
            host.Run("wait 0.1");
            // An unpaid video leaves the stored time unchanged and the Video button still
            // interactable.
            Assert.Equal(end, SGamePackageSaveNew.GetInstance().openingChestStartDateTime);
            Assert.True(video.interactable);
        }
        finally
        {
            SAdsManager.loadForTest = false;
        }
    }
}
