/*
 * Builds one ResLoad on a fresh engine and checks that the loaded assets keep the shapes other
 * code relies on. There must be three themes, each with five levels of six challenge settings, one
 * free character and one paid character with at least two boost levels. Challenge infos must be
 * indexed by their own type. The shop items must cover every item type with an icon and end with
 * energy capacity. Achievements must come in whole groups of three and include the three boss
 * defeats and the hunter base.
 */
using System;
using UnityEngine;
using Xunit;

// The shipped data through ResLoad: the rules the code indexes it by.
public class DataTests
{
	[Fact]
	public void ShippedDataKeepsTheRulesTheCodeIndexesBy()
	{
		Engine.Reset();
		ResLoad res = new GameObject("ResLoad").AddComponent<ResLoad>();
		for (int i = 0; i < 3; i++)
		{
			ThemeInfo theme = res.themeInfos[i];
			// themeInfos is indexed from 0 while the THEME values start at 1, so entry i must hold
			// value i + 1.
			Assert.Equal((ThemeInfo.THEME)(i + 1), theme.theme);
			Assert.Equal(5, theme.levels.Length);
			Assert.All(theme.levels, l => Assert.Equal(6, l.challengeBasedLevelSettings.Length));
			Assert.Contains(theme.characters, c => c.costToUnlock == 0);
			Assert.Contains(theme.characters, c => c.costToUnlock > 0 && c.characterBoost.boosts[0].boostLevels.Length >= 2);
		}
		foreach (Gval.CHALLENGETYPE t in Enum.GetValues(typeof(Gval.CHALLENGETYPE)))
			Assert.Equal(t, res.challengesInfoAsset.challengeInfos[(int)t].challengeType);
		GeneralConfigsAsset.ShopItem[] shop = res.generalConfigsAsset.shopItems;
		Assert.Equal(GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY_CAPACITY, shop[shop.Length - 1].itemType);
		foreach (GeneralConfigsAsset.SHOP_ITEM_TYPE t in Enum.GetValues(typeof(GeneralConfigsAsset.SHOP_ITEM_TYPE)))
			Assert.Contains(shop, s => s.itemType == t && s.getIcon_shop != null);
		Assert.Equal(0, res.levelAchievements.achievements.Length % 3);
		foreach (Gval.CHALLENGETYPE t in new[] { Gval.CHALLENGETYPE.DefeatForestBoss, Gval.CHALLENGETYPE.DefeatDesertBoss, Gval.CHALLENGETYPE.DefeatArcticBoss, Gval.CHALLENGETYPE.DestroyHunterBase })
			Assert.Contains(res.levelAchievements.achievements, a => a.challengeType == t);
		Assert.NotNull(res.returnAudioFile(ResLoad.SOUNDEFFCLIPS.game_effect_explosion));
		Assert.NotNull(res.getCorrectEventIcon(Gval.CLIENTSIDEEVENTS.EVENT_PACK_2));
		Assert.NotNull(res.effAssets.BigboomEffect);
	}
}
