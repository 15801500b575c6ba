/*
 * Runs the in-app store screen. Start fills each configured MarketItem row from the matching store
 * product's localized title and price, then registers this screen with Purchaser so completed
 * purchases call purchasedProductFromIAP; OnDestroy clears that registration. A purchase grants
 * nuts, or else keys, or else marks the game bought, and then saves. Escape or loadMainMenuScene
 * saves and returns to the previous scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Firebase.Analytics;

public class UIMarketVariables : MonoBehaviour {
	
	[System.Serializable]
	public struct MarketItem{
		public string id;
		public Text Description;
		public Text Price;
		
		public int Nuts;
		public int Keys;
		public string Event;
	};
	
	[Header("Market")]
	[SerializeField] private Text Market_NutNumbers;
	[SerializeField] private Text Market_KeyNumbers;
	[SerializeField] private MarketItem[] Market_Item = new MarketItem[6];

    public void setupProductFromIAP(Product product)
    {
        ProductMetadata metadata = product.metadata;

        string product_id = product.definition.id;
        Debug.Log("Setup of product " + product_id);

        // MarketItem is a struct, so i is a copy, but Description and Price are component
        // references and setting their text still updates the screen.
        foreach (MarketItem i in this.Market_Item)
        {
            if (i.id == product_id)
            {
                Debug.Log("Update market data for product " + product_id);
                i.Description.text = metadata.localizedTitle;
                i.Price.text = metadata.localizedPriceString;

                // A non-consumable that already has a receipt is granted again here, so an owned
                // unlock is applied even without a new purchase.
                if (product.hasReceipt && product.definition.type == ProductType.NonConsumable)
                {
                    purchasedProductFromIAP(product.definition.id);
                }

                // Stops at the first row whose id matches; later rows with the same id are never
                // set up.
                return;
            }
        }
    }

    public void purchasedProductFromIAP(string productID)
	{
        Debug.Log("purchasedProductFromIAP");
        foreach (MarketItem item in this.Market_Item){
            Debug.Log("item.id " + item.id);
            Debug.Log("productID " + productID);

            // The grant branches are exclusive: an item with both Nuts and Keys only adds nuts,
            // and an item with neither marks the game as bought.
            if (item.id.CompareTo(productID) == 0)
			{
                FirebaseAnalytics.LogEvent(item.Event);

                if (item.Nuts != 0){
                    Debug.Log("Nuts");
                    SGamePackageSaveNew.GetInstance().player_nuts += item.Nuts;
                    Market_NutNumbers.text = (SGamePackageSaveNew.GetInstance().player_nuts).ToString();
                }else if (item.Keys != 0){
                    Debug.Log("Keys");
                    SGamePackageSaveNew.GetInstance().keys += item.Keys;
                    Market_KeyNumbers.text = (SGamePackageSaveNew.GetInstance().keys).ToString();
                }
                else
                {
                    Debug.Log("gameBought");
                    SGamePackageSaveNew.GetInstance().gameBought = true;
                }

                // Saves only when a row matched; an unknown product id changes nothing.
                SSaveLoad.save();
				return;
			}
		}
    }

    public void loadMainMenuScene()
	{
		SSoundManager.GetInstance ().playSoundFX (TypeSound.TS_CLICK);
		SSaveLoad.save();
        SScenesManager.GetInstance().PopScene(0);
	}

    void Start()
	{
        // Runs before setMarket, so receipt-based grants during setup happen before purchase
        // callbacks are routed to this screen.
        foreach (Product p in Purchaser.m_StoreController.products.all)
        {
            setupProductFromIAP(p);
        }

        Debug.Log("Start Market");
        Purchaser.GetInstance().setMarket(this);

        SAdsManager.GetInstance().HideBanner ();
        Application.targetFrameRate = 30;
		Market_NutNumbers.text = (SGamePackageSaveNew.GetInstance().player_nuts).ToString();
		Market_KeyNumbers.text = (SGamePackageSaveNew.GetInstance().keys).ToString();
	}

    void OnDestroy() {
        Debug.Log("OnDestroy Market");
        Purchaser.GetInstance().setMarket(null);
    }
    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            loadMainMenuScene();
        }
    }

	public void soundButton(){
		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK);
	}

    public void BuyProductID(string productId)
    {
        Purchaser.GetInstance().BuyProductID(productId);
    }

    public void RestorePurchases()
    {
        Purchaser.GetInstance().RestorePurchases();
    }
}
