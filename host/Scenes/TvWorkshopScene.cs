// The tvOS Workshop scene, built as the editor's scene would hold it: the grid and the detail panel
// of tvOS_UIWorkshopVariables, each with its back button, and the event system that holds the focus.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the tvOS Workshop scene in code. It creates an EventSystem and a Workshop root under
/// UI/Canvas that holds tvOS_UIWorkshopVariables and an animator set up by WorkshopScene.Animator.
/// Under the root go a grid of one button per WorkshopScene.Cells name, the detail panel, and grid
/// and panel back buttons that both call BackButtonAction. Each cell button's listeners run in a
/// fixed order: SetupWorkshopPanel with its index, toggleWorkshopGrid, toggleWorkshopPanel, then
/// soundButton. The arrays, ticks and event system are written into the component at the end.
/// </summary>
public static class TvWorkshopScene
{
    public static void Build()
    {
        var events = Obj("EventSystem").AddComponent<EventSystem>();
        var root = UI("Workshop", UI("Canvas", UI("UI"), typeof(Canvas)));
        var w = root.AddComponent<tvOS_UIWorkshopVariables>();
        WorkshopScene.Animator(root.AddComponent<Animator>());
        Set(w, "Workshop_NutNumbers", Label(root, "Nuts"));

        var grid = UI("Grid", root);
        var items = new tvOS_UIWorkshopVariables.WorkshopItem[4];
        var ticks = new GameObject[2];
        // Cells holds six names. Indices 0 to 3 become WorkshopItem entries with start and arrow
        // images, while 4 (Elly) and 5 (Pato) get only a Tick, stored in ticks[0] and ticks[1].
        for (int i = 0; i < WorkshopScene.Cells.Length; i++)
        {
            // The copy gives each click lambda its own index; capturing i directly would pass 6
            // from every button.
            int cell = i;
            var b = Btn(grid, WorkshopScene.Cells[i], () => w.SetupWorkshopPanel(cell));
            b.onClick.AddPersistentListener(w.toggleWorkshopGrid);
            b.onClick.AddPersistentListener(w.toggleWorkshopPanel);
            b.onClick.AddPersistentListener(w.soundButton);
            MenuScene.Tr(b.gameObject, "Title", "Workshop" + WorkshopScene.Cells[i]);
            if (i < 4) items[i] = new tvOS_UIWorkshopVariables.WorkshopItem { Background = b.GetComponent<Image>(), Start = UI("Start", b.gameObject).AddComponent<Image>(), Arrow = UI("Arrow", b.gameObject).AddComponent<Image>() };
            else ticks[i - 4] = UI("Tick", b.gameObject, typeof(Image));
        }
        // The grid and panel back buttons are separate objects, but both call BackButtonAction.
        w._WorkshopGridBackButton = Btn(root, "GridBack", w.BackButtonAction).gameObject;

        var panel = UI("Panel", root);
        // The buy button plays the buy animation first, then calls upgradePowerUp.
        var buy = Btn(panel, "BuyButton", w.playBuyAnimation);
        buy.onClick.AddPersistentListener(w.upgradePowerUp);
        Set(w, "Worshop_Panel", new tvOS_UIWorkshopVariables.WorkshopPanel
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
            MarketButton = Btn(panel, "MarketButton", w.GetNutsAction),
        });
        w._WorkshopPanelBackButton = Btn(root, "PanelBack", w.BackButtonAction).gameObject;

        w._workshopData = Data<WorkshopData>("ui/workshop");
        Set(w, "Workshop_Item", items);
        Set(w, "EllyTick", ticks[0]);
        Set(w, "PatoTick", ticks[1]);
        Set(w, "eventSystem", events);
        w._WorkshopGrid = grid;
        w._WorkshopPanel = panel;
        Fill(root);
    }
}
