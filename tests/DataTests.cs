using System;
using UnityEngine;
using Xunit;

// The shipped data through ResLoad, the joins on BoostInfo and the goal methods of Challenge.
public class DataTests
{
	static ResLoad load()
	{
		Engine.Reset();
		return new GameObject("ResLoad").AddComponent<ResLoad>();
	}

	[Fact]
	public void ShippedDataKeepsTheRulesTheCodeIndexesBy()
	{
		ResLoad res = load();
		for (int i = 0; i < 3; i++)
		{
			ThemeInfo theme = res.themeInfos[i];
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

	[Fact]
	public void FindersAndGlobalTypeIndexesResolve()
	{
		ResLoad res = load();
		CharacterInfoAsset badger = res.findCharacterInfoAsset(Gval.GLOBALTYPE.ForestBadger);
		Assert.Same(res.themeInfos[0].characters[1], badger);
		Assert.Same(badger, res.findCharacterInfoAsset_all(Gval.GLOBALTYPE.ForestBadger));
		Assert.Same(badger.characterBoost, res.findBoostInfoAsset(Gval.GLOBALTYPE.ForestBadger));
		Assert.Same(res.generalBoostInfo, res.findBoostInfoAsset(Gval.GLOBALTYPE.None));
		Assert.Same(res.generalBoostInfo, res.findBoostInfoAsset_all(Gval.GLOBALTYPE.None));
		Assert.Equal(Gval.BOOSTTYPE.GENERALBOOST, res.generalBoostInfo.buttonType);

		Assert.Equal(1, res.generalBoostInfo.globalTypeToIndex(Gval.GLOBALTYPE.BoostShield));
		Assert.Equal(-1, res.generalBoostInfo.globalTypeToIndex(Gval.GLOBALTYPE.Rabbit));
		Assert.Equal(Gval.GLOBALTYPE.BoostShield, res.returnHelperAsset(Gval.GLOBALTYPE.BoostShield).myGlobalType);
		Assert.True(res.globalTypeInfoAsset.checkFlag(Gval.GLOBALTYPE.ForestFox, Gval.GLOBALTYPE_FLAG.Player));
		Assert.False(res.globalTypeInfoAsset.checkFlag(Gval.GLOBALTYPE.ForestFox, Gval.GLOBALTYPE_FLAG.GeneralBoost));
		Assert.True(res.globalTypeInfoAsset.checkFlag(Gval.GLOBALTYPE.BoostMagnet, Gval.GLOBALTYPE_FLAG.GeneralBoost));

		BoostInfo.Boost boost = badger.characterBoost.boosts[0];
		Assert.Equal("ForestBadger", boost.getBoostIcon().name);
		boost.currLevel = boost.boostLevels.Length;
		Assert.Null(boost.getBoostIcon());
	}

	[Fact]
	public void GoalFillIsClampedAndTextsFormatTheMax()
	{
		Engine.Reset();
		Loc.instantiate(Resources.Load<TextAsset>("XFiles/translations").text);
		Loc.instance.loadLang(Loc.instance.getLangId("English"));
		ThemeInfo.Challenge c = new ThemeInfo.Challenge(Gval.GLOBALTYPE.None, ThemeInfo.THEME.NONE, 0, 0, 4, Gval.CHALLENGETYPE.CollectKoin, 10, 212, Loc.ID.goal_collectKoin, Gval.GLOBALTYPE.None, Gval.GLOBALTYPE.None, 0, 0, 5, 5, 0, 1000);
		Assert.Equal("Collect 10 coins", c.getDescription_goal());
		Assert.Equal(0.4f, c.getFillAmount_goal(), 4);
		Assert.Equal("4/10", c.getProgress_goal());
		c.score = 25;
		Assert.Equal(1f, c.getFillAmount_goal());
		Assert.Equal("10/10", c.getProgress_goal());
		c.completionMax = 0;
		Assert.Equal(0f, c.getFillAmount_goal());
	}
}
