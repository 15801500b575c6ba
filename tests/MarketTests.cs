/*
 * Checks the market, reached through the chest path: without approval a purchase fails, credits
 * nothing and restore is refused; with StoreController.approveForTest set, three purchases made in
 * an in-process GameHost are credited and written to the save.
 */
using System.IO;
using UnityEngine.Purchasing;
using Xunit;

public class MarketTests
{
    /// <summary>
    /// The chest path, then GoMarket and a 0.2 second wait.
    /// </summary>
    const string ToMarket = ChestTests.ToChest + "; call UIChestCtrl.GoMarket; wait 0.2";

    [Fact]
    public void UnpaidPurchaseCreditsNothingAndRestoreIsNotSupported()
    {
        string dir = HostRun.NewData();
        string output = HostRun.Run(ToMarket + "; call UIMarketVariables.BuyProductID nuts_1; " +
            "call UIMarketVariables.purchasedProductFromIAP nuts_1; call UIMarketVariables.RestorePurchases; texts", dir);
        foreach (string id in new[] { "nuts_1", "nuts_2", "nuts_3", "keys_1", "keys_2", "full_game" })
            Assert.Contains("Description: " + id, output);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'nuts_1', PurchaseFailureReason: PaymentDeclined", output);
        // The host refuses a direct call of purchasedProductFromIAP and prints this line, which is
        // why the nuts stay at 0.
        Assert.Contains("call: UIMarketVariables.purchasedProductFromIAP is called only by the store or the ad service", output);
        Assert.Contains("Canvas/Nuts: 0", output);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", output);
    }

    [Fact]
    public void ApprovedPurchasesCreditNutsKeysAndTheGameAndSave()
    {
        string dir = ChestTests.Seed(s => { });
        // approveForTest is static, so it is reset in finally; the asserts after that read the
        // save.json that the in-process host wrote into Seed's folder.
        StoreController.approveForTest = true;
        try
        {
            var host = new GameHost();
            host.Start();
            foreach (string c in (ToMarket + "; call UIMarketVariables.BuyProductID nuts_2; call UIMarketVariables.BuyProductID keys_1; " +
                "call UIMarketVariables.BuyProductID full_game").Split("; ")) host.Run(c);
        }
        finally
        {
            StoreController.approveForTest = false;
        }
        Assert.Equal(5000, HostRun.Save(dir).player_nuts);
        Assert.Equal(10, HostRun.Save(dir).keys);
        Assert.True(HostRun.Save(dir).isGameBought);
    }
}
