// Stands in for UnityEngine.Purchasing (Unity IAP): a billing stand-in that answers unpaid; every purchase fails PaymentDeclined.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PaymentDeclined }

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
		internal ProductDefinition(string id) { this.id = id; }
	}

	// No store is reached: no price is known.
	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; } = string.Empty;
	}

	// Nothing is bought, so there is no receipt.
	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; }
		internal Product(string id) { definition = new ProductDefinition(id); metadata = new ProductMetadata(); }
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product WithID(string id) { return System.Array.Find(all, p => p.definition.id == id); }
	}

	// Never raised: nothing is bought.
	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		/// <summary>
		/// The product type and the store ids are dropped and only the id is kept, whereas Unity
		/// IAP records both in the product's definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { products.Add(new Product(id)); return this; }
	}

	public static class UnityPurchasing
	{
		// The listener gets no extensions (it keeps them, using none).
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// The listener hears back before Initialize returns, unlike Unity IAP, which reports
			// initialization later, once the store answers.
			listener.OnInitialized(new Controller(listener, builder.products.ToArray()), null);
		}

		class Controller : IStoreController
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }
			public Controller(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

			public void InitiatePurchase(string productId) { listener.OnPurchaseFailed(products.WithID(productId), PurchaseFailureReason.PaymentDeclined); }

			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}
