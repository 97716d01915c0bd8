/*
 * Wraps Google in-app billing: init sets up the store, queryInventory asks for the listed SKUs,
 * and the handler registered in Awake overwrites both cached lists. Purchase requests check the
 * cached owned purchases first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
public class InAppPurchase: MonoBehaviour
{
	[System.NonSerialized]
	public bool initSuccessfull;


	[System.NonSerialized]
	public string[] skus = new string[]{ "614", "615", "616",
		"617", "618", "619", "3", "7", "8" };

	[System.NonSerialized]
	public List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();

	[System.NonSerialized]
	public List<GooglePurchase> purchases = new List<GooglePurchase>();
		

	// The store's answer to queryInventory: the owned purchases and the listed products.
	private void Awake()
	{
		GoogleIABManager.queryInventorySucceededEvent += (ownedPurchases, skuDetails) => { purchases = ownedPurchases; skuInfos = skuDetails; };
	}

	// Use this for initialization
	private void Start()
	{
		init();
	}

	public void init()
	{
		const string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init( key );
		GoogleIAB.setAutoVerifySignatures( true );
	}


	public void queryInventory()
	{
		GoogleIAB.queryInventory( skus );
	}

	public void testPurchase()
	{
		for( int i = 0; i < purchases.Count; i++ )
		{
			if( purchases[i].productId == "android.test.purchased" )
			{
				GoogleIAB.consumeProduct("android.test.purchased");
				purchases.RemoveAt( i );
				return;
			}
		}

		GoogleIAB.purchaseProduct( "android.test.purchased" );
	}

	public void purchaseProduct(String ID)
	{
		// A product still in the owned list is consumed and dropped from the cache instead of
		// bought, so a second call then starts a new purchase; testPurchase does the same for the
		// test product.
		for( int i = 0; i < purchases.Count; i++ )
		{
			if( purchases[i].productId == ID )
			{
				GoogleIAB.consumeProduct(ID);
				purchases.RemoveAt( i );
				return;
			}
		}

		GoogleIAB.purchaseProduct( ID );
	}

	private void addInGameCurrency(int amount)
	{
		// Coins are stored as a string user setting and saved asynchronously before the coin
		// display is refreshed.
		ScoreCounter.instance.playerCoins += amount;
		Settings.setSettingUser(DatabaseEscape.KeyValueUser.koins, ScoreCounter.instance.playerCoins.ToString());
		Settings.saveSettingsUserAsync();
		ProgressPanelsV2.instance.updateCoinValue();
	}
}
}
