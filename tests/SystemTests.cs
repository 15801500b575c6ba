// Save and load, achievements, the profiler, translation updates, the test scene's components and
// the public calls the jobs rest on. In-process tests reset the shared state they touch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Endless2DTerrain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static AchievementManager.AchievementList;
using static DataGame.powerUpType;

/// <summary>
/// These tests share singletons (save, achievements, managers, the test scene). Each one that
/// changes them calls NewSave or restores them before it ends.
/// </summary>
public class SystemTests
{
    /// <summary>
    /// Points the data path at an empty directory and replaces the singleton save with a default
    /// one, so later reads and writes go there. It returns the singleton.
    /// </summary>
    static SGamePackageSaveNew NewSave()
    {
        Application.persistentDataPath = HostRun.NewData();
        SGamePackageSaveNew.GetInstance().setSave(new SGamePackageSaveNew());
        return SGamePackageSaveNew.GetInstance();
    }

    /// <summary>
    /// Returns the "value/target" text of the counters of the achievement named "Quest" plus the
    /// quest index.
    /// </summary>
    static string Progress(int quest) => Achieve.GetInstance().GetAchievementCountersProgress("Quest" + quest);

    [Fact]
    public void TheSaveComesBackWhenTheGameStartsAgain()
    {
        // What a played game left: multi-round quests part done, an upgrade, a car, tutorials, an achievement.
        string dir = HostRun.WithSave(s =>
        {
            s.player_nuts = 1234; s.keys = 7; s.turboLevel = 2; s.currentCar = 2; s.addNewCarBought(2);
            s.tutorialState = TutorialData.TutorialFlag.SALTO | TutorialData.TutorialFlag.LLAVE;
            s.setAchievement(DISTANCE_500);
            // The quest counters get 1, 101 and 201 (100 * i + 1).
            int[] quests = { 6, 9, 14 };
            string[] counters = { "coins", "getElly", "coins" };
            for (int i = 0; i < 3; i++)
            {
                s.questProgress[i].index = quests[i];
                s.questProgress[i].savedValues = new Dictionary<string, float> { [counters[i]] = 100 * i + 1 };
            }
            SGamePackageSaveNew.GetInstance().setSave(s);
        });
        string file = Path.Combine(dir, "save.json"), before = File.ReadAllText(file);
        // The save file stores the second quest's counter as parallel key and value arrays:
        // "getElly" and 101.
        Assert.Contains("\"questProgressKeys\":[\"getElly\"],\"questProgressValues\":[101]", before);

        // Started again: shown, and saved again by the language switch with all the rest unchanged.
        string output = HostRun.Run("texts; call UIVariables.toggleLanguage", dir);
        // Toggling the language rewrites the file. Only languageSystem may change, from −1 to 1,
        // so everything else survived the reload.
        Assert.Equal(before.Replace("\"languageSystem\":-1", "\"languageSystem\":1"), File.ReadAllText(file));
    }

    [Fact]
    public void AchievementBannerShowsOnTheCompletingCallAndTheCountIsKept()
    {
        ScoreTests.Load("Test");
        NewSave();
        var manager = AchievementManager.GetInstance();
        var banner = manager.transform;
        float hidden = banner.position.y;
        ScoreTests.Host.Wait(6f);
        // Nine sends stay short of the achievement's ten.
        for (int i = 0; i < 9; i++) manager.sendAchievement(TURN_360_X10);
        ScoreTests.Host.Wait(1f);
        // After nine sends, the count of 9 is saved, the banner has no title and it is still at
        // its hidden height.
        Assert.Equal((9, "", hidden), (SGamePackageSaveNew.GetInstance().getAchievementValue(TURN_360_X10), manager.title.text, banner.position.y));

        // These two sends bring the count to 10 and no higher.
        manager.sendAchievement(TURN_360_X10);
        manager.sendAchievement(TURN_360_X10);
        ScoreTests.Host.Wait(1f);
        // The tenth send shows the banner at y = 0 with its title and its value of 200.
        Assert.Equal((10, "10 x 360", "200", 0f), (SGamePackageSaveNew.GetInstance().getAchievementValue(TURN_360_X10), manager.title.text, manager.valueAchieve.text, banner.position.y));
        // A second achievement while the banner is shown: it still hides after.
        manager.sendAchievement(DISTANCE_500);
        // 4 s is enough for the banner to hide even after the second achievement arrives.
        ScoreTests.Host.Wait(4f);
        Assert.Equal(hidden, banner.position.y);
        Assert.Empty(Loop.Errors);
    }

    [Fact]
    public void ProfilerShowsTheFpsLogsSlowFramesAndKeepsThePreviousLog()
    {
        Time.timeScale = 1;
        // The profiler singleton is destroyed, and one frame completes the destroy, so GetInstance
        // builds a new one that uses the new directory.
        UnityEngine.Object.Destroy(SProfilerManager.GetInstance().gameObject);
        Loop.Frame(0.1f);
        string dir = Application.persistentDataPath = HostRun.NewData();
        // An earlier run's log is in place, to be kept as logProfilerOLD.txt.
        File.WriteAllText(dir + "/logProfiler.txt", "previous run");
        var profiler = SProfilerManager.GetInstance();
        profiler.setEnable(true);
        profiler.setScreenAndMethod(SceneNames.SN_PLAYSCREEN, "jump");
        profiler.initTime(SceneNames.SN_PLAYSCREEN, "run");
        // Thirty frames of 0.1 s each give 10 fps and 3 s of measured time.
        for (int i = 0; i < 30; i++) Loop.Frame(0.1f);

        Assert.InRange(profiler.getCurrentFPS(), 10f, 11f);
        // The profiler draws its FPS with two decimals, and that is the last GUI text drawn.
        Assert.Equal("FPS " + profiler.getCurrentFPS().ToString("F2"), GUI.drawn.Last());
        Assert.Equal(3f, profiler.getCurrentTime(), 3);
        UnityEngine.Object.Destroy(profiler.gameObject);
        Loop.Frame(0.1f);
        Assert.Equal("previous run", File.ReadAllText(dir + "/logProfilerOLD.txt"));
        // Destroying the profiler writes its log. The log has 20 to 30 lines tagged with the
        // screen and method set, one per slow frame.
        Assert.InRange(File.ReadAllLines(dir + "/logProfiler.txt").Count(l => l.EndsWith(" Screen: SN_PLAYSCREEN Method: jump")), 20, 30);
    }

    /// <summary>
    /// Reads a JSON copy from the Resources folder beside the test binaries. The copy is separate
    /// from the Resources.Load asset, so editing it leaves the shared asset unchanged (as checked
    /// below).
    /// </summary>
    static T Fresh<T>(string path) => (T)JsonUtility.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")), typeof(T));

    [Fact]
    public void TrUpdateTurnsPlainTextsIntoIdsAndAddsTheMissingEntries()
    {
        var languages = Resources.Load<TranslationData>("languages");
        // The translation lists of every language, the original text included, are copied here so
        // the finally block can put them back.
        var kept = languages.Languages.Prepend(languages.OriginalText).Select(l => l.translations.ToList()).ToList();
        try
        {
            var quest = Fresh<QuestData>("ui/quest");
            // One quest has a plain text and one already has an id. The new quest becomes index
            // 15.
            quest.quests = quest.quests.Append(new QuestData.QuestInfo { description = "Drive home" }).Append(new QuestData.QuestInfo { description = "QuestData99" }).ToArray();
            var chest = Fresh<ChestData>("chest");
            chest.items = chest.items.Append(new ChestData.ChestItem { title = "Wheel" }).ToArray();
            chest.chest = chest.chest.Append(new ChestData.Chest { title = "Big chest" }).ToArray();
            var tutorial = Fresh<TutorialData>("tutorial");
            tutorial.tutorial = tutorial.tutorial.Append(new TutorialData.TutorialStep { UpperText = "Jump", BottomText = "Tap" }).ToArray();
            var combos = Fresh<CombosData>("combos");
            combos.withoutPose.Add(new CombosData.Combo { name = "Wheelie" });
            // TrUpdate replaces each plain text with an id and adds entries for texts that are
            // missing.
            foreach (TrScriptableObject data in new TrScriptableObject[] { quest, chest, tutorial, combos }) data.TrUpdate();

            var ids = new[] { quest.quests[15].description, chest.items[7].title, chest.chest[5].title, tutorial.tutorial[14].UpperText, tutorial.tutorial[14].BottomText, combos.withoutPose.Last().name };
            // The id formats differ by source: quest index, chest item index, chest index after an
            // underscore, T or B for a tutorial step's upper or bottom text, and a list number
            // with index for combos.
            Assert.Equal(new[] { "QuestData15", "ChestData7", "ChestData_5", "TutorialDataT14", "TutorialDataB14", "CombosData_8_" + (combos.withoutPose.Count - 1) }, ids);
            // The original text list maps each new id back to its plain text.
            Assert.Equal(new[] { "Drive home", "Wheel", "Big chest", "Jump", "Tap", "Wheelie" }, ids.Select(Translation.GetInstance().getString));
            foreach (var id in ids.Append("QuestData99"))
                Assert.All(languages.Languages, l => Assert.Contains(l.translations, e => e.stringId == id && e.translation == ""));
            // The asset loaded from Resources still has its 15 quests.
            Assert.Equal(15, Resources.Load<QuestData>("ui/quest").quests.Length);

            // An edited step keeps its id, which now gives the new text once in every list.
            tutorial.tutorial[14].UpperText = "Jump high";
            tutorial.TrUpdate();
            Assert.Equal("Jump high", Translation.GetInstance().getString("TutorialDataT14"));
            Assert.All(languages.Languages.Prepend(languages.OriginalText), l => Assert.Single(l.translations, e => e.stringId == "TutorialDataT14"));
        }
        finally
        {
            // The saved lists are put back into every language, even when an assertion above
            // failed.
            foreach (var (l, list) in languages.Languages.Prepend(languages.OriginalText).Zip(kept)) { l.translations.Clear(); l.translations.AddRange(list); }
        }
    }

    [Fact]
    public void TestSceneStartsFromTheHostAndTheVideoRewardCountsDownToBack()
    {
        // There is no save directory. The flag opens the test scene, and texts are dumped at 5.5
        // and 12.5 s.
        string output = HostRun.Run("wait 5.5; texts; wait 7; texts", null, "--test-scene");
        Assert.Contains("Canvas/VideoReward/Timer: 7", output);
        Assert.Contains("Canvas/VideoReward/Timer: 0", output);
        // SALIR appears in the texts once the countdown reaches 0.
        Assert.Contains("SALIR", output);
    }

    [Fact]
    public void TestSceneComponentsDoWhatTheirCodeSays()
    {
        NewSave();
        // Car 1 is chosen before the test scene opens. The scene shows that car and changes the
        // upgrade levels checked next.
        permanentVariables.GetInstance().chooseCar = 1;
        ScoreTests.Load("Test");
        var save = SGamePackageSaveNew.GetInstance();
        Assert.Equal((2, 1, 0), (save.turboLevel, save.magnetLevel, save.bulletTimeLevel));
        // Skip(1) drops the Cars object itself from its own GetComponentsInChildren result.
        Assert.Equal(new[] { "KartWood" }, GameObject.Find("Cars").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal(2, UnityEngine.Object.FindObjectOfType<pruebaSonido>().levelDifficulty());
        // Pressing Choose changes the chosen car to 3.
        GameObject.Find("Canvas/ChooseCar/Choose").GetComponent<Button>().Press();
        Assert.Equal(3, permanentVariables.GetInstance().chooseCar);
        GameObject.Find("Canvas/Combos/Prueba").GetComponent<Button>().Press();

        var camera = GameObject.Find("Main Camera").transform.position;
        var flare = GameObject.Find("Flare").transform;
        // The flare faces the camera to within 1°.
        Assert.True(Vector3.Angle(flare.forward, camera - flare.position) < 1f);

        var punch = new GameObject("Punch").AddComponent<SItweenEase>();
        punch.m_EaseType = SItweenEase.EaseType.ET_PUNCH;
        punch.m_TimeToFinish = 1f;
        // loadForTest is on only for this load and is turned off straight after, so it affects no
        // other call.
        SAdsManager.loadForTest = true;
        SAdsManager.GetInstance().LoadVideoReward();
        SAdsManager.loadForTest = false;
        ScoreTests.Host.Wait(5.5f);
        Assert.False(SAdsManager.GetInstance().IsVideoRewardLoaded());
        // 5.5 s later the difficulty has changed from 2 to 1.
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<pruebaSonido>().levelDifficulty());
        // The punch swings its sphere out and back to where it started.
        Assert.Equal(new[] { 25f, 25f, 25f, -25f }, Loop.AllObjects().Where(g => g.name == "Sphere").Select(g => MathF.Round(g.transform.position.x)));

        // Paused, the particles still advance by real time; enabled again, they start over.
        var particles = GameObject.Find("Particles");
        // Turning the particles off and on restarts them from time 0.
        particles.SetActive(false);
        particles.SetActive(true);
        Time.timeScale = 0;
        ScoreTests.Host.Wait(1f);
        Time.timeScale = 1;
        // With timeScale at 0 for the 1 s wait, the particles still reach 1 s, so they run on real
        // time.
        Assert.Equal(1f, particles.GetComponent<ParticleSystem>().time, 3);

        // The combo test's landing, 6 s after its start: the combo's name and nuts, counted in the HUD.
        ScoreTests.Host.Wait(0.6f);
        // The combo's score of 15 is also the HUD's nut count.
        Assert.Equal(new[] { "Disco", "15", "15" }, new[] { "Combos/ComboText0/Tag", "Combos/ComboText0/Score", "HUD/HUDPoints/Nuts" }.Select(p => GameObject.Find("Canvas/" + p).GetComponent<Text>().text));
        // The quest the combos completed pops up in the HUD's in-game quest popup.
        ScoreTests.Host.Wait(14f);
        // The quest popup now shows the next quest.
        Assert.Equal("Collect 50 nuts in a run", GameObject.Find("Canvas/InGameQuest/Description").GetComponent<Text>().text);
        Assert.Empty(Loop.Errors);
    }

    // A combo is named only when every one of its moves was made: a jump twice is not a jump and a half turn.
    [Fact]
    public void ComboLookupNeedsEachMoveOfTheCombo()
    {
        var combos = Fresh<CombosData>("combos");
        var none = new List<DataGame.powerUpType>();
        // Two jumps match no combo and give an empty name.
        Assert.Equal("", combos.getNameComboFinal(new List<ComboEnum> { ComboEnum.CE_JUMP, ComboEnum.CE_JUMP }, 8, 1, none));
        // A half turn and a jump name the combo even in this order, so the lookup needs each move,
        // not a sequence.
        Assert.Equal("CombosData_8_2", combos.getNameComboFinal(new List<ComboEnum> { ComboEnum.CE_TURN_180, ComboEnum.CE_JUMP }, 8, 1, none));
    }

    [Fact]
    public void AchievementProgressesOnlyWhileItsStatesAreActiveAndFreezesOnceUnlocked()
    {
        var achieve = Achieve.GetInstance();
        achieve.defineState("testing");
        achieve.defineAchievement("Test", "", new[] { "testing" });
        // The coins counter activates at 10 or more.
        achieve.defineCounter("Test", "coins", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, 10);
        achieve.incrementCounter("coins", 5);
        // The state is not yet active, so the first 5 coins are not counted.
        Assert.Equal("0/10", achieve.GetAchievementCountersProgress("Test"));
        achieve.activeState("testing");
        achieve.incrementCounter("coins", 6);
        // With the state active, 6 coins is still short of 10.
        Assert.False(achieve.checkAchievement("Test"));
        achieve.incrementCounter("coins", 6);
        achieve.incrementCounter("coins", 6);
        // 12 coins reach the target after the state was activated. The 6 coins sent after
        // unlocking did not count.
        Assert.Equal(("12/10", true), (achieve.GetAchievementCountersProgress("Test"), achieve.checkAchievement("Test")));
        achieve.ResetAchievementCounters("Test");
        Assert.False(achieve.checkAchievement("Test"));
        // States and the save are reset, because the achievement singleton outlives this test.
        achieve.resetAllStates();
        NewSave();
    }

    [Fact]
    public void CounterActivationsCompareTheValueWithTheTarget()
    {
        // For each activation, the value 5 is compared with a target of 5 and a target of 4,
        // giving "isActive/isActive".
        var at5and4 = Enum.GetValues<Counter.Activation>().Select(a => new Counter("c", 5, a, 5).isActive() + "/" + new Counter("c", 5, a, 4).isActive());
        Assert.Equal(new[] { "True/False", "False/True", "True/True", "True/False", "False/True", "False/False" }, at5and4);
    }

    /// <summary>
    /// Builds a power-up whose duration per level comes from removeTimer and whose slow-motion
    /// factor per level comes from bulletTime. It raises minSpeed by the speed given.
    /// </summary>
    static DataGame.PowerUpBase PowerUp(DataGame.powerUpType type, float timer, float speed) => new DataGame.PowerUpBase
    {
        type = type, timer = timer, removeTimer = new[] { 2f, 3f, 4f }, bulletTime = new[] { 0.8f, 0.6f, 0.4f },
        modifications = new DataGame.BaseData { minSpeed = speed },
    };

    [Fact]
    public void PowerUpsLastByTheirLevelReplaceTheirOwnTypeAndAddUpAcrossTypes()
    {
        Time.timeScale = 1;
        var save = NewSave();
        save.turboLevel = 1;
        save.bulletTimeLevel = 2;
        var data = new GameObject("DataGame").AddComponent<DataGame>();
        // baseData is set with Kit.Set, and minSpeed starts at 45.
        Kit.Set(data, "baseData", new DataGame.BaseData { minSpeed = 45 });
        data.PowerUpsTypes = new List<DataGame.PowerUpBase> { PowerUp(PT_TURBO_INVENCIBILITY, 0, 10), PowerUp(PT_MAGNETISM, 0, 1), PowerUp(PT_BULLET_TIME, 0, 5), PowerUp(PT_FIRST_CHARACTER, -1, 2) };
        // Turbo level 1 lasts removeTimer[1] = 3 plus the 0.5 passed in, giving 3.5. A second
        // turbo gives 3.5 again.
        Assert.Equal(3.5f, data.AddPowerUpOfType(PT_TURBO_INVENCIBILITY, 0.5f));
        Assert.Equal(3.5f, data.AddPowerUpOfType(PT_TURBO_INVENCIBILITY, 0.5f));
        // The magnet returns 0 and bullet time at level 2 returns removeTimer[2] = 4. The timer of
        // −1 is returned as it stands.
        Assert.Equal((0f, 4f, -1f), (data.AddPowerUpOfType(PT_MAGNETISM), data.AddPowerUpOfType(PT_BULLET_TIME), data.AddPowerUpOfType(PT_FIRST_CHARACTER)));
        save.bulletTimeLevel = 4;
        // 62 = 45 + 10 + 5 + 2, counting the turbo once, without the magnet's 1. The factor is 0.4
        // after the level is raised to 4.
        Assert.Equal((62f, 0.4f), (data.minSpeed, data.bulletTime()));

        for (int i = 0; i < 36; i++) Loop.Frame(0.1f);
        // After 3.6 s the 3.5 s turbo has ended and its 10 is gone: 62 − 10 = 52.
        Assert.Equal((52f, false), (data.minSpeed, data.isPowerUpActive(PT_TURBO_INVENCIBILITY)));
        for (int i = 0; i < 5; i++) Loop.Frame(0.1f);
        // After 4.1 s bullet time has ended: 52 − 5 = 47, and the factor is back to 1. The first
        // character's 2 remains.
        Assert.Equal((47f, 1f), (data.minSpeed, data.bulletTime()));
        UnityEngine.Object.Destroy(data.gameObject);
    }

    /// <summary>
    /// OldQuest and OldSave are types other than the save class, passed to setSave to show it reads
    /// fields by name, private ones included.
    /// </summary>
    class OldQuest { public int index; public string startTime = DateTime.Now.ToString(); public bool isRandom = true; public Dictionary<string, float> savedValues; }
    class OldSave
    {
#pragma warning disable CS0414 // read by setSave through reflection
        private int player_nuts = 300;
#pragma warning restore CS0414
        public bool runningPato = true;
        public int keys = 9;
        public Dictionary<AchievementManager.AchievementList, int> achievementAcquired = new() { [TAKE_PHOTO] = 2 };
        public List<OldQuest> questProgress = new()
        {
            new OldQuest { index = 0, savedValues = new() { ["distance"] = 100 } },
            new OldQuest { index = 6, savedValues = new() { ["coins"] = 250 } },
            new OldQuest { index = 9, savedValues = new() { ["getElly"] = 1 } },
        };
    }

    [Fact]
    public void QuestsAreTakenInLevelOrderReplacedResetAndReadFromAnotherSave()
    {
        var save = NewSave();
        // GetNextQuest(3, 1) gives 3 and GetNextQuest(15, 5) gives 0.
        Assert.Equal((3, 0), (save.GetNextQuest(3, 1), save.GetNextQuest(15, 5)));
        // Removing quest 1 shifts the list and appends quest 3, whose counters start at 0 of 2.
        save.RemoveQuest(1);
        Assert.Equal(new[] { 0, 2, 3 }, save.questProgress.Select(q => q.index));
        Assert.Equal("0/2", Progress(3));

        save.setSave(new OldSave());
        // The private player_nuts of 300 is read, and keys comes back as 5.
        Assert.Equal((300, true, 5, 2), (save.player_nuts, save.runningPato, save.keys, save.getAchievementValue(TAKE_PHOTO)));
        Assert.Equal(new[] { "0/500", "250/500", "1/2" }, new[] { 0, 6, 9 }.Select(Progress));
        Achieve.GetInstance().incrementCounter("distance", 100);
        Achieve.GetInstance().incrementCounter("coins", 100);
        save.ResetQuest();
        // ResetQuest puts quest 0's distance back to 0. Quest 6's coins keep 250 + 100 = 350.
        Assert.Equal(new[] { "0/500", "350/500" }, new[] { 0, 6 }.Select(Progress));

        // A save read from its file holds counters and achievements in the mirror lists alone.
        save.pre_save();
        string json = JsonUtility.ToJson(save);
        // The object cast makes setSave take the same reflection path as for OldSave.
        NewSave().setSave((object)JsonUtility.FromJson<SGamePackageSaveNew>(json));
        Assert.Equal(("350/500", 2), (Progress(6), SGamePackageSaveNew.GetInstance().getAchievementValue(TAKE_PHOTO)));
        // A fresh save is left for the tests that follow.
        NewSave();
    }

    class Receiver : MonoBehaviour
    {
        public List<string> calls = new List<string>();
        /// <summary>
        /// Records the second parameter, the name each queued call carries.
        /// </summary>
        void Fire(object[] parameters) => calls.Add((string)parameters[1]);
    }

    [Fact]
    public void InvokeManagerCallsWhenTheDelayRunsOutWhileNotPausedEvenIfQueuedWhilePausedAndCancelsByPowerUp()
    {
        Time.timeScale = 1;
        var manager = SInvokeManager.GetInstance();
        // Calls left queued by earlier tests are cleared first.
        manager.cancelInvoke();
        var receiver = new GameObject("Receiver").AddComponent<Receiver>();
        foreach (var (type, name) in new[] { (PT_MAGNETISM, "magnet"), (PT_TURBO_START, "turbo") })
            manager.invokeMethod(receiver.gameObject, "Fire", 0.5f, new object[] { type, name });
        // Only the turbo call is cancelled. The magnet call remains.
        manager.cancelInvoke("Fire", PT_TURBO_START);
        manager.pauseInvoke();
        // Queued while paused, it waits like the others.
        manager.invokeMethod(receiver.gameObject, "Fire", 0.5f, new object[] { PT_BULLET_TIME, "bullet" });
        // One second of frames while paused advances neither the older calls nor the one queued
        // during the pause.
        for (int i = 0; i < 10; i++) Loop.Frame(0.1f);
        manager.resumeInvoke();
        // 0.3 s after resuming, every 0.5 s delay still has time left.
        Loop.Frame(0.3f);
        Assert.Empty(receiver.calls);
        Loop.Frame(0.3f);
        // At 0.6 s both calls have fired: the call queued while paused first, then the magnet.
        Assert.Equal(new[] { "bullet", "magnet" }, receiver.calls);
        UnityEngine.Object.Destroy(receiver.gameObject);
    }

    [Fact]
    public void TweensOfOneObjectEachSendTheirCompletionToTheParent()
    {
        ScoreTests.Load("Test");
        var receiver = new GameObject("Receiver").AddComponent<Receiver>();
        var moved = new GameObject("Moved");
        // The move lasts 0.2 s and the scale 0.4 s, both reporting to the receiver's Fire.
        STweenManager.GetInstance().iTweenMoveTo(moved, Vector3.one, 0.2f, 0, STweenManager.EaseType.ET_LINEAR, false, receiver.gameObject, "Fire", new object[] { 0, "moved" });
        STweenManager.GetInstance().iTweenScaleTo(moved, Vector3.one * 2, 0.4f, 0, receiver.gameObject, "Fire", new object[] { 0, "scaled" });
        ScoreTests.Host.Wait(1);
        // Each tween reports once, in the order it finishes.
        Assert.Equal(new[] { "moved", "scaled" }, receiver.calls);
        Assert.Empty(Loop.Errors);
    }

    [Fact]
    public void PrefabPoolReusesAnIdleObjectOfTheSameType()
    {
        var pool = new PrefabPool();
        var rock = Loop.MakePrefab(new GameObject("pref_Rock"));
        var first = pool.Add(rock, Vector3.one, 0, "rock", false, false, false);
        var second = pool.Add(rock, Vector3.one, 0, "rock", false, false, false);
        // Remove deactivates the object and keeps it in the pool for reuse.
        pool.Remove(first);
        Assert.False(first.activeSelf);
        // An idle rock does not serve a request of another type.
        var other = pool.Add(rock, Vector3.one, 0, "log", false, false, false);
        var again = pool.Add(rock, new Vector3(5, 0, 0), 30, "rock", true, false, false);
        // The "rock" request reuses the idle first object: it is reactivated, moved to x = 5,
        // keeps the prefab's name, and the pool still holds 3 objects.
        Assert.Equal((true, 5f, "pref_Rock", 3), (again == first && again.activeSelf, again.transform.position.x, again.name, pool.Prefabs.Count));
        // The angle of 30 is applied about z.
        Assert.Equal(30f, again.transform.localEulerAngles.z, 3);
        Assert.True(second != first && other != first);
        // The pooled objects are destroyed, since the pool lives on in no other test.
        foreach (var p in pool.Prefabs) UnityEngine.Object.Destroy(p.Prefab);
    }
}
