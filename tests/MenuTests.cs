using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

// J6-J10, J16, J17, J19, J20: the menu panels opened through MenuPanels, clicks through MouseDownMethodCall and the router.
public class MenuTests
{
	static Transform open(Gval.MENUPANEL panel)
	{
		return MenuPanels.instance.getInstance(panel);
	}

	static Transform shopLayout()
	{
		return open(Gval.MENUPANEL.ShopPanel).GetComponent<ShopPanel>().shopItemsLayout;
	}

	[Fact]
	public void J6_ShopSellsCoinsAndEnergyForDiamonds()
	{
		build();
		ScoreCounter score = ScoreCounter.instance;
		score.playerDiamonds = 15f;
		score.playerEnergy = 42.5f;
		click(button(Loc.ID.button_openchest, "0", panels.transform));
		Transform layout = shopLayout();
		List<string> names = new List<string>();
		foreach (Transform entry in layout)
			names.Add(entry.name);
		Assert.Equal("KOIN DIAMOND ENERGY ENERGY_FILL ENERGY_FROM_AD ShopItemTemplate(Clone)", string.Join(" ", names));

		click(layout.GetChild(0).GetChild(0));	// 500 coins for 10 diamonds
		Assert.Equal((5f, 500f, "500"), (score.playerDiamonds, score.playerCoins, panels.coinText.text));
		click(layout.GetChild(0).GetChild(0));
		Assert.Equal((5f, "Not enough diamonds|"), (score.playerDiamonds, floatingTexts()));

		score.playerDiamonds = 30f;
		click(layout.GetChild(3).GetChild(5));	// fill: ceil(57.5 / 10) = 6 times 4 diamonds and 10 energy
		Assert.Equal((6f, 102.5f, "102"), (score.playerDiamonds, score.playerEnergy, panels.energyText.text));
		Assert.Equal("Max", layout.GetChild(3).GetChild(4).GetChild(0).GetComponent<Text>().text);
		click(layout.GetChild(2).GetChild(5));
		Assert.EndsWith("Energy is full|", floatingTexts());
	}

	[Fact]
	public void J7_StoreDiamondsGoThroughBillingUnpaid()
	{
		build();
		Prime31.GoogleIAB.paymentsSucceed = false;
		Assert.Equal("YOUR_GOOGLE_PLAY_LICENSE_KEY", Prime31.GoogleIAB.publicKey);
		click(button(Loc.ID.button_openchest, "1", panels.transform));
		Assert.Equal(0.99f, shopLayout().parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition);
		Settings.instance.features.inAppBilling = true;
		click(shopLayout().GetChild(1).GetChild(0));
		Assert.Equal("614", Prime31.GoogleIAB.lastPurchaseRequested);
		Assert.Equal(0f, ScoreCounter.instance.playerDiamonds);
		Assert.Empty(GlobalController.inAppPurchase.purchases);
	}

	[Fact]
	public void J8_ZeroEnergyAdOfferWatchAndCancel()
	{
		build();
		AdPanel ad = ui<AdPanel>("AdPanel", panels.transform);
		Button watch = ui<Button>("Watch", ad.transform), cancel = ui<Button>("Cancel", ad.transform);
		watch.onClick.AddListener(ad.watch);
		cancel.onClick.AddListener(ad.cancel);
		MainMenu.instance.setDarkenEnabled(true);
		click(watch);
		Assert.False(ad.gameObject.activeSelf || MainMenu.instance.darken.activeSelf);
		Assert.Equal("ZeroEnergy", Supersonic.Agent.lastPlacementRequested);

		ad.gameObject.SetActive(true);
		panels.characterDisplay.gameObject.SetActive(false);
		panels.currentMenuScreen = ProgressPanelsV2.MenuScreen.CharacterSelect;
		click(cancel);
		Assert.False(ad.gameObject.activeSelf);
		Assert.True(panels.characterDisplay.gameObject.activeSelf);
	}

	[Fact]
	public void J9_BoostPanelSelectsAndUpgradesThroughUnlockPanel()
	{
		build();
		CharacterInfoAsset fox = GlobalController.selectedCharacter;
		fox.characterBoost.boosts[0].unlocked = true;
		panels.updateCharacterDisplay();
		MenuPanels.instance.showPanel(Gval.MENUPANEL.BoostPanel);
		BoostInfoPanel boosts = BoostInfoPanel.instance;
		click(panels.boostItemsPanel.GetChild(1));	// the first general boost, locked
		Assert.Equal(("UNLOCK", "300", "LOCKED"), (boosts.unlockText.text, boosts.unlockPriceText.text, boosts.rechargePriceText.text));
		click(panels.boostItemsPanel.GetChild(0));	// the fox's own, at level 1 of 3
		Assert.True(boosts.descriptionWindow.gameObject.activeSelf && panels.boostItemsPanel.GetChild(0).GetChild(0).gameObject.activeSelf);
		Assert.Equal(("UPGRADE", "300", "1", "50"), (boosts.unlockText.text, boosts.unlockPriceText.text, boosts.textLevelNumber.text, boosts.rechargePriceText.text));

		ScoreCounter.instance.playerCoins = 1000f;
		click(boosts.unlockButton);
		Assert.False(panels.boostItemsPanel.gameObject.activeSelf);
		UnlockPanel unlock = open(Gval.MENUPANEL.UnlockPanel).GetComponent<UnlockPanel>();
		Assert.Equal((UnlockPanel.SetupType.UpgradeBoost, "300"), (UnlockPanel.setupType, unlock.priceText.text));
		click(unlock.transform.GetChild(1));
		Assert.Equal((700f, 1), (ScoreCounter.instance.playerCoins, fox.characterBoost.boosts[0].currLevel));
		Assert.Equal(("2", "900", "700"), (boosts.textLevelNumber.text, boosts.unlockPriceText.text, panels.coinText.text));
		Assert.True(panels.boostItemsPanel.gameObject.activeSelf);
		Engine.RunFrames(30);
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.UnlockPanel));
	}

	[Fact]
	public void J10_ChooseAndUnlockACharacter()
	{
		build();
		panels.characterSelect.loadCharacterIcons();
		Transform fox = panels.characterSelect.transform.GetChild(0), badger = panels.characterSelect.transform.GetChild(1);
		click(fox);
		Assert.Equal((ProgressPanelsV2.MenuScreen.CharacterSelect, 1.3f), (panels.currentMenuScreen, fox.localScale.x));
		click(badger);
		Assert.Equal((ProgressPanelsV2.MenuScreen.CharacterLocked, "500"), (panels.currentMenuScreen, panels.characterUnlockCostText.GetComponent<Text>().text));
		MouseDownMethodCall action = panels.characterSelect.characterPanel.upgradeCharacterButton.GetComponent<MouseDownMethodCall>();
		Assert.Equal((Loc.ID.ui_restricted_clicked, "2"), (action.arg2, action.arg1));

		ScoreCounter.instance.playerLevel.level = 2;
		ScoreCounter.instance.playerCoins = 600f;
		click(badger);
		Assert.Equal(Loc.ID.button_unlock, action.arg2);
		click(action);
		Assert.Equal(100f, ScoreCounter.instance.playerCoins);
		Assert.Contains(Gval.GLOBALTYPE.ForestBadger, DatabaseEscape.instance.listUnlockedCharacters);
		Assert.Equal((ProgressPanelsV2.MenuScreen.CharacterSelect, Gval.GLOBALTYPE.ForestBadger), (panels.currentMenuScreen, GlobalController.selectedCharacter.myType));
	}

	[Fact]
	public void J16_CreditsShowTheVersionScrollOnceAndReturnToScreen12()
	{
		build();
		MenuPanels.instance.showPanel(Gval.MENUPANEL.CreditsPanel);
		Transform credits = open(Gval.MENUPANEL.CreditsPanel);
		ScrollRect scroll = credits.GetChild(1).GetComponent<ScrollRect>();
		Assert.Equal("Version 1.0", credits.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text);
		Engine.RunFrames(110);
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
		Assert.True(Engine.RunUntil(() => scroll.verticalNormalizedPosition <= 0f, 3000));
		Assert.InRange(Time.time, 43f, 44.5f);	// 2 s, then 0.024 of the way a second
		click(credits.GetChild(0));
		Assert.Equal(ProgressPanelsV2.MenuScreen.Settings, panels.currentMenuScreen);
		Engine.RunFrames(30);
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.CreditsPanel));
	}

	[Fact]
	public void J17_AnimatedMenuShowsHidesAndOpensItsPanels()
	{
		build();
		AnimatedMenu menu = panels.menuScreens[4];
		AnimatedMenuElement element = ui<AnimatedMenuElement>("Element", menu.transform);
		element.animType = AnimatedMenuElement.AnimType.PositionLocal;
		element.move = AnimatedMenuElement.AnimMovement.Linear;
		element.hidePos = new Vector3(0f, 100f, 0f);
		element.animDuration = 0.5f;
		element.hideImmediate(false);
		menu.shownElements = menu.hiddenElements = new[] { element };
		menu.panels = new[] { Gval.MENUPANEL.CreditsPanel };
		menu.showAllAnimated();
		Engine.RunFrames(15);
		Assert.InRange(element.transform.localPosition.y, 49f, 51f);
		Assert.True(panels.animating);
		Engine.RunFrames(16);
		Assert.Equal(0f, element.transform.localPosition.y);
		Assert.False(panels.animating);
		Assert.True(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.CreditsPanel));
		menu.hideAllAnimated();
		Engine.RunFrames(31);
		Assert.False(element.gameObject.activeSelf);
	}

	[Fact]
	public void J19_AccountRowsAndAHeldPressToDelete()
	{
		Engine.Reset();
		AccountManager accounts = new GameObject("Accounts").AddComponent<AccountManager>();
		accounts.imageGoogle = new Sprite();
		accounts.AccountList = ui<RectTransform>("List", accounts.transform);
		accounts.AccountRow = ui<RectTransform>("Row", accounts.transform);
		ui<Image>("Icon", accounts.AccountRow);
		ui<LocalizationUIElement>("Name", accounts.AccountRow);
		accounts.AccountRow.gameObject.AddComponent<AccountManagerRow>().deleteImage = ui<Image>("Delete", accounts.AccountRow);
		accounts.AccountRow.GetChild(2).GetComponent<Image>().enabled = false;
		accounts.AccountRow.gameObject.SetActive(false);
		accounts.inputAccountName = ui<InputField>("Name", accounts.transform);
		accounts.inputPassword = ui<InputField>("Password", accounts.transform);
		accounts.randomPassword = ui<Toggle>("Random", accounts.transform);

		accounts.inputAccountName.text = "Bob";
		accounts.loginGoogle();
		Transform row = accounts.AccountList.GetChild(0);
		Assert.Equal("Bob", row.GetChild(1).GetComponent<Text>().text);
		Assert.Same(accounts.imageGoogle, row.GetChild(0).GetComponent<Image>().sprite);
		accounts.randomPassword.isOn = true;
		accounts.toggleOnlyThis();
		Assert.False(accounts.inputPassword.interactable);

		AccountManagerRow held = row.GetComponent<AccountManagerRow>();
		held.mouseDown();
		Engine.RunFrames(50);
		held.mouseUp();
		Engine.RunFrames(30);
		Assert.False(held.deleteImage.enabled);
		held.mouseDown();
		Engine.RunFrames(62);
		Assert.True(held.deleteImage.enabled);
		held.deleteClicked();
		Engine.Frame();
		Assert.Equal(0, accounts.AccountList.childCount);
	}

	[Fact]
	public void J20_SlotMachineStopsOn45DegreesAndPays20Coins()
	{
		build();
		GameObject go = new GameObject("Slot");
		go.SetActive(false);
		SlotMachine slot = go.AddComponent<SlotMachine>();
		Rigidbody[] wheels = new Rigidbody[3];
		for (int w = 0; w < 3; w++)
		{
			wheels[w] = new GameObject("Wheel" + w, typeof(Rigidbody)).GetComponent<Rigidbody>();
			for (int i = 0; i < 8; i++)
			{
				Transform icon = new GameObject("Icon" + i).transform;
				icon.SetParent(wheels[w].transform);
				new GameObject("Mesh", typeof(MeshRenderer)).transform.SetParent(icon);
			}
		}
		slot.wheel1 = wheels[0];
		slot.wheel2 = wheels[1];
		slot.wheel3 = wheels[2];
		slot.wheelIconTextures = new Texture[8];
		slot.leverHolder = new GameObject("Lever").transform;
		slot.rewardSlingers = new[] { new GameObject("Slinger").transform };
		slot.rewardItem = new GameObject("Coin", typeof(Rigidbody)).transform;
		slot.rewardCollector = new GameObject("Collector").transform;
		slot.patternDatas = new[] { new SlotMachine.PatternData(SlotMachine.Pattern.Rainbow, 10, 4, 1f, 1f, 0, 0, new Vector2(1f, 0f)) };
		slot.lightsLow = new GameObject("Low", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		slot.lightsHigh = new GameObject("High", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		foreach (MeshRenderer lights in new[] { slot.lightsLow, slot.lightsHigh })
			lights.sharedMaterial = new Material { mainTexture = new Texture2D { width = 100, height = 50 } };
		go.SetActive(true);

		slot.lever();
		Engine.RunFrames(20);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, slot.leverHolder.localRotation), 30f, 51f);
		Assert.True(Engine.RunUntil(() => ScoreCounter.instance.playerCoins == 20f, 10000));
		Assert.Equal("20", panels.coinText.text);
		foreach (Rigidbody wheel in wheels)
		{
			Vector3 f = wheel.transform.forward;
			float steps = Mathf.Atan2(f.y, f.z) * Mathf.Rad2Deg / 45f;
			Assert.InRange(System.Math.Abs(steps - System.Math.Round(steps)), 0, 0.02);
		}
		Engine.RunFrames(150);
		Assert.Equal(21, Engine.Screen().Split("Coin(Clone)").Length - 1);
		Assert.NotEqual(Vector2.zero, slot.lightsLow.material.mainTextureOffset);
	}

	[Fact]
	public void RouterDoesTheActionEachIdNames()
	{
		build();
		foxGuide guide = foxGuide.instance;
		Transform anchor = panels.transform;
		guide.foxGuideEventReceivedTarget(Loc.ID.ui_restricted_clicked, "3", anchor);
		guide.foxGuideEventReceivedTarget(Loc.ID.ui_max, null, anchor);
		guide.foxGuideEventReceivedTarget(Loc.ID.ui_text_nointernetconnection, "", anchor);
		Assert.Equal("Reach level 3 first|Max|No internet connection|", floatingTexts());
		guide.foxGuideEventReceivedTarget(Loc.ID.event_vault_explosion, "", null);
		Assert.Equal("The hunters' vault exploded!", guide.message.text);
		guide.foxGuideEventReceived(Loc.ID.ui_watch_ad, "IAP_Store");
		Assert.Equal("IAP_Store", Supersonic.Agent.lastPlacementRequested);
		guide.foxGuideEventReceived(Loc.ID.button_free_upgrade, "7");
		Assert.Equal("7", Supersonic.Agent.lastPlacementRequested);
		Time.timeScale = 0f;
		guide.foxGuideEventReceived(Loc.ID.button_resume, null);
		Assert.Equal((1f, ProgressPanelsV2.MenuScreen.InGame), (Time.timeScale, panels.currentMenuScreen));

		panels.infoView.updateGoals();	// the level's first goals, each a marker that opens the skip panel
		ScoreCounter.instance.playerDiamonds = 100f;
		click(panels.infoView.goalView.GetChild(3).GetChild(0));
		click(open(Gval.MENUPANEL.SkipGoalPanel).GetComponent<SkipGoalPanel>().skipButton);
		Assert.True(ResLoad.instance.levelAchievements.achievements[0].completed);
		Assert.Equal(90f, ScoreCounter.instance.playerDiamonds);

		guide.foxGuideEventReceived(Loc.ID.ui_level_up, "");
		Assert.Equal(2, ChallengeUpdater.instance.findChallengeSet(0, 0).challengeId);
		Assert.Equal((1, "1"), (ScoreCounter.instance.playerLevel.level, Settings.getSettingUser(DatabaseEscape.KeyValueUser.playerLevel)));
		Assert.Contains(new KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.FOREST, 2), DatabaseEscape.instance.listUnlockedLevels);

		guide.foxGuideEventReceived(Loc.ID.ui_upgrade_character, null);
		Assert.Equal(UnlockPanel.SetupType.UpgradeCharacter, UnlockPanel.setupType);
		guide.foxGuideEventReceived(Loc.ID.button_close, null);
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.UnlockPanel));
		guide.foxGuideEventReceived(Loc.ID.button_openchest, "3");
		Assert.Equal((3, 1f), (ShopPanel.startType, shopLayout().parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition));
		guide.foxGuideEventReceived(Loc.ID.button_close, null);

		ClientSideEvents.instance.registeredEvents.Add(new ClientSideEventsBase.ClientSideEvent { eventType = 4, eventId = 11, eventDescId = (int)Loc.ID.ui_daily_event, reward_koins = 5 });
		panels.FeedView.openedNotificationObject = ui<NotificationObject>("Entry", panels.FeedView.FeedLayout);
		panels.FeedView.openedNotificationObject.eventId = 11;
		click(button(Loc.ID.event_clientside, "4", anchor));
		ClientEventPanel eventPanel = open(Gval.MENUPANEL.ClientEventPanel).GetComponent<ClientEventPanel>();
		Assert.Equal("Daily event", eventPanel.headerText.text);
		Engine.RegisterScene(1, "FOREST1", () => new GameObject("Level"));
		click(eventPanel.acceptButton);
		Assert.Equal(GlobalController.GAMEMODE.GAMEMODE_EVENT, GlobalController.currentGameMode);
		Assert.True(MainMenu.instance.isLoadingLevel);
		Assert.Single(ScoreCounter.instance.currentRuntimeChallenges);
		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "FOREST1", 10));
	}

	class OrderPanel : MenuPanelBase
	{
		public string calls = "";
		public override void init() { calls += "init "; }
		public override void show() { calls += "show "; }
		protected override void setupInfo(string arg) { calls += "setup " + arg + " "; }
		protected override void closeMe() { calls += "close "; }
		protected override void destroyed() { calls += "destroyed"; }
	}

	[Fact]
	public void PanelsRunInitShowSetupThenCloseAndCloseLastFirst()
	{
		build();
		OrderPanel order = new GameObject("Order").AddComponent<OrderPanel>();
		order.open("x");
		order.close();
		Object.Destroy(order.gameObject);
		Engine.Frame();
		Assert.Equal("init show setup x close destroyed", order.calls);

		MenuPanels.instance.showPanel(Gval.MENUPANEL.ShopPanel);
		MenuPanels.instance.showPanel(Gval.MENUPANEL.CreditsPanel);
		Transform credits = open(Gval.MENUPANEL.CreditsPanel);
		MenuPanels.instance.showPanel(Gval.MENUPANEL.CreditsPanel);
		Assert.Same(credits, open(Gval.MENUPANEL.CreditsPanel));
		MenuPanels.instance.closeLastPanel();
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.CreditsPanel));
		Assert.True(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.ShopPanel));
		MenuPanels.instance.closeLastPanel();
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.ShopPanel));
		MenuPanels.instance.showPanel(Gval.MENUPANEL.GameOverPanel);
		Assert.Equal(11, open(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.childCount);
	}
}
