/*
 * A menu panel that charges coins for one boost or character change. Callers first set the static
 * setupType, plus currentBoost or charInfo. init then works out the price and caption, show
 * displays the price, and pay spends the coins, applies the change, saves it and closes the last
 * panel. payWithCoins is also called directly for other coin purchases, and it changes nothing
 * when the player cannot afford the price.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for the coins to unlock, upgrade or recharge currentBoost, or to upgrade charInfo's boost; the static setup is set before it opens.
/// </summary>
public class UnlockPanel : MenuPanelBase
{
	public enum SetupType { UpgradeBoost, UnlockBoost, RechargeBoost, UpgradeCharacter }

	[System.NonSerialized]
	public static SetupType setupType;
	[System.NonSerialized]
	public static BoostInfoPanel.boostTypeInfo currentBoost;
	[System.NonSerialized]
	public static CharacterInfoAsset charInfo;

	public Text infoText;
	public Text priceText;

	/// <summary>
	/// Set only by init, and read by show and pay, so init has to run before either of them.
	/// </summary>
	float price;

	public override void init()
	{
		if (setupType == SetupType.UpgradeCharacter)
		{
			// A character upgrade is always priced from the next level of the character's first
			// boost.
			price = charInfo.characterBoost.boosts[0].nextLvl.unlockPrice;
			infoText.text = Loc.getString(Loc.ID.ui_upgrade_character);
			return;
		}
		BoostInfo.Boost boost = currentBoost.curr;
		// UpgradeBoost uses the next level's price, UnlockBoost uses the first level's price, and
		// any other type, which is RechargeBoost, uses rechargePrice.
		price = setupType == SetupType.UpgradeBoost ? boost.nextLvl.unlockPrice : setupType == SetupType.UnlockBoost ? boost.boostLevels[0].unlockPrice : boost.rechargePrice;
		infoText.text = Loc.getString(boost.boostName);
	}

	public override void show()
	{
		priceText.text = DataUtils.floatToString(price, 0);
		animatedMenuElement.showAnimated();
	}

	protected override void closeMe()
	{
		ProgressPanelsV2.instance.boostItemsPanel.gameObject.SetActive(true);
		animatedMenuElement.hideAnimated();
	}

	protected override void destroyed()
	{
	}

	// Pays the price in coins and changes the boost; too few coins changes nothing.
	public void pay()
	{
		// With too few coins, pay returns before any boost or character changes.
		if (!payWithCoins(price, priceText.transform))
			return;
		if (setupType == SetupType.UpgradeCharacter)
		{
			// Only boost 0 is raised, matching the price read in init; it is saved under the
			// character's type.
			charInfo.characterBoost.boosts[0].currLevel++;
			DatabaseEscape.instance.saveBoost(charInfo.myType, 0, charInfo.characterBoost.boosts[0]);
			CharacterSelect.instance.characterPanel.characterChanged(charInfo);
		}
		else
		{
			BoostInfo.Boost[] boosts = currentBoost.boostInfo.boosts;
			int id = currentBoost.boostID;
			// A recharge adds 5 uses to whatever is left.
			if (setupType == SetupType.UpgradeBoost)
				boosts[id].currLevel++;
			else if (setupType == SetupType.UnlockBoost)
				boosts[id].unlocked = true;
			else
				boosts[id].usesLeft += 5;
			// the boost panel shows the selected character's boosts and the general ones
			DatabaseEscape.instance.saveBoost(currentBoost.boostInfo == ResLoad.instance.generalBoostInfo ? Gval.GLOBALTYPE.None : GlobalController.selectedCharacter.myType, id, boosts[id]);
			BoostInfoPanel.instance.updateBoostDescriptions(currentBoost);
		}
		// Closes whichever panel is last open, which is this one when pay came from its confirm
		// button.
		MenuPanels.instance.closeLastPanel();
	}

	public static bool payWithCoins(float price, Transform anchor)
	{
		// An equal balance is enough: 100 coins for a price of 100 pays and leaves 0.
		if (ScoreCounter.instance.playerCoins < price)
		{
			ProgressPanelsV2.instance.showFloatingText(Loc.getString(Loc.ID.ui_text_not_enough_coins), anchor);
			return false;
		}
		ScoreCounter.instance.playerCoins -= price;
		Settings.saveSettingsUserAsync();
		ProgressPanelsV2.instance.updateCoinValue();
		return true;
	}
}
