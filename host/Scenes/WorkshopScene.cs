// The Workshop scene, built as the editor's scene would hold it: the grid of four power-ups and two
// helpers, the detail panel, the cars tab with the garage, and the tutorial card.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the Workshop scene in code and shares Cells and Animator with the tvOS workshop. Build
/// first creates the two backgrounds, the filled garage and the tutorial card, then the Workshop
/// root with UIWorkshopVariables and its animator. It adds the header buttons, the grid of cell
/// buttons and the detail panel, and finally assigns all of these, plus the containers and
/// backgrounds, into the component. Each cell button's listeners run in a fixed order:
/// SetupWorkshopPanel with its index, toggleWorkshopGrid, toggleWorkshopPanel, then soundButton.
/// </summary>
public static class WorkshopScene
{
    /// <summary>
    /// Order matters here. A name's index is what its cell passes to SetupWorkshopPanel, the first
    /// four names get WorkshopItem entries, the last two are the helpers, and each title key is
    /// "Workshop" plus the name, for example WorkshopMagnet.
    /// </summary>
    public static readonly string[] Cells = { "Turbo", "BulletTime", "StartTurbo", "Magnet", "Elly", "Pato" };

    public static void Build()
    {
        var canvas = UI("Canvas", UI("UI"), typeof(Canvas));
        var backgroundCars = UI("BackgroundCars", canvas, typeof(Image));
        var backgroundWorkshop = UI("BackgroundWorkshop", canvas, typeof(Image));
        // Before the workshop, so the garage and the tutorial start before UIWorkshopVariables.Start
        // hides the one and opens the other.
        var garageCars = UI("GarageCars", canvas);
        // The garage object returned by Build is not kept. garageCars itself is filled here,
        // separately from the root filled at the end, and later becomes GarageCarsContainer.
        GaragePanel.Build(garageCars);
        Fill(garageCars);
        Tutorial(canvas);

        var root = UI("Workshop", canvas);
        var w = root.AddComponent<UIWorkshopVariables>();
        Animator(root.AddComponent<Animator>());
        var header = UI("Header", root);
        Btn(header, "Back", w.BackButtonAction);
        Btn(header, "GetNuts", w.GetNutsAction).onClick.AddPersistentListener(w.soundNutsButton);
        Btn(header, "WorkshopTab", w.ShowWorkshopContainer).onClick.AddPersistentListener(w.soundNextButton);
        Btn(header, "CarsTab", w.ShowCarContainer).onClick.AddPersistentListener(w.soundNextButton);

        var container = UI("WorkshopContainer", root);
        var grid = UI("Grid", container);
        var items = new UIWorkshopVariables.WorkshopItem[4];
        var helpers = new GameObject[4]; // Elly's and Pato's ticks, then their arrows
        // For i = 4 (Elly), the tick goes to helpers[0] and the arrow to helpers[2]; for i = 5
        // (Pato), they go to helpers[1] and helpers[3]. The four power-up cells reuse their arrow
        // as WorkshopItem.Arrow.
        for (int i = 0; i < Cells.Length; i++)
        {
            // The copy is needed because the for loop's i is shared by every lambda; without it,
            // each cell would pass 6.
            int cell = i;
            var b = Btn(grid, Cells[i], () => w.SetupWorkshopPanel(cell));
            b.onClick.AddPersistentListener(w.toggleWorkshopGrid);
            b.onClick.AddPersistentListener(w.toggleWorkshopPanel);
            b.onClick.AddPersistentListener(w.soundButton);
            MenuScene.Tr(b.gameObject, "Title", "Workshop" + Cells[i]);
            var arrow = UI("Arrow", b.gameObject, typeof(Image));
            if (i < 4) items[i] = new UIWorkshopVariables.WorkshopItem { Background = b.GetComponent<Image>(), Start = UI("Start", b.gameObject).AddComponent<Image>(), Arrow = arrow.GetComponent<Image>() };
            else { helpers[i - 4] = UI("Tick", b.gameObject, typeof(Image)); helpers[i - 2] = arrow; }
        }

        var panel = UI("Panel", container);
        var buy = Btn(panel, "BuyButton", w.playBuyAnimation);
        buy.onClick.AddPersistentListener(w.upgradePowerUp);
        Set(w, "Worshop_Panel", new UIWorkshopVariables.WorkshopPanel
        {
            Title = Label(panel, "Title"),
            PowerImage = UI("PowerImage", panel).AddComponent<Image>(),
            CharacterImage = UI("CharacterImage", panel).AddComponent<Image>(),
            TimerImage = UI("TimerImage", panel).AddComponent<Image>(),
            Description = Label(panel, "Description"),
            StartImage = UI("StartImage", panel).AddComponent<Image>(),
            BuyNuts = Label(buy.gameObject, "Nuts"),
            BuyButton = buy,
            Character = UI("Character", panel),
        });

        Set(w, "Workshop_NutNumbers", Label(header, "Nuts"));
        w.Workshop_KeyNumbers = Label(header, "Keys");
        w._workshopData = Data<WorkshopData>("ui/workshop");
        Set(w, "Workshop_Item", items);
        Set(w, "EllyTick", helpers[0]);
        Set(w, "PatoTick", helpers[1]);
        Set(w, "EllyArrow", helpers[2]);
        Set(w, "PatoArrow", helpers[3]);
        w._WorkshopGrid = grid;
        w._WorkshopPanel = panel;
        w.WorkshopContainer = container;
        // CarsContainer is an empty child of root, while the garage lives in garageCars under the
        // canvas, outside root.
        w.CarsContainer = UI("CarsContainer", root);
        w.BackgroundCarsContainer = backgroundCars;
        w.BackgroundWorkshop = backgroundWorkshop;
        w.GarageCarsContainer = garageCars;
        Fill(root);
    }

    // The pulpo, Elly and Pato clips; their events chain idle and blink, and the end of a buy clip
    // redraws the open cell.
    public static void Animator(Animator a)
    {
        // Each blink clip ends by calling the idle method and each idle clip ends by calling the
        // blink method, so pulpo and elly cycle between 0.5 s of blink and 2 s of idle.
        a.AddState("pulpo_blink", 0.5f); a.AddEvent("pulpo_blink", 0.5f, "pulpoIdle");
        a.AddState("pulpo_idle", 2); a.AddEvent("pulpo_idle", 2, "pulpoBlink");
        // The working and select clips end by passing -1 rather than a cell index.
        a.AddState("pulpo_working", 1.5f); a.AddEvent("pulpo_working", 1.5f, "SetupWorkshopPanel", -1);
        a.AddState("elly_blink", 0.5f); a.AddEvent("elly_blink", 0.5f, "ellyIdle");
        a.AddState("elly_idle", 2); a.AddEvent("elly_idle", 2, "ellyBlink");
        a.AddState("elly_select", 1); a.AddEvent("elly_select", 1, "SetupWorkshopPanel", -1);
        // pato_idle gets a true third argument and no event, and Pato has no blink clip to chain
        // to.
        a.AddState("pato_idle", 2, true);
        a.AddState("pato_select", 1); a.AddEvent("pato_select", 1, "SetupWorkshopPanel", -1);
    }

    // The tutorial card: it opens over the screen and closes on a tap.
    public static UITutorial Tutorial(GameObject canvas)
    {
        // The tutorial data asset and the text and image slots are set on UITutorial. The shadow
        // is a separate sibling under the canvas, not a child of the card.
        var card = UI("Tutorial", canvas, typeof(Image));
        var t = card.AddComponent<UITutorial>();
        t.tutoData = Data<TutorialData>("tutorial");
        t.UpperText = Label(card, "UpperText");
        t.MiddleImage = UI("MiddleImage", card).AddComponent<Image>();
        t.BottomText = Label(card, "BottomText");
        t.shadow = UI("Shadow", canvas, typeof(Image));
        card.AddComponent<Button>().onClick.AddPersistentListener(t.Close);
        return t;
    }
}
