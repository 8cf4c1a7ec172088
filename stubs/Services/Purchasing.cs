// Unity IAP (the store), plain stand-in: it answers unpaid unless a test marked a product paid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	// no value: initialising never fails here
	public enum InitializationFailureReason { }

	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

	// store names used as keys in IDs
	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : class;
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	// store-specific ids of one product: { id, storeName }
	public class IDs : IEnumerable
	{
		Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, string store)
		{
			byStore[store] = id;
		}

		public IEnumerator GetEnumerator()
		{
			return byStore.GetEnumerator();
		}
	}

	public class StandardPurchasingModule
	{
		static StandardPurchasingModule module;

		public static StandardPurchasingModule Instance()
		{
			if (module == null)
				module = new StandardPurchasingModule();
			return module;
		}
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The type and store ids are dropped, so a product is known by its id alone; real Unity
		/// IAP keeps both in the definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// the first definition of an id wins
			foreach (ProductDefinition d in products)
				if (d.id == id) return this;
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }

		public ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		// the stand-in store knows no prices
		public string localizedPriceString { get; private set; }

		public ProductMetadata(string priceString)
		{
			localizedPriceString = priceString;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata("");
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		List<Product> list = new List<Product>();

		internal void Add(Product p)
		{
			list.Add(p);
		}

		// null when the store holds no such product
		public Product WithID(string id)
		{
			foreach (Product p in list)
				if (p.definition.id == id) return p;
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public static class UnityPurchasing
	{
		// product ids a test has marked paid; kept across re-initialising
		static HashSet<string> paid = new HashSet<string>();
		static int transactionCount;

		/// <summary>
		/// Calls OnInitialized at once, inside this call, with every product added to the builder;
		/// real Unity IAP answers later and can call OnInitializeFailed instead.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController(listener);
			foreach (ProductDefinition d in builder.products)
				controller.products.Add(new Product(d));
			listener.OnInitialized(controller, new ExtensionProvider());
		}

		// only the Tests assembly can reach these
		internal static void MarkPaid(string productId)
		{
			paid.Add(productId);
		}

		internal static void ClearPaid()
		{
			paid.Clear();
		}

		internal static bool IsPaid(string productId)
		{
			return paid.Contains(productId);
		}

		/// <summary>
		/// A made-up receipt with a running transaction number; real Unity IAP receipts also carry
		/// the store's Payload.
		/// </summary>
		internal static string NewReceipt(Product p)
		{
			transactionCount++;
			return "{\"Store\":\"StandIn\",\"TransactionID\":\"T" + transactionCount + "\",\"ProductId\":\"" + p.definition.id + "\"}";
		}
	}

	class StoreController : IStoreController
	{
		IStoreListener listener;
		ProductCollection collection = new ProductCollection();

		public StoreController(IStoreListener listener)
		{
			this.listener = listener;
		}

		public ProductCollection products { get { return collection; } }

		public void InitiatePurchase(Product product)
		{
			if (product == null || collection.WithID(product.definition.id) != product)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!UnityPurchasing.IsPaid(product.definition.id))
			{
				Debug.Log("Purchase declined: " + product.definition.id);
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.receipt = UnityPurchasing.NewReceipt(product);
			Debug.Log("Purchase paid: " + product.definition.id);
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}

	class ExtensionProvider : IExtensionProvider
	{
		AppleExtensions apple = new AppleExtensions();

		// only the Apple extension exists here
		public T GetExtension<T>() where T : class
		{
			return apple as T;
		}
	}

	class AppleExtensions : IAppleExtensions
	{
		// nothing bought before here to restore: it just answers
		public void RestoreTransactions(Action<bool> callback)
		{
			if (callback != null) callback(true);
		}
	}
}
