/*
 * Routes Loc.ID events to their actions: a switch sends each button or code event to the panel,
 * controller or store that handles it. arg is parsed once as an integer, becoming 0 when it is not
 * one, for the cases that need an index. IDs that match no case are treated as character names and
 * searched for across all themes. startLevel copies the selected theme and level into
 * GlobalController, counts the play and loads the scene. unlockSelectedCharacter pays through
 * UnlockPanel.payWithCoins before it saves the unlock and refreshes character selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's event router: does the action a Loc.ID names, for buttons (MouseDownMethodCall) and for code.
/// </summary>
public class foxGuide : MonoBehaviour
{
	public static foxGuide instance;

	public Text message;	// the guide's speech bubble

	void Awake()
	{
		instance = this;
	}

	public void foxGuideEventReceived(Loc.ID evt, string arg)
	{
		foxGuideEventReceivedTarget(evt, arg, null);
	}

	// target: the clicked object, null from code
	public void foxGuideEventReceivedTarget(Loc.ID evt, string arg, Transform target)
	{
		ProgressPanelsV2 panels = ProgressPanelsV2.instance;
		int number;
		// A failed parse leaves number at 0, so a non-numeric arg opens the shop, skips or selects
		// as index 0.
		int.TryParse(arg, out number);
		switch (evt)
		{
		case Loc.ID.button_unlock:
			unlockSelectedCharacter(target);
			break;
		case Loc.ID.ui_restricted_clicked:
			// arg is inserted as text, so arg "5" puts 5 into the level-needed message.
			panels.showFloatingText(string.Format(Loc.getString(Loc.ID.ui_text_level_needed), arg), target);
			break;
		case Loc.ID.ui_upgrade_character:
			CharacterSelect.instance.characterPanel.characterUpgradeClicked();
			break;
		case Loc.ID.ui_max:
		case Loc.ID.ui_text_nointernetconnection:
			panels.showFloatingText(Loc.getString(evt), target);
			break;
		case Loc.ID.button_start_eventgamemode:
			// The mode and the daily event challenge are set up before startLevel loads the scene.
			GlobalController.currentGameMode = GlobalController.GAMEMODE.GAMEMODE_EVENT;
			ChallengeUpdater.instance.populateDailyEventChallenge();
			startLevel();
			break;
		case Loc.ID.button_start:
			startLevel();
			break;
		case Loc.ID.button_resume:
			// Restores normal speed before the in-game screen returns.
			Time.timeScale = 1f;
			panels.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.InGame);
			break;
		case Loc.ID.ui_level_up:
			// The challenge updater takes 1-based numbers: theme index 0 and level index 2 become
			// 1 and 3.
			ChallengeUpdater.instance.increaseLevelChallengeId(GlobalController.currentThemeIndexValue + 1, GlobalController.currentLevelIndexValue + 1);
			ScoreCounter.instance.playerLevel.level++;
			Settings.saveSettingsUserAsync();
			ChallengeUpdater.instance.checkAndUnlockLevels();
			break;
		case Loc.ID.ui_watch_ad:
		case Loc.ID.button_free_upgrade:
			Supersonic.Agent.showRewardedVideo(arg);
			break;
		case Loc.ID.button_close:
			MenuPanels.instance.closeLastPanel();
			break;
		case Loc.ID.button_openchest:
			ShopPanel.startType = number;
			MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.ShopPanel);
			break;
		case Loc.ID.event_vault_explosion:
			message.text = Loc.getString(evt);
			message.gameObject.SetActive(true);
			break;
		case Loc.ID.button_buy:
			// energy entries keep the template's empty argument and buy with their energy button (child 5):
			// their name, the item type, is their item; any other entry with no argument buys nothing
			if (!int.TryParse(arg, out number))
			{
				if (target.GetSiblingIndex() != 5)
					break;
				// FindIndex gives -1 when no shop item's type matches the parent's name, and that
				// -1 is passed on to buyItem.
				number = System.Array.FindIndex(ResLoad.instance.generalConfigsAsset.shopItems, item => item.itemType.ToString() == target.parent.name);
			}
			MenuPanels.instance.getInstance(Gval.MENUPANEL.ShopPanel).GetComponent<ShopPanel>().buyItem(number);
			break;
		case Loc.ID.button_buy_pack:
			if (!string.IsNullOrEmpty(arg))	// a pack without billing has no product
				GlobalController.inAppPurchase.purchaseProduct(arg);
			break;
		case Loc.ID.button_skip:
			MenuPanels.instance.getInstance(Gval.MENUPANEL.SkipGoalPanel).GetComponent<SkipGoalPanel>().skipGoal(number);
			break;
		case Loc.ID.ui_goal_clicked:
			SkipGoalPanel.goalToSkip = number;
			MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.SkipGoalPanel);
			break;
		case Loc.ID.event_clientside:
			MenuPanels.instance.showPanel(Gval.MENUPANEL.ClientEventPanel, arg);
			break;
		case Loc.ID.button_boost:
			target.GetComponent<BoostButtonInfo>().clicked();
			break;
		case Loc.ID.button_upgrade:
			BoostInfoPanel.instance.boostUpgradeClicked();
			break;
		case Loc.ID.button_recharge:
			BoostInfoPanel.instance.boostRechargeClicked();
			break;
		case Loc.ID.button_confirm:
			MenuPanels.instance.getInstance(Gval.MENUPANEL.UnlockPanel).GetComponent<UnlockPanel>().pay();
			break;
		default:
			// Any ID without a case of its own is tried as a character's name.
			characterClicked(evt);
			break;
		}
	}

	void startLevel()
	{
		ProgressPanelsV2 panels = ProgressPanelsV2.instance;
		// The loading flag and the play count are set before the asynchronous load starts.
		MainMenu.instance.isLoadingLevel = true;
		ScoreCounter.instance.numPlays++;
		Settings.saveSettingsUserAsync();
		// The panel's selected indices are copied so that the loaded level can read them from
		// GlobalController.
		GlobalController.currentThemeIndexValue = panels.selectedThemeIndex;
		GlobalController.currentLevelIndexValue = panels.selectedLevelIndex;
		// a level's scene is named after its theme and number, e.g. FOREST1
		SceneManager.LoadSceneAsync(ResLoad.instance.themeInfos[panels.selectedThemeIndex].theme.ToString() + (panels.selectedLevelIndex + 1));
	}

	void unlockSelectedCharacter(Transform target)
	{
		CharacterInfoAsset character = GlobalController.selectedCharacter;
		// With too few coins, a message shows at the button and nothing is unlocked.
		if (!UnlockPanel.payWithCoins(character.costToUnlock, target))
			return;
		GloFu.unlockCharacterDataSave(character.myType, null);
		CharacterSelect.instance.loadCharacterIcons();
		// true passes the character as unlocked, since it was just saved as such.
		CharacterSelect.instance.characterClicked(character, true);
	}

	// An ID that names a character is a click on its thumbnail.
	void characterClicked(Loc.ID evt)
	{
		// The loops do not stop at a match, so a name that appears in several themes is clicked
		// once for each. A character counts as unlocked when it costs nothing or is in the
		// unlocked list.
		foreach (ThemeInfo theme in ResLoad.instance.themeInfos)
			foreach (CharacterInfoAsset character in theme.characters)
				if (character.charNameId == evt)
					CharacterSelect.instance.characterClicked(character, character.costToUnlock == 0 || DatabaseEscape.instance.listUnlockedCharacters.Contains(character.myType));
	}
}
