// Stands in for the OneStore billing plugin (Onestore_IapCallManager, ProductDetail, PurchaseData, AndroidNative): no store is reached, nothing is bought.
namespace OneStore
{
	// Calls to the store: none is answered (no product details, no purchase), so nothing is paid.
	public static class Onestore_IapCallManager
	{
		public static void connectService(string base64EncodedPublicKey) { }
		public static void isBillingSupported() { }
		public static void getPurchases() { }
		public static void getProductDetails(string[] products, string productType) { }
		public static void buyProduct(string productId, string productType, string payload) { }
		public static void consume(string inappJson) { }
		public static void login() { }
		public static void destroy() { }
	}

	public class ProductDetail
	{
	}

	public class PurchaseData
	{
		public string productId;
		public string purchaseId;
		public string developerPayload;
	}

	public static class AndroidNative
	{
		public static void showMessage(string title, string message, string ok)
		{
			UnityEngine.Debug.Log(title + ": " + message);
		}
	}
}
