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

public class SystemTests
{
    static SGamePackageSaveNew NewSave()
    {
        Application.persistentDataPath = HostRun.NewData();
        SGamePackageSaveNew.GetInstance().setSave(new SGamePackageSaveNew());
        return SGamePackageSaveNew.GetInstance();
    }

    static string Progress(int quest) => Achieve.GetInstance().GetAchievementCountersProgress("Quest" + quest);

    [Fact]
    public void TheSaveComesBackWhenTheGameStartsAgain()
    {
        // What a played game left: multi-round quests part done, an upgrade, a car, tutorials, an achievement.
        string dir = ChestTests.Seed(s =>
        {
            s.player_nuts = 1234; s.keys = 7; s.turboLevel = 2; s.currentCar = 2; s.addNewCarBought(2);
            s.tutorialState = TutorialData.TutorialFlag.SALTO | TutorialData.TutorialFlag.LLAVE;
            s.setAchievement(DISTANCE_500);
            int[] quests = { 6, 9, 14 };
            string[] counters = { "coins", "getElly", "coins" };
            for (int i = 0; i < 3; i++)
            {
                s.questProgress[i].index = quests[i];
                s.questProgress[i].savedValues = new Dictionary<string, float> { [counters[i]] = 100 * i + 1 };
            }
            s.setSave(s);
        });
        string file = Path.Combine(dir, "save.json"), before = File.ReadAllText(file);
        Assert.Contains("\"questProgressKeys\":[\"getElly\"],\"questProgressValues\":[101]", before);

        string output = HostRun.Run("texts; press UI/Canvas/Buttons/Credits", dir);
        Assert.Contains("UI/Canvas/Nuts: 1234", output);
        Assert.Contains("UI/Canvas/Keys: 7", output);
        Assert.Equal(before, File.ReadAllText(file));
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
        for (int i = 0; i < 9; i++) manager.sendAchievement(TURN_360_X10);
        ScoreTests.Host.Wait(1f);
        Assert.Equal((9, "", hidden), (SGamePackageSaveNew.GetInstance().getAchievementValue(TURN_360_X10), manager.title.text, banner.position.y));

        manager.sendAchievement(TURN_360_X10);
        manager.sendAchievement(TURN_360_X10);
        ScoreTests.Host.Wait(1f);
        Assert.Equal((10, "10 x 360", "200", 0f), (SGamePackageSaveNew.GetInstance().getAchievementValue(TURN_360_X10), manager.title.text, manager.valueAchieve.text, banner.position.y));
        ScoreTests.Host.Wait(3f);
        Assert.Equal(hidden, banner.position.y);
    }

    [Fact]
    public void ProfilerShowsTheFpsLogsSlowFramesAndKeepsThePreviousLog()
    {
        Time.timeScale = 1;
        UnityEngine.Object.Destroy(SProfilerManager.GetInstance().gameObject);
        Loop.Frame(0.1f);
        string dir = Application.persistentDataPath = HostRun.NewData();
        File.WriteAllText(dir + "/logProfiler.txt", "previous run");
        var profiler = SProfilerManager.GetInstance();
        profiler.setEnable(true);
        profiler.setScreenAndMethod(SceneNames.SN_PLAYSCREEN, "jump");
        profiler.initTime(SceneNames.SN_PLAYSCREEN, "run");
        for (int i = 0; i < 30; i++) Loop.Frame(0.1f);

        Assert.InRange(profiler.getCurrentFPS(), 10f, 11f);
        Assert.Equal("FPS " + profiler.getCurrentFPS().ToString("F2"), GUI.drawn.Last());
        Assert.Equal(3f, profiler.getCurrentTime(), 3);
        UnityEngine.Object.Destroy(profiler.gameObject);
        Loop.Frame(0.1f);
        Assert.Equal("previous run", File.ReadAllText(dir + "/logProfilerOLD.txt"));
        Assert.InRange(File.ReadAllLines(dir + "/logProfiler.txt").Count(l => l.EndsWith(" Screen: SN_PLAYSCREEN Method: jump")), 20, 30);
    }

    static T Fresh<T>(string path) => (T)JsonUtility.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")), typeof(T));

    [Fact]
    public void TrUpdateTurnsPlainTextsIntoIdsAndAddsTheMissingEntries()
    {
        var languages = Resources.Load<TranslationData>("languages");
        var kept = languages.Languages.Prepend(languages.OriginalText).Select(l => l.translations.ToList()).ToList();
        try
        {
            var quest = Fresh<QuestData>("ui/quest");
            quest.quests = quest.quests.Append(new QuestData.QuestInfo { description = "Drive home" }).Append(new QuestData.QuestInfo { description = "QuestData99" }).ToArray();
            var chest = Fresh<ChestData>("chest");
            chest.items = chest.items.Append(new ChestData.ChestItem { title = "Wheel" }).ToArray();
            chest.chest = chest.chest.Append(new ChestData.Chest { title = "Big chest" }).ToArray();
            var tutorial = Fresh<TutorialData>("tutorial");
            tutorial.tutorial = tutorial.tutorial.Append(new TutorialData.TutorialStep { UpperText = "Jump", BottomText = "Tap" }).ToArray();
            var combos = Fresh<CombosData>("combos");
            combos.withoutPose.Add(new CombosData.Combo { name = "Wheelie" });
            foreach (TrScriptableObject data in new TrScriptableObject[] { quest, chest, tutorial, combos }) data.TrUpdate();

            var ids = new[] { quest.quests[15].description, chest.items[7].title, chest.chest[5].title, tutorial.tutorial[14].UpperText, tutorial.tutorial[14].BottomText, combos.withoutPose.Last().name };
            Assert.Equal(new[] { "QuestData15", "ChestData7", "ChestData_5", "TutorialDataT14", "TutorialDataB14", "CombosData_8_" + (combos.withoutPose.Count - 1) }, ids);
            Assert.Equal(new[] { "Drive home", "Wheel", "Big chest", "Jump", "Tap", "Wheelie" }, ids.Select(Translation.GetInstance().getString));
            foreach (var id in ids.Append("QuestData99"))
                Assert.All(languages.Languages, l => Assert.Contains(l.translations, e => e.stringId == id && e.translation == ""));
            Assert.Equal(15, Resources.Load<QuestData>("ui/quest").quests.Length);
        }
        finally
        {
            foreach (var (l, list) in languages.Languages.Prepend(languages.OriginalText).Zip(kept)) { l.translations.Clear(); l.translations.AddRange(list); }
        }
    }

    [Fact]
    public void TestSceneComponentsDoWhatTheirCodeSays()
    {
        NewSave();
        permanentVariables.GetInstance().chooseCar = 1;
        ScoreTests.Load("Test");
        var save = SGamePackageSaveNew.GetInstance();
        Assert.Equal((2, 1, 0), (save.turboLevel, save.magnetLevel, save.bulletTimeLevel));
        Assert.Equal(new[] { "KartWood" }, GameObject.Find("Cars").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal(2, UnityEngine.Object.FindObjectOfType<pruebaSonido>().levelDifficulty());
        GameObject.Find("Canvas/ChooseCar/Choose").GetComponent<Button>().Press();
        Assert.Equal(3, permanentVariables.GetInstance().chooseCar);

        var camera = GameObject.Find("Main Camera").transform.position;
        var flare = GameObject.Find("Flare").transform;
        Assert.True(Vector3.Angle(flare.forward, camera - flare.position) < 1f);

        SAdsManager.loadForTest = true;
        SAdsManager.GetInstance().LoadVideoReward();
        SAdsManager.loadForTest = false;
        ScoreTests.Host.Wait(5.5f);
        Assert.False(SAdsManager.GetInstance().IsVideoRewardLoaded());
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<pruebaSonido>().levelDifficulty());
        Assert.All(Loop.AllObjects().Where(g => g.name == "Sphere"), s => Assert.Equal(25f, s.transform.position.x, 3));
        Assert.Equal("7", GameObject.Find("Canvas/VideoReward/Timer").GetComponent<Text>().text);

        // Paused, the particles still advance by real time; enabled again, they start over.
        var particles = GameObject.Find("Particles");
        particles.SetActive(false);
        particles.SetActive(true);
        Time.timeScale = 0;
        ScoreTests.Host.Wait(1f);
        Time.timeScale = 1;
        Assert.Equal(1f, particles.GetComponent<ParticleSystem>().time, 3);
    }
}
