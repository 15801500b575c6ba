using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// A persistent Unity IAP listener. It registers the three product ID lists and passes purchases to
/// the market UI or to the subscription event.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Receives the product's definition id, not its store-specific id.
    /// </summary>
    public delegate void ProductPurchasedDelegate(string productId);

    public event ProductPurchasedDelegate   onConsumablePurchased;
    public event ProductPurchasedDelegate   onNonConsumablePurchased;
    public event ProductPurchasedDelegate   onSubscriptionPurchased;

    /// <summary>
    /// The lists are read only when InitializePurchasing runs, so they must be filled before Start.
    /// </summary>
    public List<string>         ConsumableProductsID        = new List<string>();
    public List<string>         NonConsumableProductsID     = new List<string>();
    public List<string>         SubscriptionProductsID      = new List<string>();
    /// <summary>
    /// These are static, so they are shared by every Purchaser, and IsInitialized is true for all
    /// of them once any instance initializes.
    /// </summary>
    public static IStoreController          m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider       m_StoreExtensionProvider;   // The store-specific Purchasing subsystems.
	/// <summary>
	/// Never reset, so the retry limit covers the whole lifetime of the object.
	/// </summary>
	private int								initFailedCount				= 0;

    static Purchaser _instance;
	private UIMarketVariables				market;
	
    /// <summary>
    /// Creates a persistent object only when no instance exists. Its Awake then sets _instance as
    /// well.
    /// </summary>
    public static Purchaser GetInstance()
    {
        if (_instance == null)
        {
            GameObject newObj       = new GameObject("Purchaser");
            DontDestroyOnLoad(newObj);
            _instance               = newObj.AddComponent<Purchaser>();
        }

        return _instance;
    }

    void Awake()
    {
        // Overwritten on every Awake, so the last Purchaser to wake becomes the instance, and each
        // one survives scene loads.
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Begin to configure our connection to Purchasing
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
		// Once the store controller and extensions are set, later calls do nothing.
		if (IsInitialized())
			return;
		
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        foreach (string productId in ConsumableProductsID)
        {
            builder.AddProduct(productId, ProductType.Consumable);
        }
        foreach (string productId in NonConsumableProductsID)
        {
            builder.AddProduct(productId, ProductType.NonConsumable);
        }
        foreach (string productId in SubscriptionProductsID)
        {
            builder.AddProduct(productId, ProductType.Subscription);
        }
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // Trigger Purchase
    public void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product          = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer 
            // or retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");
            // Fetch the Apple store-specific subsystem.

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

	/// <summary>
	/// When this is never called, ProcessPurchase looks up a market in the loaded scenes instead.
	/// </summary>
	public void setMarket(UIMarketVariables m)
	{
		market = m;
		Debug.Log ("Set Market " +market);
	}
	
    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        // Overall Purchasing system, configured with products for this application.
        m_StoreController            = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider    = extensions;

        Debug.Log("OnInitialized: PASS");
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
		// The postfix increment compares the old value, so after the first failure there are up to
		// 100 immediate retries with no delay between them.
		if (initFailedCount++ < 100)
		{
			InitializePurchasing ();
		}
		else Debug.Log ("Tried 100 times to initialize IAP store without success.");
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // This will be called when a purchase completes.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //if we have a consumable
        if (args.purchasedProduct.definition.type == ProductType.Consumable)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Consumable Product: '{0}'", args.purchasedProduct.definition.id));
			if(market != null){
				market.purchasedProductFromIAP(args.purchasedProduct.definition.id);
				Debug.Log("Send Market ID");
			}else
			{
				// The first market found is cached, so later purchases skip this lookup.
				market = FindObjectOfType<UIMarketVariables>();
				market.purchasedProductFromIAP(args.purchasedProduct.definition.id);
				Debug.Log("Send Market ID NO MARKET");
			}
        }
        //if we have a non consumable
        else if (args.purchasedProduct.definition.type == ProductType.NonConsumable)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. NonConsumable Product: '{0}'", args.purchasedProduct.definition.id));
			if(market != null){
				market.purchasedProductFromIAP(args.purchasedProduct.definition.id);
				Debug.Log("Send Market ID");
			}else
			{
				market = FindObjectOfType<UIMarketVariables>();
				market.purchasedProductFromIAP(args.purchasedProduct.definition.id);
				Debug.Log("Send Market ID NO MARKET");
			}
        }
        //if we have a subscription
        else if (args.purchasedProduct.definition.type == ProductType.Subscription)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Subscription Product: '{0}'", args.purchasedProduct.definition.id));
            // A handler must be attached before a subscription arrives, because the event field is
            // null when nobody has subscribed.
            onSubscriptionPurchased.Invoke(args.purchasedProduct.definition.id);
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Every branch, including an unrecognized product, ends by returning Complete, so the
        // store does not deliver that purchase again.
        Debug.Log("PurchaseProcessingResult Complete ");
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs the failure; nothing is passed to the market, and the log shows the store-specific
    /// id.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
