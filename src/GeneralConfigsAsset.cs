/*
 * Holds general game settings: the shop items, random challenge sets for each mode, the diamond
 * cost of skipping a challenge and a theme color.
 */
using System;
using UnityEngine;

public class GeneralConfigsAsset : ScriptableObject
{
	public enum SHOP_ITEM_TYPE { KOIN, DIAMOND, ENERGY, ENERGY_FILL, ENERGY_FROM_AD, ENERGY_CAPACITY, PACK }

	[Serializable]
	public class ShopItem
	{
		public SHOP_ITEM_TYPE itemType;
		public SHOP_ITEM_TYPE costType;
		public int gainAmount;
		public float costAmount;
		public Color textColor;
		public int shopItemID;	// the store SKU
		public string icon;		// sprite path

		/// <summary>
		/// Loads the sprite from Resources at the icon path on every get. A missing asset gives
		/// null.
		/// </summary>
		public Sprite getIcon_shop { get { return Resources.Load<Sprite>(icon); } }
	}

	[Serializable]
	public class RandomGoal
	{
		public ThemeInfo.Challenge challenge;
	}

	[Serializable]
	public class RandomChallengeSet
	{
		public RandomGoal[] randomGoal;
	}

	public ShopItem[] shopItems;	// ENERGY_CAPACITY last
	public RandomChallengeSet[] randomChallengeSets;	// 0 normal, 1 night, 2 defence
	public int skipChallengeDiamondCost;
	public Color forestThemeColor;
}
