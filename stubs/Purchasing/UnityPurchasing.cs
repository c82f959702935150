// Stands in for UnityEngine.Purchasing (Unity IAP): a billing stand-in that answers unpaid; no purchase completes unless a test sets TestPaidReceipt.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class MacAppStore { public const string Name = "MacAppStore"; }

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	// Store-specific ids of a product, as { id, storeName } pairs.
	public class IDs : Dictionary<string, string> { }

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductDefinition(string id) { this.id = id; }
	}

	// No store is reached: no price is known.
	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; } = string.Empty;
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; internal set; }
		internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product WithID(string id) { return System.Array.Find(all, p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { definitions.Add(new ProductDefinition(id)); return this; }
	}

	public static class UnityPurchasing
	{
		// Tests only: when set, a purchase completes with this receipt (ProcessPurchase) instead of failing PaymentDeclined.
		public static string TestPaidReceipt;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitialized(new Controller(listener, builder.definitions.ConvertAll(d => new Product(d)).ToArray()), new Extensions());
		}

		class Extensions : IExtensionProvider { }

		class Controller : IStoreController
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }
			public Controller(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

			public void InitiatePurchase(string productId)
			{
				Product p = products.WithID(productId);
				if (p == null)
					listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				else if (TestPaidReceipt == null)
					listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
				else
				{
					p.receipt = TestPaidReceipt;
					listener.ProcessPurchase(new PurchaseEventArgs(p));
				}
			}

			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}
