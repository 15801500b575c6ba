// The Test scene, built as the editor's scene would hold it: the game's test components with their
// inspector values, the HUD with its in-game quest popup, the achievement banner and the profiler overlay.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the Test scene in code. It creates a tagged main camera at z = -10, standalone test
/// components with inspector-like values, and a set of inactive car objects. It then builds a
/// canvas holding the video reward, the car chooser, the HUD with its in-game quest popup, two
/// combo texts and the achievement banner. Components are linked by direct assignment, as when the
/// HUD is handed to the nut collector. Fill runs on the canvas last, after every child exists.
/// </summary>
public static class TestScene
{
    public static void Build()
    {
        var camera = Obj("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // This call is made only for its effect, and the returned instance is not kept.
        SProfilerManager.GetInstance();

        var compras = Obj("PruebaCompras").AddComponent<pruebaCompras>();
        compras.turboLevel = 2;
        compras.magnetLevel = 1;
        Obj("PruebaGoogleAds").AddComponent<pruebaGoogleAds>();
        Obj("PruebaSonido").AddComponent<pruebaSonido>().MetersLevelFixed = new[]
        {
            new pruebaSonido.TypeMetersLevel { level = 1, meters = 0 },
            new pruebaSonido.TypeMetersLevel { level = 2, meters = 500 },
            new pruebaSonido.TypeMetersLevel { level = 3, meters = 2000 },
        };
        var ease = Obj("SItweenEase").AddComponent<SItweenEase>();
        ease.m_EaseType = SItweenEase.EaseType.ET_CUBIC;
        ease.m_TimeToFinish = 1f;
        Obj("Flare", null, typeof(MeshRenderer), typeof(FlareLookAt)).transform.position = new Vector3(5, 0, 10);
        Obj("Particles", null, typeof(ParticleSystem), typeof(ParticaleAnimator));

        var cars = Obj("Cars").AddComponent<CarSelect>();
        // One child is added under Cars for each name in CarSelect.Cars, in the order
        // Enum.GetNames returns them, so carSelectList index i matches the i-th name.
        foreach (var car in System.Enum.GetNames(typeof(CarSelect.Cars)))
        {
            cars.carSelectList.Add(Obj(car, cars.gameObject));
            // Index ^1 is the object just added, so every car starts inactive.
            cars.carSelectList[^1].SetActive(false);
        }

        var canvas = UI("Canvas", null, typeof(Canvas));
        var reward = UI("VideoReward", canvas).AddComponent<videoReward>();
        reward.timer = Label(reward.gameObject, "Timer");
        Btn(reward.gameObject, "Launch", reward.launch);

        var choose = UI("ChooseCar", canvas).AddComponent<chooseCar>();
        choose.textChoose = Label(choose.gameObject, "Number", "3");
        Btn(choose.gameObject, "Choose", choose.setCar);

        var hud = UI("HUD", canvas).AddComponent<UIGameVariables>();
        hud._questData = Data<QuestData>("ui/quest");
        var questPopup = UI("InGameQuest", canvas);
        questPopup.AddComponent<UIQuestInGame>();
        // The popup and its Description label go into the HUD's InGameQuest fields by path, and
        // the popup also carries its own UIQuestInGame.
        Set(hud, "InGameQuest.Popup", questPopup);
        Set(hud, "InGameQuest.Description", Label(questPopup, "Description"));
        // The nut collector holds a reference to this same UIGameVariables instance.
        Obj("Nuts").AddComponent<recollectNuts>().uiVariables = hud;
        var combos = UI("Combos", canvas).AddComponent<ComboManager>();
        combos.data = Data<CombosData>("combos");
        // The array is sized to the two texts made below. Each text has an outlined Tag label and
        // a Score label with a Nut image child.
        combos.combosName = new comboTextBehaviour[2];
        for (int i = 0; i < 2; i++)
        {
            var text = combos.combosName[i] = UI("ComboText" + i, combos.gameObject).AddComponent<comboTextBehaviour>();
            text.mainText = Label(text.gameObject, "Tag");
            text.mainText.gameObject.AddComponent<Outline>();
            text.scoreText = Label(text.gameObject, "Score");
            UI("Nut", text.scoreText.gameObject).AddComponent<Image>();
        }
        Btn(combos.gameObject, "Prueba", combos.prueba);

        var banner = UI("Achievement", canvas).AddComponent<AchievementManager>();
        // The banner's hide delay is 3 s.
        banner.hideAchievementSeconds = 3f;
        // There are two entries: "500 m" with 50 coins and 1 iteration for DISTANCE_500, and "10 x
        // 360" with 200 coins and 10 iterations for TURN_360_X10.
        banner.achievementArray = new[]
        {
            new AchievementManager.AchievementData { title = "500 m", valueCoins = 50, iterations = 1, achievement = AchievementManager.AchievementList.DISTANCE_500 },
            new AchievementManager.AchievementData { title = "10 x 360", valueCoins = 200, iterations = 10, achievement = AchievementManager.AchievementList.TURN_360_X10 },
        };
        Fill(canvas);
    }
}
