/*
 * These are the shared helpers that RaceTests imports with using static: the script that opens the
 * play scene, a save with no tutorials pending, and an integer reader for the host's output. There
 * are also tests of the loading screen, driving, nuts, combos and pause.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// A run: menu → loading → play, through the host as a user drives it.
public class RunTests
{
    /// <summary>
    /// The 0.5 s wait lets loading finish. The next test shows that changeScene called at 0.05 s
    /// leaves the loading scene in place.
    /// </summary>
    public const string ToPlay = "call UIAnimatorCtr.loadLoadingScene; wait 0.5; call UILoading.changeScene; wait 0.1; ";

    // A save whose tutorials have all been seen, so no card pauses the run.
    public static string NoTutorials() => HostRun.WithSave(s => s.tutorialState = (TutorialData.TutorialFlag)32766);

    /// <summary>
    /// This matches lines that begin with the path, an optional colon and a space, then an integer,
    /// returning them in order of output. "UI/HUD_Game/Meters: 130" gives 130, and the path
    /// "UIGameVariables.get_Meters =" matches "UIGameVariables.get_Meters = 35".
    /// </summary>
    public static int[] Values(string output, string path) =>
        Regex.Matches(output, "^" + Regex.Escape(path) + ":? (-?\\d+)", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

    [Fact]
    public void LoadingShowsATipAndOpensThePlaySceneOnlyWhenLoaded()
    {
        // The first changeScene comes before loading is done, so the scene is still loading when
        // printed. The second comes 0.4 s later and switches.
        string output = HostRun.Run("call UIAnimatorCtr.loadLoadingScene; wait 0.05; call UILoading.changeScene; wait 0.1; scene; texts; " +
                                    "wait 0.3; call UILoading.changeScene; wait 0.1; scene");
        Assert.Contains("scene: SN_LOADING", output);
        // The tip text must be at least 10 characters long and must not start with "User".
        Assert.Matches("UI/Canvas/Tip: .{10}", output);
        Assert.DoesNotContain("Tip: User", output);
        Assert.EndsWith("scene: SN_PLAYSCREEN", output.Trim());
    }

    [Fact]
    public void AfterTheIntroTheCarDrivesRightAndTheMetersFollow()
    {
        string output = HostRun.Run(ToPlay + "wait 2; texts; wait 3; texts; wait 1; texts", NoTutorials());
        int[] meters = Values(output, "UI/HUD_Game/Meters");
        // During the intro, at 2 s, the car has not moved.
        Assert.Equal(0, meters[0]);
        // The car covers 60 to 70 m in the second between the dumps at 5 and 6 s.
        Assert.InRange(meters[2] - meters[1], 60, 70);
    }

    [Fact]
    public void NutsTouchedAreCountedOnTheHud()
    {
        string output = HostRun.Run(ToPlay + "wait 6; texts", NoTutorials());
        int meters = Values(output, "UI/HUD_Game/Meters")[0], nuts = Values(output, "UI/HUD_Game/Nuts")[0];
        // The count is one nut at 30 m and one every 20 m after. For example, 130 m gives (130 −
        // 30) / 20 + 1 = 6.
        Assert.Equal((meters - 30) / 20 + 1, nuts);
    }

    [Fact]
    public void AHeldJumpFlipsAndAPoseInTheAirScoresTheComboOnLanding()
    {
        // Space is held for 0.9 s with UpArrow pressed in the air. Dumps come before the jump, at
        // the release, and after landing.
        string output = HostRun.Run(ToPlay + "wait 7.5; texts; hold Space; wait 0.5; key UpArrow; wait 0.4; release Space; texts; wait 0.5; texts", NoTutorials());
        int[] nuts = Values(output, "UI/HUD_Game/Nuts");
        Assert.Matches("UI/Combo0/Tag: Jump \\+ Disco \\+ \\d{3}", output);
        Assert.Contains("UI/Combo0/Tag: Disco 180", output);
        Assert.Contains("UI/Combo0/Score: 25", output);
        // The third dump has at least the combo's 25 nuts more than the second.
        Assert.True(nuts[2] >= nuts[1] + 25);
    }

    [Fact]
    public void PauseStopsTheRunUntilResumed()
    {
        // Back from the background (pauseStatus false) the run goes on; Escape pauses it.
        string output = HostRun.Run(ToPlay + "wait 5; call UIGameAnimatorCtr.OnApplicationPause false; call UIGameVariables.get_Meters; wait 1; " +
                                    "key Escape; texts; call UIGameVariables.get_Meters; wait 2; call UIGameVariables.get_Meters; " +
                                    "call UIGameAnimatorCtr.playHUD; wait 1; call UIGameVariables.get_Meters", NoTutorials());
        int[] meters = Values(output, "UIGameVariables.get_Meters =");
        // The run keeps going after the resume from the background, gaining more than 50 m in 1 s.
        Assert.True(meters[1] > meters[0] + 50);
        // Escape paused it, so the readings 2 s apart are equal.
        Assert.Equal(meters[1], meters[2]);
        Assert.True(meters[3] > meters[2] + 50);
        // The pause screen lists the first quest.
        Assert.Contains("UI/HUD_Pause/Quest0/Description: Run 500 meters", output);
    }
}
