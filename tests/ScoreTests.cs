// The score scene, opened in-process as a run's end opens it: a new save whose first quest (500 m)
// is done and whose turbo is at its top level, and a run of 1200 m, 80 nuts and a total of 250.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScoreTests
{
    static GameHost host;
    // The scenes are registered once for all in-process tests; a scene is built as a load does,
    // unpaused (a tutorial of an earlier test's scene may have paused the game); Loop.Errors then
    // holds what its scripts throw.
    internal static GameHost Host => host ??= new GameHost();
    internal static void Load(string scene)
    {
        GameHost registered = Host;
        Time.timeScale = 1;
        Loop.Errors.Clear();
        SceneManager.Load(scene);
        registered.Wait(0.1f);
    }

    static UIScore Open()
    {
        Application.persistentDataPath = HostRun.NewData();
        SGamePackageSaveNew.GetInstance().setSave(new SGamePackageSaveNew { player_nuts = 500, turboLevel = 4 });
        Achieve.GetInstance().incrementCounter("distance", 600);
        var run = permanentVariables.GetInstance();
        run.distance = 1200; run.nuts = 80; run.total = 250;
        Load("SN_SCORE");
        return Object.FindObjectOfType<UIScore>();
    }

    static string Text(string path) => GameObject.Find("Canvas/ScorePanel/" + path).GetComponent<Text>().text;
    static Button Button(string name) => GameObject.Find("Canvas/ScorePanel/" + name).GetComponent<Button>();
    static int[] Quests() => SGamePackageSaveNew.GetInstance().questProgress.Select(q => q.index).ToArray();
    static int SavedNuts() => HostRun.Save(Application.persistentDataPath).player_nuts;

    [Fact]
    public void ShowsTheRunAndItsAnimationPaysTheDoneQuestOnce()
    {
        Open();
        Assert.Equal(new[] { "250", "1200", "80", "500" }, new[] { Text("ResumePopup/Run"), Text("ResumePopup/Distancia"), Text("ResumePopup/Tuercas"), Text("ResumePopup/Total") });
        Assert.False(Button("MenuButton").interactable);

        Host.Wait(4f);
        Assert.Equal(new[] { "350", "600" }, new[] { Text("ResumePopup/Run"), Text("ResumePopup/Total") });
        Assert.Equal(new[] { 1, 2, 3 }, Quests());
        Assert.Equal(Translation.GetInstance().getString("QuestData3"), Text("Quest2/Description"));
        Assert.Equal(600, SavedNuts());
        Assert.True(Button("MenuButton").interactable);

        Button("MenuButton").Press();
        Host.Wait(0.1f);
        Assert.Equal("SN_INTRO", SceneManager.GetActiveScene().name);
        Assert.Equal(600, SGamePackageSaveNew.GetInstance().player_nuts);
        Assert.Empty(Loop.Errors);
    }

    [Fact]
    public void LeavingBeforeTheAnimationPaysAndReplacesTheDoneQuest()
    {
        Open().GotoWorkshop();
        Host.Wait(0.1f);
        Assert.Equal("SN_WORKSHOP", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { 1, 2, 3 }, Quests());
        Assert.Equal(600, SavedNuts());
        Assert.Empty(Loop.Errors);
    }
}
