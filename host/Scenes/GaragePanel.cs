// The garage panel of the menu (and of the workshop's cars tab): UIGarage turning a carousel of
// eight cars, one UICarSelected each (the starting cart, then the seven chest cars), the skill box,
// the pieces bar and the buttons.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class GaragePanel
{
    static readonly string[] Cars = { "Cart", "Logmobile", "Vamoosh", "RaceCart", "Buggy", "Roberto", "LeaCart", "GoldenCart" };
    static readonly string[] Skills = { "Speed", "Jump", "Nuts", "Tricks", "Acceleration", "Rotation", "Mud" };
    // Each car's stars, one digit per skill in the order above.
    static readonly string[] Stars = { "2222222", "3222132", "4312322", "4233413", "3424233", "3343342", "4434434", "5545545" };

    public static GameObject Build(GameObject canvas)
    {
        var panel = UI("Garage", canvas);
        var g = Obj("Carousel", panel).AddComponent<UIGarage>();
        g.chestdata = Data<ChestData>("chest");
        g.cars = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < Cars.Length; i++)
        {
            var car = Obj(Cars[i], g.gameObject).AddComponent<UICarSelected>();
            car.index = i - 1;
            int[] n = System.Array.ConvertAll(Stars[i].ToCharArray(), c => c - '0');
            car.speed = n[0]; car.jump = n[1]; car.nuts = n[2]; car.tricks = n[3];
            car.acceleration = n[4]; car.speedRotation = n[5]; car.speedOutMud = n[6];
            g.cars.Add(car.gameObject);
        }

        g.skillBox = UI("SkillBox", panel, typeof(CanvasGroup));
        Label(UI("name", g.skillBox), "Text");
        var box = UI("box", g.skillBox);
        foreach (string skill in Skills)
        {
            var row = UI(skill, box);
            MenuScene.Tr(row, "label", "Garage" + skill);
            Label(row, "line");
            var stars = UI("starContainer", row);
            for (int s = 0; s < 5; s++) UI("Star" + s, stars, typeof(Image));
        }

        g.progressBar = UI("ProgressBar", panel, typeof(Image));
        g.bar = UI("Bar", g.progressBar, typeof(Image));
        ((RectTransform)g.bar.transform).sizeDelta = new Vector2(200, 20);
        g.percentageValue = Label(g.progressBar, "Value");
        g.panelUnavailable = UI("Unavailable", panel, typeof(Image));
        g.leftButton = Btn(panel, "Left", g.pressLeftButton);
        g.rightButton = Btn(panel, "Right", g.pressRightButton);
        g.useButton = Btn(panel, "Use", g.buyCar);
        g.playButton = Btn(panel, "Play", g.playCar);
        Btn(panel, "Chest", g.OpenChest);
        return panel;
    }
}
