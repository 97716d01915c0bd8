// Stand-in for the Prime31 Google Play billing plugin: answers unpaid, nothing is owned, listed or bought; it keeps what the game asked.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId, price;
	}

	public class GooglePurchase
	{
		public string productId;
	}

	public static class GoogleIAB
	{
		public static string publicKey, lastPurchaseRequested, lastConsumeRequested;
		public static string[] queriedSkus;

		public static void init(string key) { publicKey = key; }

		public static void setAutoVerifySignatures(bool shouldVerify) { }

		public static void queryInventory(string[] skus) { queriedSkus = skus; }

		public static void purchaseProduct(string sku) { lastPurchaseRequested = sku; }

		public static void consumeProduct(string sku) { lastConsumeRequested = sku; }
	}
}
