/*
 * Tests that play the game and check what it shows, saves and scores. Most tests prepare a save
 * directory with HostRun.WithSave, run ToPlay plus a script of waits, calls, key presses and
 * "texts" dumps through HostRun.Run, and then parse the printed output with Call and Values. The
 * script timings depend on the course positions given below. The in-process tests point
 * Application.persistentDataPath at a save, load it, and reset the shared run variables. They then
 * open a scene through ScoreTests.Load, step time with ScoreTests.Host.Wait, and finally check
 * Loop.Errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RunTests;

// The run's obstacles, riders, power-ups, tutorials, quests and its end, on the play scene's course:
// an obstacle at x = 400, a ramp ending at 500, a rope at 800, mud at 2000.
public class RaceTests
{
    /// <summary>
    /// This is the same flag value that RunTests.NoTutorials writes. Tests clear one flag from it
    /// with &amp; ~ so that only that tutorial can appear.
    /// </summary>
    const TutorialData.TutorialFlag All = (TutorialData.TutorialFlag)32766;

    /// <summary>
    /// Returns the text after "call = " on the first output line that starts with it, trimmed, so
    /// "DataGame.bulletTime = 0.5" gives "0.5". First throws if no line matches. Only the first
    /// match is read, so a call printed several times needs Values or a line filter instead.
    /// </summary>
    static string Call(string output, string call) => output.Split('\n').First(l => l.StartsWith(call + " = ")).Substring(call.Length + 3).Trim();

    // The empty car stalls at the obstacle until two taps restart it, before the restart's delay is over.
    [Fact]
    public void ObstacleThrowsPocoyoRampLaunchesTheCarAndTheRopeGrinds()
    {
        // GRINDEA is the only tutorial left unseen, so only the grind card at the rope can pause
        // the run.
        string dir = HostRun.WithSave(s => s.tutorialState = All & ~TutorialData.TutorialFlag.GRINDEA);
        // At 9.1 s the car is at the obstacle, and two reads 0.3 s apart show whether it moves.
        // The two taps come next, then the rider's state, the height over the floor 3.5 s later
        // past the ramp, and the texts 5 s after that at the rope.
        string output = HostRun.Run(ToPlay + "wait 9.1; call UIGameVariables.get_Meters; wait 0.3; call UIGameVariables.get_Meters; key Space; key Space; wait 0.3; " +
            "call UIGameVariables.get_Meters; call PocoyoController.getCurrentBase; wait 3.5; call MovementCar.getDistanceFloor; wait 5; texts", dir);
        // The path includes " =", so the pattern in Values matches call lines such as
        // "UIGameVariables.get_Meters = 412" in the order they were printed.
        int[] meters = Values(output, "UIGameVariables.get_Meters =");
        // Stalled means at most 1 meter gained in 0.3 s.
        Assert.InRange(meters[1] - meters[0], 0, 1);
        Assert.True(meters[2] > meters[1]);
        Assert.Equal("Crash", Call(output, "PocoyoController.getCurrentBase"));
        // More than 5 units over the floor 3.5 s after the taps means the ramp ending at 500
        // launched the car.
        Assert.True(float.Parse(Call(output, "MovementCar.getDistanceFloor")) > 5);
        Assert.Contains("UI/Tutorial/UpperText: Grind!", output);
    }

    /// <summary>
    /// Setting the three levels to 0 is how this test gives the run bought power-ups.
    /// </summary>
    [Fact]
    public void BoughtPowerUpsStartAndTurboBreaksTheObstacleWhilePatoBoards()
    {
        string dir = HostRun.WithSave(s =>
        {
            s.tutorialState = All;
            s.runningPato = true;
            s.startTurboLevel = s.turboLevel = s.bulletTimeLevel = s.magnetLevel = 0;
        });
        // The reads come at 5 s, at 12 s near the obstacle, at 14 s for the power-up flags and
        // bullet-time factor, and at 26 s for the two late flags.
        string output = HostRun.Run(ToPlay + "wait 5; call DataGame.get_minSpeed; wait 7; call PocoyoController.getCurrentBase; wait 2; " +
            "call DataGame.isPowerUpActive PT_TURBO_INVENCIBILITY; call DataGame.isPowerUpActive PT_MAGNETISM; " +
            "call DataGame.isPowerUpActive PT_BULLET_TIME; call DataGame.isPowerUpActive PT_FIRST_CHARACTER; call DataGame.bulletTime; wait 12; " +
            "call DataGame.isPowerUpActive PT_TURBO_INVENCIBILITY; call DataGame.isPowerUpActive PT_MAGNETISM", dir);
        // The value is compared as text, so its formatting matters as well as the number.
        Assert.Equal("85", Call(output, "DataGame.get_minSpeed"));
        // "Iddle" rather than the "Crash" of the first test shows the turbo carried the run past
        // the obstacle at 400.
        Assert.Equal("Iddle", Call(output, "PocoyoController.getCurrentBase"));
        // This counts every "= True" line in the output. The two late reads must be False (next
        // assertion), so all four reads at 14 s must be True.
        Assert.Equal(4, output.Split('\n').Count(l => l.Trim() == "DataGame.isPowerUpActive = True"));
        Assert.Equal("0.5", Call(output, "DataGame.bulletTime"));
        // Later the turbo has ended without an error, and the magnet taken with it on its own timer.
        Assert.Equal(new[] { "False", "False" }, output.Split('\n').Where(l => l.StartsWith("DataGame.isPowerUpActive")).Skip(4).Select(l => l.Trim().Split(' ')[2]));
    }

    // Slow motion lasts the first half of bullet time; the run then goes on at full speed.
    [Fact]
    public void BulletTimeSlowsTheRunOnlyForItsFirstHalf()
    {
        // Only bullet time is bought, at level 0, with no tutorial to pause the run.
        string dir = HostRun.WithSave(s => { s.tutorialState = All; s.bulletTimeLevel = 0; });
        // Meters are read at 13.5, 14.5, 16 and 17 s. The first pair falls in slow motion and the
        // last pair after it.
        string output = HostRun.Run(ToPlay + "wait 13.5; call UIGameVariables.get_Meters; wait 1; call UIGameVariables.get_Meters; " +
            "wait 1.5; call UIGameVariables.get_Meters; wait 1; call UIGameVariables.get_Meters", dir);
        int[] meters = Values(output, "UIGameVariables.get_Meters =");
        // 30 to 45 m in one second is about half the 60 to 70 m per second that RunTests measures
        // at full speed.
        Assert.InRange(meters[1] - meters[0], 30, 45);
        // The message prints all four readings if the assertion fails.
        Assert.True(meters[3] - meters[2] > 65, string.Join(" ", meters));
    }

    [Fact]
    public void PatoComingIntoViewOpensTheFriendsCardOnce()
    {
        // PERSONAJE is the only unseen tutorial, and Pato runs, so his card is the one expected.
        string dir = HostRun.WithSave(s => { s.tutorialState = All & ~TutorialData.TutorialFlag.PERSONAJE; s.runningPato = true; });
        // The texts are dumped while the card is up. UITutorial.Close and the final wait let the
        // run save the flag.
        string output = HostRun.Run(ToPlay + "wait 8; call UIGameVariables.get_Meters; wait 1; call UIGameVariables.get_Meters; texts; call UITutorial.Close; wait 1", dir);
        int[] meters = Values(output, "UIGameVariables.get_Meters =");
        Assert.Contains("UI/Tutorial/UpperText: Friends", output);
        // Equal readings 1 s apart show the card paused the run.
        Assert.Equal(meters[0], meters[1]);
        // The save file is read back after the run, so this checks the flag was persisted and not
        // only set in memory.
        Assert.True((HostRun.Save(dir).tutorialState & TutorialData.TutorialFlag.PERSONAJE) != 0);
    }

    [Fact]
    public void MagnetPullsInTheNutsOutOfTheCarsReach()
    {
        string magnet = HostRun.WithSave(s => { s.tutorialState = All; s.magnetLevel = 0; });
        // Values also matches "texts" lines: the colon after the path is optional in its pattern,
        // so "UI/HUD_Game/Nuts: 31" gives 31.
        int with = Values(HostRun.Run(ToPlay + "wait 22; texts", magnet), "UI/HUD_Game/Nuts")[0];
        // The baseline is the same course and time on a save with no power-up level changed.
        int without = Values(HostRun.Run(ToPlay + "wait 22; texts", NoTutorials()), "UI/HUD_Game/Nuts")[0];
        // The message gives both counts if the assertion fails.
        Assert.True(with >= without + 8, with + " with the magnet, " + without + " without");
    }

    [Fact]
    public void KeyRunnerCaughtCountsAKeyShowsTheKeyScreenAndTheChestTutorial()
    {
        // With keyProbability at 100, a key runner is bound to appear, and only the chest tutorial
        // is left unseen.
        string dir = HostRun.WithSave(s => { s.tutorialState = All & ~TutorialData.TutorialFlag.COFRES; s.keyProbability = 100; });
        string output = HostRun.Run(ToPlay + "wait 32; texts; call UITutorial.Close; wait 1", dir);
        Assert.Contains("analytics: Get_Key", output);
        Assert.Contains("UI/Tutorial/UpperText: Chests", output);
        // The key count is read from the save file the run wrote.
        Assert.Equal(6, HostRun.Save(dir).keys);
    }

    [Fact]
    public void ATutorialPausesOnceUntilClosedAndIsRemembered()
    {
        // The save is brand new, so no tutorial has been seen and the jump card is the first to
        // show, at 7.5 s.
        string dir = HostRun.NewData();
        // Two readings 1 s apart are taken while the card is up, and one more 1 s after it closes.
        string first = HostRun.Run(ToPlay + "wait 7.5; texts; call UIGameVariables.get_Meters; wait 1; call UIGameVariables.get_Meters; " +
                                   "call UITutorial.Close; wait 1; call UIGameVariables.get_Meters", dir);
        int[] meters = Values(first, "UIGameVariables.get_Meters =");
        Assert.Contains("UI/Tutorial/UpperText: Jump!", first);
        Assert.Equal(meters[0], meters[1]);
        // More than 30 m in the second after closing shows the run is moving again.
        Assert.True(meters[2] > meters[1] + 30);
        Assert.True((HostRun.Save(dir).tutorialState & TutorialData.TutorialFlag.SALTO) != 0);
        // A second run on the same directory reaches the same spot without the card, because the
        // flag was saved.
        Assert.DoesNotContain("UpperText: Jump!", HostRun.Run(ToPlay + "wait 7.5; texts", dir));
    }

    [Fact]
    public void MudSlowsTheCarUntilTappedOut()
    {
        // At 34.8 s the car is in the mud at 2000. Four taps follow a 0.5 s reading, and the same
        // 0.5 s span is read again.
        string output = HostRun.Run(ToPlay + "wait 34.8; call UIGameVariables.get_Meters; wait 0.5; call UIGameVariables.get_Meters; " +
                                    "key Space; key Space; key Space; key Space; call UIGameVariables.get_Meters; wait 0.5; call UIGameVariables.get_Meters", NoTutorials());
        int[] meters = Values(output, "UIGameVariables.get_Meters =");
        // Stuck in the mud, the car still gains 1 to 8 m in 0.5 s.
        Assert.InRange(meters[1] - meters[0], 1, 8);
        // After the taps the car covers more than 5 m beyond what it managed while stuck, in the
        // same time.
        Assert.True(meters[3] - meters[2] > meters[1] - meters[0] + 5);
    }

    [Fact]
    public void CompletedQuestPopsUpInTheRun()
    {
        string output = HostRun.Run(ToPlay + "wait 14; texts", NoTutorials());
        // By 14 s the run is past 500 m, and the first quest's popup is in the texts.
        Assert.Contains("UI/InGameQuest/Description: Run 500 meters", output);
    }

    [Fact]
    public void AliensCatchingUpInTheMudWarnWithTheirTutorial()
    {
        string dir = HostRun.WithSave(s => s.tutorialState = All & ~TutorialData.TutorialFlag.ESCAPA);
        // ESCAPA is the only unseen tutorial. At 38 s the car is in the mud at 2000 with the
        // aliens closing in.
        Assert.Contains("UI/Tutorial/UpperText: Run away!", HostRun.Run(ToPlay + "wait 38; texts", dir));
    }

    [Fact]
    public void CaughtByTheAliensTheRunEndsWithARecordAndTheContinueCountdown()
    {
        string dir = NoTutorials();
        // At 44 s the aliens have caught the car and the nut reward popup is up. After 10 more
        // seconds the scene is printed and its texts are dumped again.
        string output = HostRun.Run(ToPlay + "wait 44; texts; wait 10; scene; wait 0.2; texts", dir);
        int distance = Values(output, "UI/NutRewardPopup/Distance")[0];
        // The run score is distance / 50 in integer division plus the run's nuts. For example,
        // 2013 m and 30 nuts give 40 + 30 = 70.
        Assert.Equal(distance / 50 + Values(output, "UI/NutRewardPopup/Nuts")[0], Values(output, "Canvas/ScorePanel/ResumePopup/Run")[0]);
        // The car is caught just past the mud at 2000.
        Assert.InRange(distance, 2000, 2050);
        Assert.Equal(distance, HostRun.Save(dir).record_distance);
        // The pattern accepts a quest progress text of 500 to 509 over 500.
        Assert.Matches("UI/NutRewardPopup/Quest0/ProgressText: 50\\d/500", output);
        // The countdown is a single digit from 1 to 9 ending its line, so it has not run out at
        // the first dump.
        Assert.Matches("UI/NutRewardPopup/Countdown: [1-9]\\n", output);
        Assert.Contains("scene: SN_SCORE", output);
    }

    // In-process, as a loading screen opens the play scene: a near and a far layer scroll while the car drives and stop
    // while paused; the game over shows the chosen car's model and no rider.
    [Fact]
    public void BackgroundsScrollUntilPausedAndTheGameOverShowsOnlyTheChosenCar()
    {
        // The path must be set before SSaveLoad.load, which reads the save from there.
        Application.persistentDataPath = NoTutorials();
        SSaveLoad.load();
        // Run variables are shared by every in-process test, so they are reset before the scene
        // opens.
        permanentVariables.GetInstance().resetVariables();
        ScoreTests.Load("SN_PLAYSCREEN");
        // The near layer moves with the camera container and the far one sits under Backgrounds.
        // Each material's texture offset shows its scroll.
        Material[] layers = { GameObject.Find("CameraContainer/Background1").GetComponent<Renderer>().material, GameObject.Find("Backgrounds/Background5").GetComponent<Renderer>().material };
        float[] Offsets() => layers.Select(m => m.mainTextureOffset.x).ToArray();
        // After 5 s the intro is over and the car is driving.
        ScoreTests.Host.Wait(5);
        float[] driving = Offsets();
        ScoreTests.Host.Wait(0.5f);
        // Zip pairs each current offset (First) with the one read 0.5 s earlier (Second). Both
        // must have grown.
        Assert.All(Offsets().Zip(driving), o => Assert.True(o.First > o.Second));
        var hud = Object.FindObjectOfType<UIGameAnimatorCtr>();
        hud.pauseHUD();
        float[] paused = Offsets();
        ScoreTests.Host.Wait(0.5f);
        // The offsets are compared exactly, so a paused layer must not move at all.
        Assert.Equal(paused, Offsets());
        // The run is resumed so that the 40 s wait reaches the catch near 44 s into the run.
        hud.playHUD();
        ScoreTests.Host.Wait(40);
        // Only the active children of the game-over animation count.
        var models = Object.FindObjectOfType<DemoScene>().gameOverAnimation.transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy);
        // Exactly one child is expected, named GameOverCar plus the chosen car's index.
        Assert.Equal(new[] { "GameOverCar" + permanentVariables.GetInstance().chooseCar }, models.Select(t => t.name));
        Assert.Empty(Loop.Errors);
    }

    // In-process: Pato rides from the rope on; an obstacle laid ahead of the car throws him off, and the next flip pays
    // the driver alone.
    [Fact]
    public void LosingTheOnlyPassengerPaysTheNextComboForTheDriverAlone()
    {
        // Pato runs on this save, and no tutorial can pause the run.
        Application.persistentDataPath = HostRun.WithSave(s => { s.tutorialState = All; s.runningPato = true; });
        SSaveLoad.load();
        permanentVariables.GetInstance().resetVariables();
        ScoreTests.Load("SN_PLAYSCREEN");
        var car = GameObject.Find("CarContainer/Car").transform;
        // After 25 s the car is well past the rope at 800, where Pato boards.
        ScoreTests.Host.Wait(25);
        Assert.Equal(playerRunning.PR_PATO, car.GetComponent<AnimatorCharacteres>().characteresInCar());
        // The scene's obstacle is moved 15 units ahead and 1 unit up from the car, so the car
        // meets it in the next second.
        GameObject.Find("obstacle").transform.position = car.position + new Vector3(15, 1, 0);
        ScoreTests.Host.Wait(1);
        // Holding Space for 1 s and then releasing makes the jump that flips.
        ScoreTests.Host.Run("hold Space");
        ScoreTests.Host.Wait(1);
        ScoreTests.Host.Run("release Space");
        ScoreTests.Host.Wait(1.5f);
        // The combo's tag and score are compared together as a tuple.
        Assert.Equal(("Flip 180", "10"), (GameObject.Find("UI/Combo0/Tag").GetComponent<Text>().text, GameObject.Find("UI/Combo0/Score").GetComponent<Text>().text));
    }

    // In-process, on a ledge of terrain: a runner that meets an obstacle where no ground lies ahead hops at its own height.
    [Fact]
    public void ARunnerHoppingOffTheGroundKeepsItsHeight()
    {
        // The bare test scene holds nothing that could interfere with the ledge or the runner.
        ScoreTests.Load("Test");
        // The ledge is on the terrain layer. Its 1-unit box centred at 49.5 gives a top at y = 50
        // from x = −5 to 5.
        var ledge = new GameObject("Ledge") { layer = LayerMask.NameToLayer("terrain") };
        ledge.transform.position = new Vector3(0, 49.5f, 0);
        ledge.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        var runner = new GameObject("Runner");
        // The runner starts 1 unit above the ledge top, 2 units from its centre.
        runner.transform.position = new Vector3(-2, 51, 0);
        runner.AddComponent<BoxCollider>().isTrigger = true;
        // The Model child with its Animator is in place before MovementCharacterRunning is added.
        new GameObject("Model").AddComponent<Animator>().transform.parent = runner.transform;
        runner.AddComponent<MovementCharacterRunning>();
        // A kinematic, tagged obstacle with a trigger collider, placed 3 units ahead at the
        // runner's height.
        var obstacle = new GameObject("Obstacle", typeof(Rigidbody)) { tag = "obstacle" };
        obstacle.GetComponent<Rigidbody>().isKinematic = true;
        obstacle.transform.position = new Vector3(1, 51, 0);
        obstacle.AddComponent<BoxCollider>().isTrigger = true;
        ScoreTests.Host.Wait(1);
        // Staying between 50 and 52.5 means the runner neither fell off the ledge nor hopped far
        // above it.
        Assert.InRange(runner.transform.position.y, 50f, 52.5f);
        Assert.Empty(Loop.Errors);
    }

    // In-process: the record flag set at the saved record lies along the ground below it, wherever that ground is.
    [Fact]
    public void RecordFlagLiesAlongTheGroundBelowTheRecord()
    {
        ScoreTests.Load("Test");
        // The record lives on the shared save singleton and is put back to 0 at the end, so other
        // tests are unaffected.
        SGamePackageSaveNew.GetInstance().record_distance = 300;
        var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("terrain") };
        // The box centred at −60 and 20 tall has its top at y = −50, across x = 250 to 350 under
        // the record at 300.
        ground.transform.position = new Vector3(300, -60, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(100, 20, 10);
        var flag = new GameObject("RecordSignal").AddComponent<RecordSignal>().transform;
        ScoreTests.Host.Wait(0.1f);
        // The flag sits on the ground top, 50 units below where the world origin would place it.
        Assert.Equal(-50f, flag.position.y);
        // A forward vector with no height, to 3 decimals, lies along the flat ground.
        Assert.Equal(0f, flag.forward.y, 3);
        SGamePackageSaveNew.GetInstance().record_distance = 0;
    }

    [Fact]
    public void ContinueWithNutsGoesOnFromTheSameDistanceAndAnUnpaidVideoEndsTheRun()
    {
        // 300 nuts in the save pay for the continue.
        string dir = HostRun.WithSave(s => { s.tutorialState = All; s.player_nuts = 300; });
        // At 44 s the car is caught. Paying nuts to continue should keep the play scene, and its
        // HUD is then dumped.
        string output = HostRun.Run(ToPlay + "wait 44; texts; call UIGameAnimatorCtr.NutRewardForContinue; wait 0.2; scene; texts", dir);
        int distance = Values(output, "UI/HUD_Game/Meters")[0];
        // The saved nuts equal the popup's total less the 300 spent on continuing.
        Assert.Equal(Values(output, "UI/NutRewardPopup/Total")[0] - 300, HostRun.Save(dir).player_nuts);
        Assert.Contains("scene: SN_PLAYSCREEN", output);
        // The continued run keeps the distance reached at the catch near 2000.
        Assert.InRange(distance, 2000, 2100);
        // With a video that is never watched, the run ends and the score scene opens.
        string video = HostRun.Run(ToPlay + "wait 44; call UIGameAnimatorCtr.VideoRewardForContinue; wait 0.2; scene", NoTutorials());
        Assert.EndsWith("scene: SN_SCORE", video.Trim());
    }
}
