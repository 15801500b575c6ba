// Stands in for Unity IAP (UnityEngine.Purchasing). No store is reached: Initialize hands the listener
// a StoreController whose products are the builder's ids and types (titled with their id; the store
// knows no prices), and every purchase is answered unpaid through OnPurchaseFailed (PaymentDeclined).
// Test switch: StoreController.approveForTest, set only by a test's own code, makes InitiatePurchase
// approve instead: the product gets a receipt and the listener's ProcessPurchase receives it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	// The stand-in store never fails to initialize, so no reason is ever given.
	public enum InitializationFailureReason
	{
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedTitle;
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
		public bool hasReceipt;
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id)
		{
			return Array.Find(all, p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule
	{
		private static StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		public List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController(listener, builder.products);
			listener.OnInitialized(controller, controller);
		}
	}

	public class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		/// <summary>Set only by a test: purchases are approved instead of declined.</summary>
		public static bool approveForTest;

		private IStoreListener listener;

		public ProductCollection products { get; private set; }

		public StoreController(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			products = new ProductCollection();
			products.all = definitions.ConvertAll(d => new Product
			{
				definition = d,
				metadata = new ProductMetadata { localizedTitle = d.id, localizedPriceString = "" },
				availableToPurchase = true
			}).ToArray();
		}

		public void InitiatePurchase(Product product)
		{
			if (!approveForTest)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.hasReceipt = true;
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		/// <summary>
		/// Delivers again every non-consumable bought in this session, then reports success.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			foreach (Product product in products.all)
			{
				if (product.hasReceipt && product.definition.type == ProductType.NonConsumable)
				{
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				}
			}
			callback(true);
		}
	}
}
