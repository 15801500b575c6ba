// The Market scene, built as the editor's scene would hold it: UIMarketVariables with its six items,
// whose ids are the products the store object of the first scene is configured with.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class MarketScene
{
    public static void Build()
    {
        var canvas = UI("Canvas", null, typeof(Canvas));
        var market = canvas.AddComponent<UIMarketVariables>();
        string[] ids = StartScene.Consumables.Concat(StartScene.NonConsumables).ToArray();
        int[] nuts = { 1000, 5000, 15000, 0, 0, 0 };
        int[] keys = { 0, 0, 0, 5, 15, 0 };
        var items = new UIMarketVariables.MarketItem[6];
        for (int i = 0; i < 6; i++)
        {
            string id = ids[i];
            var item = Btn(canvas, "Item" + i, () => market.BuyProductID(id)).gameObject;
            items[i] = new UIMarketVariables.MarketItem
            {
                id = id, Description = Label(item, "Description"), Price = Label(item, "Price"),
                Nuts = nuts[i], Keys = keys[i], Event = "Market_" + id
            };
        }
        Set(market, "Market_Item", items);
        Set(market, "Market_NutNumbers", Label(canvas, "Nuts"));
        Set(market, "Market_KeyNumbers", Label(canvas, "Keys"));
        Btn(canvas, "Restore", market.RestorePurchases);
        Btn(canvas, "Back", market.loadMainMenuScene);
    }
}
