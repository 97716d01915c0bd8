// Stand-in for the Prime31 Google Play billing plugin: answers unpaid, nothing is owned or bought unless a test sets it.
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

	public static class GoogleIAB
	{
		// The store's side, set only by a test: what it lists, what the player owns, whether payments go through.
		public static List<GoogleSkuInfo> storeSkuInfos = new List<GoogleSkuInfo>();
		public static List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();
		public static bool paymentsSucceed;

		// What the game asked for, for tests to read.
		public static string publicKey, lastPurchaseRequested, lastConsumeRequested;
		public static bool autoVerifySignatures;

		// Results come back through these, at once.
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

		public static void init(string key) { publicKey = key; }

		public static void setAutoVerifySignatures(bool shouldVerify) { autoVerifySignatures = shouldVerify; }

		public static void queryInventory(string[] skus)
		{
			List<string> wanted = new List<string>(skus);
			List<GooglePurchase> owned = ownedPurchases.FindAll(p => wanted.Contains(p.productId));
			List<GoogleSkuInfo> infos = storeSkuInfos.FindAll(s => wanted.Contains(s.productId));
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(owned, infos);
		}

		public static void purchaseProduct(string sku)
		{
			lastPurchaseRequested = sku;
			if (!paymentsSucceed)
			{
				if (purchaseFailedEvent != null) purchaseFailedEvent("unpaid");
				return;
			}
			GooglePurchase p = new GooglePurchase { productId = sku };
			ownedPurchases.Add(p);
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(p);
		}

		public static void consumeProduct(string sku)
		{
			lastConsumeRequested = sku;
			GooglePurchase p = ownedPurchases.Find(x => x.productId == sku);
			if (p == null) return;
			ownedPurchases.Remove(p);
			if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p);
		}
	}
}
