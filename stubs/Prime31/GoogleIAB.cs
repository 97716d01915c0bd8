// Stand-in for the Prime31 Google Play billing plugin: answers unpaid, nothing is owned or bought; an inventory
// query lists the products its host gives it (products) among the asked skus, through the manager's event.
using System;
using System.Collections.Generic;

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

	public static class GoogleIABManager
	{
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

		internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
		}
	}

	public static class GoogleIAB
	{
		public static string publicKey, lastPurchaseRequested, lastConsumeRequested;
		public static string[] queriedSkus;
		public static List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();

		public static void init(string key) { publicKey = key; }

		public static void setAutoVerifySignatures(bool shouldVerify) { }

		// No purchases: nothing is ever paid.
		public static void queryInventory(string[] skus)
		{
			queriedSkus = skus;
			GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), products.FindAll(p => Array.IndexOf(skus, p.productId) >= 0));
		}

		public static void purchaseProduct(string sku) { lastPurchaseRequested = sku; }

		public static void consumeProduct(string sku) { lastConsumeRequested = sku; }
	}
}
