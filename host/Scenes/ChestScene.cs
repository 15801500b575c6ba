// The Chest scene, built as the editor's scene would hold it: the tutorial card, then the canvas
// with UIChestCtrl, its animator (open/close clip per chest, ending in endedAnim), the scrolled row
// of five chest cards and the dealt cards of CardManager.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the Chest scene, creating each object and wiring it straight to UIChestCtrl.
/// </summary>
public static class ChestScene
{
    public static void Build()
    {
        // The tutorial comes first so that its Start has set UITutorial.instance before the chest's.
        WorkshopScene.Tutorial(UI("TutorialCanvas", null, typeof(Canvas)));

        var canvas = UI("Canvas", null, typeof(Canvas));
        var anim = canvas.AddComponent<Animator>();
        // Idle plus two 0.5 s states per chest, "OpenChest0k" and "OpenChest0k 0" for k from 1 to
        // 5: ten clips, each firing endedAnim at 0.5 s, its last moment.
        anim.AddState("Idle");
        for (int k = 1; k <= 5; k++)
            foreach (string state in new[] { "OpenChest0" + k, "OpenChest0" + k + " 0" })
                anim.AddEvent(anim.AddState(state, 0.5f).name, 0.5f, "endedAnim");
        var ctrl = canvas.AddComponent<UIChestCtrl>();
        ctrl.data = Data<ChestData>("chest");
        ctrl.KeyCounter = Label(canvas, "Keys");
        ctrl.NutCounter = Label(canvas, "Nuts");
        Btn(canvas, "Back", ctrl.GoBack);
        Btn(canvas, "Market", ctrl.GoMarket);
        ctrl.clockImages = new Sprite[7];
        // Loads sprites ui/clock0 to ui/clock6; a resource that is not found leaves a null slot.
        for (int k = 0; k < 7; k++) ctrl.clockImages[k] = Resources.Load<Sprite>("ui/clock" + k);

        // The content is 2000 wide inside a 1280 viewport with vertical scrolling off, so the row
        // scrolls only sideways. ensureVisible is handed to the controller.
        var scroll = UI("Scroll", canvas, typeof(ScrollRect));
        var view = UI("Viewport", scroll);
        ((RectTransform)view.transform).sizeDelta = new Vector2(1280, 600);
        var content = UI("Content", view);
        ((RectTransform)content.transform).sizeDelta = new Vector2(2000, 600);
        var sr = scroll.GetComponent<ScrollRect>();
        sr.content = (RectTransform)content.transform;
        sr.viewport = (RectTransform)view.transform;
        sr.vertical = false;
        ctrl.ensureVisible = scroll.AddComponent<ScrollRectEnsureVisible>();

        for (int i = 0; i < 5; i++)
        {
            // n copies i so that each lambda keeps its own chest index. The loop variable is
            // shared, so capturing it would give every button the value 5.
            int n = i;
            var box = UI("Chest" + (i + 1), content);
            var rt = (RectTransform)box.transform;
            rt.sizeDelta = new Vector2(380, 600);
            // The x positions are -800, -400, 0, 400 and 800. Cards 380 wide leave a 20-unit gap
            // between neighbours.
            rt.anchoredPosition = new Vector2(400 * i - 800, 0);
            var time = UI("Time", box);
            var open = UI("Open", box);
            var nuts = Btn(open, "Nuts", ctrl.OpenChestNow);
            var shadow = UI("Shadow", box).AddComponent<Image>();
            var key = Btn(box, "Key", () => ctrl.UseKeyWithChest(n)).gameObject;
            MenuScene.Tr(key, "Text", "ChestUseKey");
            // chests is not created here, so this assumes UIChestCtrl already holds an array with
            // at least five slots.
            ctrl.chests[i] = new UIChestCtrl.ChestCard
            {
                Box = rt,
                particlesObject = UI("Particles", box),
                chestImage = Btn(box, "Chest", () => ctrl.toggleChest(n)).GetComponent<Image>(),
                chestClose = Resources.Load<Sprite>("ui/chest_close"),
                chestOpen = Resources.Load<Sprite>("ui/chest_open"),
                CardNumbers = Label(box, "Cards"),
                Title = Label(box, "Title"),
                TimeObject = time,
                Timer = Label(time, "Timer"),
                keyButton = key,
                OpenButton = open,
                VideoButton = Btn(open, "Video", ctrl.Accelerate30Minutes),
                NutsButton = nuts,
                NutsButtonText = Label(nuts.gameObject, "Price"),
                Shadow = shadow,
                ShadowText = Label(shadow.gameObject, "Text"),
                Clock = UI("Clock", box).AddComponent<Image>(),
                NoKeysMsg = MenuScene.Tr(box, "NoKeys", "ChestNoKeys").gameObject,
                ExplosionChest = UI("Explosion", box)
            };
        }

        // The dealt-card button hosts CardManager, and a click calls tapCard. It starts inactive
        // until the controller shows it.
        var cards = Btn(canvas, "Cards");
        ctrl.cardMng = cards.gameObject.AddComponent<CardManager>();
        cards.onClick.AddPersistentListener(ctrl.cardMng.tapCard);
        ctrl.cardMng.NutSprite = Resources.Load<Sprite>("ui/nut");
        ctrl.cardMng.cardFace = UI("Face", cards.gameObject).AddComponent<Image>();
        ctrl.cardMng.cardPieces = Label(cards.gameObject, "Pieces");
        cards.gameObject.SetActive(false);
    }
}
