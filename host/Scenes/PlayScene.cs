// The play scene as the game joins it: the HUD object "UI" (DemoScene, UIGameVariables,
// UIGameAnimatorCtr), the car tagged Player with its riders, the camera rig and backgrounds, the
// managers, the aliens, and a course laid along x on the "terrain" layer: flat ground with ramps,
// a rope, mud, nuts and obstacles.
using System.Collections.Generic;
using Endless2DTerrain;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the play scene's objects directly and connects their references by hand. Kit.Fill runs
/// last, filling only the engine references still left null.
/// </summary>
public static class PlayScene
{
    /// <summary>
    /// Layer index looked up once, when the class is first used. LayerMask.NameToLayer gives -1
    /// when no layer has that name.
    /// </summary>
    public static readonly int Terrain = LayerMask.NameToLayer("terrain");

    public static void Build()
    {
        // Created first so that the tuning data exists alongside every other object of the scene.
        var data = Obj("DataGame").AddComponent<DataGame>();
        // Set by field name, because Kit.Set reaches public and [SerializeField] fields alike.
        // bulletTime holds three step values.
        Set(data, "baseData", new DataGame.BaseData
        {
            minSpeed = 65, forceJump = new Vector3(0, 900, 0), forceJumpInRamps = new Vector3(0, 1100, 0),
            forceDownImpulse = 30, speedBackRotationY = 2, rotationCar = 400, nutsValue = 1,
            summatoryNutsSpeed = 5, stickingCarValue = 30, offSet = new Vector3(0, 0, -18),
            zoom = -18, zoomCharacter_1 = -5, zoomCharacter_2 = -10, bulletTime = new float[] { 0.5f, 0.4f, 0.3f }
        });
        // Arguments are type, duration and speed. The two character power-ups use duration -1.
        data.PowerUpsTypes = new List<DataGame.PowerUpBase>
        {
            PowerUp(DataGame.powerUpType.PT_TURBO_START, 8, 20),
            PowerUp(DataGame.powerUpType.PT_TURBO_INVENCIBILITY, 4, 20),
            PowerUp(DataGame.powerUpType.PT_BULLET_TIME, 3, 0),
            PowerUp(DataGame.powerUpType.PT_MAGNETISM, 8, 0),
            PowerUp(DataGame.powerUpType.PT_FIRST_CHARACTER, -1, 3),
            PowerUp(DataGame.powerUpType.PT_SECOND_CHARACTER, -1, 3),
            PowerUp(DataGame.powerUpType.PT_TURBO_INVENCIBILITY_TURNCAR, 2, 20),
        };

        // HUD
        var ui = UI("UI");
        // DemoScene, UIGameVariables, UIGameAnimatorCtr and an Animator share the "UI" root.
        // demo.uiManager points at the variables component on the same object.
        var demo = ui.AddComponent<DemoScene>();
        var vars = ui.AddComponent<UIGameVariables>();
        demo.uiManager = vars;
        var hud = ui.AddComponent<UIGameAnimatorCtr>();
        ui.AddComponent<Animator>();
        // A single quest asset is loaded and given to both components, so the HUD and the continue
        // popup read the same quests.
        var quests = Data<QuestData>("ui/quest");
        vars._questData = quests;
        hud._questData = quests;
        var game = UI("HUD_Game", ui);
        Btn(game, "PauseBtn", hud.pauseHUD);
        // A dotted name reaches a field inside a struct field. Kit.Set writes the changed struct
        // back, so the new value is kept.
        Set(vars, "HUDPoints.Meters", Label(game, "Meters"));
        Set(vars, "HUDPoints.Nuts", Label(game, "Nuts"));
        Set(vars, "HUDPoints.Total", Label(game, "Total"));
        vars.handImage = UI("Hand", game).AddComponent<Image>();
        var pause = UI("HUD_Pause", ui);
        Btn(pause, "PlayBtn", hud.playHUD);
        var reward = UI("NutRewardPopup", ui);
        Set(hud, "_nutsContinueTimeout", Label(reward, "Countdown"));
        Set(hud, "ContinueScreen.Distancia", Label(reward, "Distance"));
        Set(hud, "ContinueScreen.Tuercas", Label(reward, "Nuts"));
        Set(hud, "ContinueScreen.Total", Label(reward, "Total"));
        // Three rows, Quest0 to Quest2, under the pause screen; the continue popup below gets its
        // own three.
        Set(vars, "ResumeQuest", Rows(pause, row => new UIGameVariables.ScoreQuest
        {
            QuestIcon = UI("Icon", row).AddComponent<Image>(), Description = Label(row, "Description"), Reward = Label(row, "Reward")
        }));
        Set(hud, "ContinueQuest", Rows(reward, row => new UIGameAnimatorCtr.ScoreQuest
        {
            QuestIcon = UI("Icon", row).AddComponent<Image>(), Description = Label(row, "Description"), Reward = Label(row, "Reward"),
            Progress = UI("Progress", row).AddComponent<Slider>(), ProgressText = Label(row, "ProgressText")
        }));
        // Both continue buttons live in the reward popup, but their references are kept by
        // UIGameVariables.
        vars.nutButton = Btn(reward, "NutButton", hud.NutRewardForContinue);
        vars.videoButton = Btn(reward, "VideoButton", hud.VideoRewardForContinue);
        var questPopup = UI("InGameQuest", ui);
        questPopup.AddComponent<UIQuestInGame>();
        Set(vars, "InGameQuest.Popup", questPopup);
        Set(vars, "InGameQuest.Description", Label(questPopup, "Description"));
        var tutorial = UI("Tutorial", ui).AddComponent<UITutorial>();
        tutorial.tutoData = Data<TutorialData>("tutorial");
        Btn(tutorial.gameObject, "Close", tutorial.Close);
        // ScreenKey is built with ScreenKeyLogic and receives the main camera further down, once
        // the camera exists.
        demo.ScreenKey = UI("ScreenKey", ui, typeof(ScreenKeyLogic));
        var keyClip = demo.ScreenKey.AddComponent<Animator>();
        // Unscaled time keeps the KeyFound clip playing while Time.timeScale is lowered or zero.
        keyClip.updateMode = AnimatorUpdateMode.UnscaledTime;
        // The 2 s clip fires EndAnimation at its last moment. The object stays inactive until it
        // is shown.
        keyClip.AddState("KeyFound", 2f).events.Add((2f, "EndAnimation", null));
        demo.ScreenKey.SetActive(false);
        demo.NewRecordText = UI("RecordPanel", ui, typeof(UIRecordPanel));
        var warning = UI("WarningAlien", ui).AddComponent<UIWarningAlien>();

        // Managers
        var nuts = Obj("recollectNuts").AddComponent<recollectNuts>();
        nuts.uiVariables = vars;
        demo.nutsManager = nuts;
        var magnetism = Obj("Magnetism").AddComponent<Magnetism>();
        var combos = Obj("ComboManager").AddComponent<ComboManager>();
        combos.data = Data<CombosData>("combos");
        // Two combo labels, each with a tag, a score and an icon.
        combos.combosName = new[] { ComboText(ui, "Combo0"), ComboText(ui, "Combo1") };
        Obj("ManagerPowerUps").AddComponent<ManagerPowerUps>();
        var running = Obj("ManagerCharacterRunning").AddComponent<ManagerCharacterRunning>();
        // Each runner spawns at its own offset: 80 for Pato, 110 for Elly and 60 for the key.
        running.patoRunning = Runner("RunnerPato", playerRunning.PR_PATO, 80);
        running.ellyRunning = Runner("RunnerElly", playerRunning.PR_ELLY, 110);
        running.keyRunning = Runner("RunnerKey", playerRunning.PR_KEY, 60);
        var meters = Obj("ManagerLevelMeters").AddComponent<ManagerLevelMeters>();
        // Three fixed levels end at 500, 1500 and 3000 meters; the single infinite entry is level
        // 4 with 1000.
        meters.MetersLevelFixed = new[] { Level(1, 500), Level(2, 1500), Level(3, 3000) };
        meters.MetersLevelInfinite = new[] { Level(4, 1000) };
        demo.levelMeters = meters;
        var sounds = Obj("ManagerCharactersSound", null, typeof(AudioSource)).AddComponent<ManagerCharactersSound>();
        var clip = new[] { new AudioClip { name = "voice" } };
        // The same one-clip array fills jump, ramp jump and landing for all three characters.
        sounds.pocoyo = sounds.pato = sounds.elly = new ManagerCharactersSound.CharacterSounds { jump = clip, jumpRamp = clip, landing = clip };
        var bullet = Obj("BulletTime").AddComponent<BulletTime>();
        var terrain = Obj("TerrainDisplayer").AddComponent<TerrainDisplayer>();

        // Camera rig and backgrounds
        var rig = Obj("CameraContainer");
        // One MovementCamera is shared by the HUD, the tutorial, DemoScene, ScreenKeyLogic, bullet
        // time and the car.
        var camera = rig.AddComponent<MovementCamera>();
        var cam = Obj("Main Camera", rig, typeof(Camera));
        cam.tag = "MainCamera";
        camera.cameraMain = cam.GetComponent<Camera>();
        camera.background1 = Obj("Background1", rig, typeof(MeshRenderer)).transform;
        camera.background2 = Obj("Background2", rig, typeof(MeshRenderer)).transform;
        camera.background1Speed = 1;
        camera.background2Speed = 0.5f;
        hud.cameraMain = tutorial.cameraMain = demo.cameraMain = camera;
        demo.ScreenKey.GetComponent<ScreenKeyLogic>().cameraMain = camera;
        hud.bulletTime = bullet;
        bullet.containerCamera = camera;
        var backgrounds = Obj("Backgrounds").AddComponent<MovementBackgrounds>();
        for (int i = 1; i <= 5; i++)
        {
            // Field names are built from the index, such as background3 and background3Speed.
            // Speeds run from 0.001 to 0.005.
            Set(backgrounds, "background" + i, Obj("Background" + i, backgrounds.gameObject, typeof(MeshRenderer)).transform);
            Set(backgrounds, "background" + i + "Speed", 0.001f * i);
        }

        // The car and its riders. The container faces +x, so the car's local yaw is 0 when it drives forward, and the intro
        // brings it in from 44 units behind.
        var container = Obj("CarContainer");
        // A yaw of 90 degrees turns local +z toward world +x, the direction the course runs.
        container.transform.rotation = Quaternion.Euler(0, 90, 0);
        var carGo = Obj("Car", container, typeof(Rigidbody), typeof(AudioSource));
        carGo.tag = "Player";
        var body = carGo.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1, 0);
        // The body box is 2 wide, 2 high and 3 long, centred 1 unit above the car's pivot, so its
        // base sits at the pivot.
        body.size = new Vector3(2, 2, 3);
        var car = carGo.AddComponent<MovementCar>();
        var riders = carGo.AddComponent<AnimatorCharacteres>();
        var intro = carGo.AddComponent<Animator>();
        // The intro plays for 3 s and then loops Drive. moveCameraIntro fires at 1 s and endIntro
        // at 2.9 s, just before the clip ends.
        intro.AddState("Intro", 3f, false, "Drive");
        intro.AddState("Drive", 1f, true);
        intro.AddEvent("Intro", 1f, "moveCameraIntro").AddEvent("Intro", 2.9f, "endIntro");
        car.carTransForm = carGo.transform;
        car.centerMass = Obj("CenterMass", carGo).transform;
        car.centerMass.localPosition = new Vector3(0, 1, 0);
        car.containerWheelColliders = Obj("WheelColliders", carGo).transform;
        // Order matters for the placement below. Indices 0 and 1 are the left side at x -0.9, and
        // even indices are the front at z 1. FrontLeft therefore sits at (-0.9, 0.5, 1) and
        // BackRight at (0.9, 0.5, -1).
        string[] wheels = { "FrontLeft", "BackLeft", "FrontRight", "BackRight" };
        for (int i = 0; i < 4; i++)
        {
            var wheel = Obj("Wheel" + wheels[i], car.containerWheelColliders.gameObject).AddComponent<WheelCollider>();
            wheel.transform.localPosition = new Vector3(i < 2 ? -0.9f : 0.9f, 0.5f, i % 2 == 0 ? 1 : -1);
            wheel.transform.localScale = new Vector3(0.5f, 1, 0.5f);
            // Field names are built from the wheel name, for example WheelFrontLeft, axisFrontLeft
            // and TransformFrontLeft.
            Set(car, "Wheel" + wheels[i], wheel);
            var axis = Obj("Axis" + wheels[i], carGo);
            Set(car, "axis" + wheels[i], axis.transform);
            Set(car, "Transform" + wheels[i], Obj("Tire", axis).transform);
        }
        car.aliensAnimation = Aliens(warning, camera);
        car.containerCamera = camera;
        camera.movementCar = car;
        camera.target = carGo.transform;
        car.terrain = terrain;
        // The magnet is a trigger sphere of radius 3 tagged Magnet. It starts inactive, like the
        // thrusters.
        car.gameObjectMagnet = Obj("Magnet", carGo, typeof(SphereCollider));
        car.gameObjectMagnet.tag = "Magnet";
        car.gameObjectMagnet.GetComponent<SphereCollider>().isTrigger = true;
        car.gameObjectMagnet.GetComponent<SphereCollider>().radius = 3;
        car.gameObjectMagnet.SetActive(false);
        car.Thrusters = Obj("Thrusters", carGo);
        car.Thrusters.SetActive(false);
        car.AudioCarrito = new AudioClip { name = "car" };
        car.AudioCarritoTurbo = new AudioClip { name = "car_turbo" };
        // Pocoyo is the only rider given the car reference. Each rider's animator comes from the
        // object that Rider creates.
        riders.pocoyo = Rider<PocoyoController>(carGo, "Pocoyo");
        riders.pocoyo.CarPocoyo = car;
        riders.pocoyo.PocoyoAnimator = riders.pocoyo.GetComponent<Animator>();
        riders.Pato = Rider<PatoController>(carGo, "Pato");
        riders.Pato.PatoAnimator = riders.Pato.GetComponent<Animator>();
        riders.Elly = Rider<EllyController>(carGo, "Elly");
        riders.Elly.EllyAnimator = riders.Elly.GetComponent<Animator>();
        riders.managerRunning = running;
        demo.car = carGo;
        // The game-over models wait inactive under its animation, which shows the chosen car and the riders aboard.
        demo.gameOverAnimation = Obj("GameOverAnimation");
        demo.carSelectList = new List<GameObject>();
        for (int i = 0; i < 8; i++) demo.carSelectList.Add(Obj("GameOverCar" + i, demo.gameOverAnimation));
        demo.gameOverPato = Obj("GameOverPato", demo.gameOverAnimation);
        demo.gameOverElly = Obj("GameOverElly", demo.gameOverAnimation);
        // Enumerating the transform visits each direct child, so every model starts hidden, and
        // then the container is hidden too.
        foreach (Transform model in demo.gameOverAnimation.transform) model.gameObject.SetActive(false);
        demo.gameOverAnimation.SetActive(false);
        demo.nutParticles = Obj("NutParticles").AddComponent<ParticleSystem>();
        demo.NewRecordSignal = Obj("RecordSignal");

        // The course is laid out before Fill runs. Fill covers only the listed roots and touches
        // only references still null.
        Course();
        foreach (var go in new[] { ui, carGo, rig, running.gameObject, combos.gameObject, bullet.gameObject })
            Fill(go);
    }

    /// <summary>
    /// removeTimer steps up from the duration, so 8 gives 8 to 12 and -1 gives -1 to 3. Every
    /// power-up gets the same spawn times and positions. modifications sets only minSpeed.
    /// </summary>
    static DataGame.PowerUpBase PowerUp(DataGame.powerUpType type, float time, float speed) => new DataGame.PowerUpBase
    {
        Id = type.ToString(), type = type, timer = time,
        removeTimer = new float[] { time, time + 1, time + 2, time + 3, time + 4 },
        spawnTimer = new float[] { 12, 10, 8, 6, 4 },
        spawnPosition = new float[] { 60, 80 },
        bulletTime = new float[] { 0.5f, 0.4f, 0.3f },
        prefabObj = Loop.MakePrefab(Obj("PowerUp_" + type)),
        modifications = new DataGame.BaseData { minSpeed = speed }
    };

    /// <summary>
    /// Always makes three rows, Quest0 to Quest2, under the parent.
    /// </summary>
    static T[] Rows<T>(GameObject parent, System.Func<GameObject, T> row)
    {
        var rows = new T[3];
        for (int i = 0; i < 3; i++) rows[i] = row(UI("Quest" + i, parent));
        return rows;
    }

    static DemoScene.TypeMetersLevel Level(int level, int meters) => new DemoScene.TypeMetersLevel { level = level, meters = meters };

    static comboTextBehaviour ComboText(GameObject ui, string name)
    {
        var go = UI(name, ui);
        var combo = go.AddComponent<comboTextBehaviour>();
        combo.mainText = Label(go, "Tag");
        combo.mainText.gameObject.AddComponent<Outline>();
        combo.scoreText = Label(go, "Score");
        UI("Icon", combo.scoreText.gameObject, typeof(Image));
        return combo;
    }

    /// <summary>
    /// Each rider sits 1.5 above the car's pivot. Only the two states whose names start with
    /// "Iddle" loop.
    /// </summary>
    static T Rider<T>(GameObject car, string name) where T : Component
    {
        var go = Obj(name, car, typeof(Animator));
        go.transform.localPosition = new Vector3(0, 1.5f, 0);
        var animator = go.GetComponent<Animator>();
        foreach (var state in new[] { "Iddle", "IddleBack", "Jump_Standard", "Jump_B_Standard", "Pose", "Crash" })
            animator.AddState(state, 1f, state.StartsWith("Iddle"));
        // Each transition maps a parameter name and a bool value to a state. Jump and Crash set to
        // false both return to Iddle.
        animator.AddTransition("Jump", true, "Jump_Standard").AddTransition("Jump", false, "Iddle")
                .AddTransition("Back", true, "IddleBack").AddTransition("Front", true, "Iddle")
                .AddTransition("Pose", true, "Pose").AddTransition("Crash", true, "Crash").AddTransition("Crash", false, "Iddle");
        // Pose is given Iddle as its next state, so the pose plays once and then returns to idle.
        animator.states.Find(s => s.name == "Pose").next = "Iddle";
        return go.AddComponent<T>();
    }

    static MovementCharacterRunning Runner(string name, playerRunning player, float offset)
    {
        // Runners are trigger boxes tagged "character" and start inactive, so they appear only
        // once ManagerCharacterRunning places them.
        var go = Obj(name, null, typeof(BoxCollider), typeof(MeshRenderer));
        go.tag = "character";
        go.GetComponent<BoxCollider>().isTrigger = true;
        var animator = Obj("Model", go).AddComponent<Animator>();
        animator.AddState("Run", 1f, true);
        var runner = go.AddComponent<MovementCharacterRunning>();
        runner.player = player;
        runner.offsetCreation = offset;
        go.SetActive(false);
        return runner;
    }

    static MovementAliens Aliens(UIWarningAlien warning, MovementCamera camera)
    {
        var go = Obj("Aliens", null, typeof(BoxCollider));
        go.tag = "Aliens";
        // Placed at x -60, behind the car's start on the +x course.
        go.transform.position = new Vector3(-60, 3, 0);
        var box = go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 6, 4);
        var aliens = go.AddComponent<MovementAliens>();
        aliens.warningScript = warning;
        aliens.cameraScript = camera;
        aliens.particles = Obj("Particles", go);
        Obj("Alien01", aliens.particles).AddComponent<ParticleSystem>();
        return aliens;
    }

    /// <summary>
    /// Every course piece is on the terrain layer with a tag that tells the car what it touched.
    /// </summary>
    static GameObject Box(string name, string tag, Vector3 center, Vector3 size, bool trigger = false, GameObject parent = null)
    {
        var go = Obj(name, parent);
        go.tag = tag;
        go.layer = Terrain;
        go.transform.position = center;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    // The course: ground to x = 6000, an obstacle at 400, a ramp of steps ending in an endRamps
    // block at 500, a rope at 800, mud at 2000, nuts every 20 units from 30 on between them, and
    // a row of high nuts from 910.
    static void Course()
    {
        // Centred at 2950 and 6100 wide, the ground spans x -100 to 6000, with its top surface at
        // y 0.
        Box("Ground", "floor", new Vector3(2950, -5, 0), new Vector3(6100, 10, 200));
        for (int i = 0; i < 5; i++)
            Box("Ramp" + i, "ramps", new Vector3(470 + i * 5, 0.3f * (i + 1) - 0.5f, 0), new Vector3(5, 1, 10));
        Box("EndRamp", "endRamps", new Vector3(497.5f, 1.3f, 0), new Vector3(5, 1, 10));
        // The rope spans x 800 to 840, 0.6 high. Its mesh collider child is disabled, so only the
        // box collides.
        var rope = Box("pref_rope", "rope", new Vector3(820, 0.3f, 0), new Vector3(40, 0.6f, 4));
        Obj("cube_rope", rope).AddComponent<MeshCollider>().enabled = false;
        // The pool covers 2000 to 2040 with its top at 0.05. The trigger Mud box above it reaches
        // up to 2.
        var pool = Box("pool", "pool", new Vector3(2020, -0.45f, 0), new Vector3(40, 1, 10));
        Box("Mud", "pool", new Vector3(2020, 1, 0), new Vector3(40, 2, 10), true, pool);
        var obstacle = Box("obstacle", "obstacle", new Vector3(400, 1, 0), new Vector3(1, 2, 10), true);
        var objects = obstacle.AddComponent<Objects>();
        objects.containerObjects = Obj("Trunk", obstacle);
        objects.particles = Obj("Particles", obstacle).AddComponent<ParticleSystem>();
        // && binds tighter than ||, so the gaps fall over the ramp and rope (450 to 850) and the
        // mud (1990 to 2050). For example, 430 and 870 get nuts, while 450 and 1990 do not.
        for (int x = 30; x < 3000; x += 20)
            if (x < 450 || x > 850 && x < 1990 || x > 2050) Nut(x, 1);
        // Out of the car's reach: only the magnet pulls these.
        for (int x = 910; x < 1900; x += 40) Nut(x, 7);
    }

    /// <summary>
    /// A nut is a trigger box carrying CoinPickup, placed at the given x and height on z 0.
    /// </summary>
    static void Nut(float x, float y)
    {
        var nut = Obj("pref_Nut", null, typeof(BoxCollider));
        nut.transform.position = new Vector3(x, y, 0);
        nut.GetComponent<BoxCollider>().isTrigger = true;
        nut.AddComponent<CoinPickup>();
    }
}
