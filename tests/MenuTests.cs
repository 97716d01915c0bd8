/*
 * Starts the game through the engine host, drives the main menu with clicks and router events, and
 * asserts on singletons and on UI texts found by child index. build resets the engine and the
 * statics the facts touch, then loads scene 0 and runs frames until the menu is up; every fact
 * here and in the goals facts calls it first. waitFor and Engine.RunUntil run frames until a
 * condition holds, so they are used wherever a panel, an animation or a payout finishes over time.
 * The public static helpers are imported by the goals facts with using static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

// The main menu the host starts (the example's scenes), its panels opened through
// MenuPanels, clicks through MouseDownMethodCall and the router. Its helpers serve the other menu tests.
public class MenuTests
{
	/// <summary>
	/// Reaches the menu's singleton, which exists only after build has loaded scene 0.
	/// </summary>
	public static ProgressPanelsV2 panels { get { return ProgressPanelsV2.instance; } }

	// Starts the game from scene 0, offline, on a fresh data folder (or the given one), and runs it to the main menu.
	public static void build(string data = null)
	{
		// The engine is reset before anything is set; with no folder given, a new empty temporary
		// folder is used, so progress starts blank.
		Engine.Reset();
		Engine.DataPath = data ?? Directory.CreateTempSubdirectory().FullName;
		Network.LoadBalancerConnection.receivedSomething = false;	// statics other tests leave set
		GlobalController.currentGameMode = GlobalController.GAMEMODE.GAMEMODE_NORMAL;
		GlobalController.currentThemeIndexValue = GlobalController.currentLevelIndexValue = 0;
		// The scenes are registered before scene 0 loads, and the loading then runs over the
		// following frames.
		Scenes.register(false);
		SceneManager.LoadScene(0);
		Engine.Frame();
		// The menu counts as reached once Init.instance is gone; build fails the fact if that
		// doesn't happen within waitFor's limit.
		Assert.True(waitFor(() => Init.instance == null));
	}

	public static bool waitFor(Func<bool> condition)
	{
		// Each try checks first, then runs one frame and sleeps 1 ms, for at most 5000 tries; the
		// final call reports the result, so a condition met on the last frame still passes.
		for (int i = 0; i < 5000 && !condition(); i++)
		{
			Engine.Frame();
			Thread.Sleep(1);
		}
		return condition();
	}

	public static void click(Component c)
	{
		// The click goes to the component's game object, so it reaches whatever handler that
		// object carries, such as MouseDownMethodCall.
		Engine.Click(c.gameObject);
	}

	// The floating texts shown now, joined.
	public static string floatingTexts()
	{
		// Every text is followed by a bar, so two texts give "A|B|", the form the facts compare
		// against.
		string all = "";
		foreach (Transform t in panels.floatingTextHolder)
			all += t.GetComponent<Text>().text + "|";
		return all;
	}

	// The menu canvas's object of that name.
	public static Transform sceneObject(string name)
	{
		// Searches only direct children of the menu canvas and returns the first match, or null
		// when none has the name.
		foreach (Transform t in panels.transform)
			if (t.name == name) return t;
		return null;
	}

	// An owned character's thumbnail: the CharacterSelect screen (1) with the goal view and the boosts.
	public static void chooseFox()
	{
		// Child 0 of the character select is the fox thumbnail; the click starts the slide, and
		// the wait, with a limit of 100, lasts until panels.animating clears.
		click(panels.characterSelect.transform.GetChild(0));
		Assert.True(Engine.RunUntil(() => !panels.animating, 100));	// the screen has slid in
	}

	static MouseDownMethodCall button(Loc.ID id, string arg)
	{
		// Creates a button under the menu canvas named after the id; arg2 carries the router id
		// and arg1 its argument.
		MouseDownMethodCall mdm = ui<MouseDownMethodCall>("Button_" + id, panels.transform);
		mdm.arg2 = id;
		mdm.arg1 = arg;
		return mdm;
	}

	static Transform open(Gval.MENUPANEL panel)
	{
		return MenuPanels.instance.getInstance(panel);
	}

	static Transform shopLayout()
	{
		return open(Gval.MENUPANEL.ShopPanel).GetComponent<ShopPanel>().shopItemsLayout;
	}

	static void addEvent(int type, int id)
	{
		// Every event gets the starter-pack text and a 100-coin reward; type and id vary, and in
		// the shop fact the id 21 becomes the entry's name.
		ClientSideEvents.instance.registeredEvents.Add(new ClientSideEventsBase.ClientSideEvent { eventType = type, eventId = id, eventDescId = (int)Loc.ID.ui_starter_pack, reward_koins = 100 });
	}

	[Fact]
	public void ShopSellsForDiamondsAndListsPacksFromEvents()
	{
		build();
		ScoreCounter score = ScoreCounter.instance;
		// Fifteen diamonds and 42.5 energy set up the buys below; with billing off, the diamond
		// item grants its diamonds directly.
		score.playerDiamonds = 15f;
		score.playerEnergy = 42.5f;
		Settings.instance.features.inAppBilling = false;
		addEvent(3, 21);
		click(panels.coinText);
		Transform layout = shopLayout();
		List<string> names = new List<string>();
		foreach (Transform entry in layout)
			names.Add(entry.name);
		// Five fixed items come first, then the template clone, then one entry per event, named by
		// its id.
		Assert.Equal("KOIN DIAMOND ENERGY ENERGY_FILL ENERGY_FROM_AD ShopItemTemplate(Clone) 21", string.Join(" ", names));
		// Entry 6 is the event pack, with its price text under child 5.
		Assert.Equal("99.99€", layout.GetChild(6).GetChild(5).GetChild(0).GetComponent<Text>().text);

		click(layout.GetChild(0).GetChild(0));	// 500 coins for 10 diamonds
		// 15 less 10 leaves 5 diamonds; the 500 coins reach the counter and the saved setting.
		Assert.Equal((5f, 500f, "500", "500"), (score.playerDiamonds, score.playerCoins, panels.coinText.text, Settings.getSettingUser(DatabaseEscape.KeyValueUser.koins)));
		click(layout.GetChild(0).GetChild(0));
		// A second buy needs 10 with only 5 left, so it adds a floating text and changes nothing.
		Assert.Equal((5f, "Not enough diamonds|"), (score.playerDiamonds, floatingTexts()));
		click(layout.GetChild(1).GetChild(0));	// without billing the diamonds are granted
		// The diamond item adds 50: 5 + 50 = 55.
		Assert.Equal(55f, score.playerDiamonds);

		click(layout.GetChild(2).GetChild(5));	// 10 energy for 5 diamonds
		// 55 less 5 leaves 50 diamonds; energy is 42.5 + 10 = 52.5, shown as 52 and saved with
		// three decimals.
		Assert.Equal((50f, "52", "52.500"), (score.playerDiamonds, panels.energyText.text, Settings.getSettingUser(DatabaseEscape.KeyValueUser.energy)));
		Assert.Equal("ExclamationPoint", panels.energyText.transform.GetChild(0).name);	// the counter's badge
		click(layout.GetChild(3).GetChild(5));	// fill: ceil(47.5 / 10) = 5 times 4 diamonds and 10 energy
		// 50 less 5 × 4 leaves 30 diamonds, and 52.5 + 5 × 10 = 102.5 energy, past the 100 the
		// fill aimed for; the fill entry then reads Max.
		Assert.Equal((30f, 102.5f, "102"), (score.playerDiamonds, score.playerEnergy, panels.energyText.text));
		Assert.Equal("Max", layout.GetChild(3).GetChild(4).GetChild(0).GetComponent<Text>().text);
		click(layout.GetChild(2).GetChild(5));
		// With energy full, another buy only adds the floating text.
		Assert.EndsWith("Energy is full|", floatingTexts());
		// Cleared first, so a null afterwards shows that no placement was requested.
		Supersonic.Agent.lastPlacementRequested = null;
		click(layout.GetChild(4).GetChild(5));	// no video to offer
		Assert.Null(Supersonic.Agent.lastPlacementRequested);

		score.playerDiamonds = 150f;
		click(layout.GetChild(5).GetChild(0));	// the energy-capacity entry has no argument: nothing bought
		Assert.Equal(150f, score.playerDiamonds);

		// Buying pack 21 removes its event and, after a frame, its entry, and pays its 100 coins:
		// 6 entries are left and 500 + 100 = 600 coins.
		open(Gval.MENUPANEL.ShopPanel).GetComponent<ShopPanel>().packItemBought(21);
		Engine.Frame();
		Assert.Equal((6, 0, 600f), (layout.childCount, ClientSideEvents.instance.registeredEvents.Count, score.playerCoins));
	}

	// Online with billing, a store that lists no diamonds leaves the diamond item without an entry.
	[Fact]
	public void AShopEntryIsItsItemsEvenWhenAnEarlierItemHasNone()
	{
		build();
		// The inventory is queried while the store lists only product "3", and then the list is
		// emptied, so the diamond item is left without a product.
		Prime31.GoogleIAB.products.Clear();
		Prime31.GoogleIAB.products.Add(new Prime31.GoogleSkuInfo { productId = "3", price = "2.99€" });
		GlobalController.inAppPurchase.queryInventory();
		Prime31.GoogleIAB.products.Clear();
		// Marking the client connected puts the shop online, where billing is used.
		Network.NetworkClient.instance.connected = true;
		ScoreCounter.instance.playerDiamonds = 30f;
		ScoreCounter.instance.playerEnergy = 55f;
		click(panels.energyText);
		Transform layout = shopLayout();
		// With no entry for the diamond item, the energy fill moves up from index 3 to index 2.
		Assert.Equal("ENERGY_FILL", layout.GetChild(2).name);
		click(layout.GetChild(2).GetChild(5));	// fill: ceil(45 / 10) = 5 times 4 diamonds
		// 30 less 5 × 4 leaves 10 diamonds, and 55 + 50 = 105 energy.
		Assert.Equal((10f, 105f), (ScoreCounter.instance.playerDiamonds, ScoreCounter.instance.playerEnergy));
		Assert.Equal("Max", layout.GetChild(2).GetChild(4).GetChild(0).GetComponent<Text>().text);
	}

	[Fact]
	public void StoreQueriesBuysAndConsumesThroughBillingUnpaid()
	{
		build();
		Prime31.InAppPurchase store = GlobalController.inAppPurchase;
		Assert.Equal("YOUR_GOOGLE_PLAY_LICENSE_KEY", Prime31.GoogleIAB.publicKey);
		addEvent(7, 22);
		click(panels.diamondText);
		Assert.Same(store.skus, Prime31.GoogleIAB.queriedSkus);	// the pack asked for the store's list
		Transform layout = shopLayout();
		// Opening the shop from the diamond counter scrolls it to 0.99 of its horizontal range.
		Assert.Equal((6, 0.99f), (layout.childCount, layout.parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition));

		click(layout.GetChild(1).GetChild(0));
		// The buy asks the store for product "614" and grants no diamonds by itself.
		Assert.Equal(("614", 0f), (Prime31.GoogleIAB.lastPurchaseRequested, ScoreCounter.instance.playerDiamonds));
		store.purchases.Add(new Prime31.GooglePurchase { productId = "614" });	// owned: the next buy consumes it
		Prime31.GoogleIAB.lastPurchaseRequested = null;
		click(layout.GetChild(1).GetChild(0));
		// With the product already owned, the click consumes it instead of buying it again, and
		// the purchase leaves the list.
		Assert.Equal(("614", null), (Prime31.GoogleIAB.lastConsumeRequested, Prime31.GoogleIAB.lastPurchaseRequested));
		Assert.Empty(store.purchases);
	}

	[Fact]
	public void ZeroEnergyAdOfferWatchAndCancel()
	{
		build();
		Transform ad = sceneObject("AdPanel"), watch = ad.GetChild(0), cancel = ad.GetChild(1);
		ad.gameObject.SetActive(true);	// shown: nothing in the code opens it
		MainMenu.instance.setDarkenEnabled(true);
		// Watch hides both the panel and the darkening, and requests the ZeroEnergy placement.
		click(watch);
		Assert.False(ad.gameObject.activeSelf || MainMenu.instance.darken.activeSelf);
		Assert.Equal("ZeroEnergy", Supersonic.Agent.lastPlacementRequested);

		ad.gameObject.SetActive(true);
		// The character display is hidden first, so the assertion after cancel shows that cancel
		// brings it back.
		panels.characterDisplay.gameObject.SetActive(false);
		chooseFox();
		click(cancel);
		Assert.False(ad.gameObject.activeSelf);
		Assert.True(panels.characterDisplay.gameObject.activeSelf);
	}

	[Fact]
	public void BoostPanelSelectsAndChangesBoostsThroughUnlockPanel()
	{
		build();
		// The fox is selected before any click, so its boost data can be captured here.
		CharacterInfoAsset fox = GlobalController.selectedCharacter;
		ScoreCounter.instance.playerCoins = 1000f;
		chooseFox();	// the screen opens the boost panel
		BoostInfoPanel boosts = BoostInfoPanel.instance;
		click(panels.boostItemsPanel.GetChild(1));	// the first general boost, locked
		// A locked general boost shows an unlock price of 300 and no recharge price.
		Assert.Equal(("Magnet", "UNLOCK", "300", "LOCKED"), (boosts.textBoostName.text, boosts.unlockText.text, boosts.unlockPriceText.text, boosts.rechargePriceText.text));
		click(boosts.unlockButton);
		Assert.Equal(UnlockPanel.SetupType.UnlockBoost, UnlockPanel.setupType);
		// Child 1 of the unlock panel confirms: 1000 less 300 leaves 700 coins, and the recharge
		// price becomes 50.
		click(open(Gval.MENUPANEL.UnlockPanel).GetChild(1));
		Assert.Equal((700f, true, "50"), (ScoreCounter.instance.playerCoins, ResLoad.instance.generalBoostInfo.boosts[0].unlocked, boosts.rechargePriceText.text));

		click(panels.boostItemsPanel.GetChild(0));	// the fox's own, at level 1 of 3
		Assert.True(boosts.descriptionWindow.gameObject.activeSelf && panels.boostItemsPanel.GetChild(0).GetChild(0).gameObject.activeSelf);
		// The shown level is currLevel + 1: it reads 1 before the upgrade and 2 once currLevel is
		// 1.
		Assert.Equal(("Fox Dash", "UPGRADE", "300", "1"), (boosts.textBoostName.text, boosts.unlockText.text, boosts.unlockPriceText.text, boosts.textLevelNumber.text));
		click(boosts.unlockButton);
		Assert.False(panels.boostItemsPanel.gameObject.activeSelf);
		UnlockPanel unlock = open(Gval.MENUPANEL.UnlockPanel).GetComponent<UnlockPanel>();
		Assert.Equal((UnlockPanel.SetupType.UpgradeBoost, "300"), (UnlockPanel.setupType, unlock.priceText.text));
		click(unlock.transform.GetChild(1));
		// 700 less 300 leaves 400 coins; the next upgrade costs 900, and the boost panel returns.
		Assert.Equal((400f, 1), (ScoreCounter.instance.playerCoins, fox.characterBoost.boosts[0].currLevel));
		Assert.Equal(("2", "900", "400"), (boosts.textLevelNumber.text, boosts.unlockPriceText.text, panels.coinText.text));
		Assert.True(panels.boostItemsPanel.gameObject.activeSelf);
		Engine.RunFrames(30);
		// The unlock panel closes over the following frames.
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.UnlockPanel));

		click(boosts.rechargeButton);	// 5 more uses for 50 coins
		Assert.Equal(UnlockPanel.SetupType.RechargeBoost, UnlockPanel.setupType);
		click(open(Gval.MENUPANEL.UnlockPanel).GetChild(1));
		// 400 less 50 leaves 350 coins, and the uses read 5.
		Assert.Equal((350f, "5"), (ScoreCounter.instance.playerCoins, boosts.textUsesLeft.text));
		MouseDownMethodCall accessory = button(Loc.ID.button_boost, null);	// a button without a boost asset: accessory 1
		accessory.gameObject.AddComponent<BoostButtonInfo>().boostIndex = 1;
		click(accessory);
		// Index 1 on a button with no boost asset selects accessory 1, named Scarf.
		Assert.Equal("Scarf", boosts.textBoostName.text);
	}

	// A character with two boosts of its own: the second, once clicked, is the one the buttons and the upgrade take.
	[Fact]
	public void ASecondCharacterBoostStaysSelected()
	{
		build();
		BoostInfo foxBoosts = GlobalController.selectedCharacter.characterBoost;
		// The boost array is replaced with two entries, the second named Badger Dig.
		BoostInfo.Boost second = foxBoosts.boosts[0];
		second.boostName = Loc.ID.boost_badgerdig;
		foxBoosts.boosts = new[] { foxBoosts.boosts[0], second };
		chooseFox();
		click(panels.boostItemsPanel.GetChild(1));
		// Clicking the second thumbnail makes it the current boost, and the unlock panel then
		// works on boost id 1.
		Assert.Equal(("Badger Dig", Loc.ID.boost_badgerdig), (BoostInfoPanel.instance.textBoostName.text, GlobalController.currentCharacterBoost.boostName));
		click(BoostInfoPanel.instance.unlockButton);
		Assert.Equal(1, UnlockPanel.currentBoost.boostID);
	}

	[Fact]
	public void ChooseAndUnlockACharacter()
	{
		build();
		Transform fox = panels.characterSelect.transform.GetChild(0), badger = panels.characterSelect.transform.GetChild(1);
		click(fox);
		// Selecting an owned character scales its thumbnail to 1.3.
		Assert.Equal((ProgressPanelsV2.MenuScreen.CharacterSelect, 1.3f), (panels.currentMenuScreen, fox.localScale.x));
		click(badger);
		// The badger is locked at 500; below level 2 its button routes to the restricted message
		// with the required level 2 as its argument.
		Assert.Equal((ProgressPanelsV2.MenuScreen.CharacterLocked, "500"), (panels.currentMenuScreen, panels.characterUnlockCostText.GetComponent<Text>().text));
		MouseDownMethodCall action = panels.characterSelect.characterPanel.upgradeCharacterButton.GetComponent<MouseDownMethodCall>();
		Assert.Equal((Loc.ID.ui_restricted_clicked, "2"), (action.arg2, action.arg1));

		// At level 2 with 600 coins the same button turns to unlock.
		ScoreCounter.instance.playerLevel.level = 2;
		ScoreCounter.instance.playerCoins = 600f;
		click(badger);
		Assert.Equal(Loc.ID.button_unlock, action.arg2);
		click(action);
		// 600 less 500 leaves 100 coins; the badger joins the unlocked list and becomes the
		// selected character on the character select screen.
		Assert.Equal(100f, ScoreCounter.instance.playerCoins);
		Assert.Contains(Gval.GLOBALTYPE.ForestBadger, DatabaseEscape.instance.listUnlockedCharacters);
		Assert.Equal((ProgressPanelsV2.MenuScreen.CharacterSelect, Gval.GLOBALTYPE.ForestBadger), (panels.currentMenuScreen, GlobalController.selectedCharacter.myType));
	}

	[Fact]
	public void CreditsShowTheVersionScrollOnceAndReturnToScreen12()
	{
		build();
		click(sceneObject("SettingsButton"));
		click(sceneObject("CreditsButton"));
		Transform credits = open(Gval.MENUPANEL.CreditsPanel);
		ScrollRect scroll = credits.GetChild(1).GetComponent<ScrollRect>();
		// The first line of the credits text is the version.
		Assert.Equal("Version 1.0", credits.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text);
		float opened = Time.time;
		// After 110 frames the scroll is still at the top; it then runs down to 0.
		Engine.RunFrames(110);
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
		Assert.True(Engine.RunUntil(() => scroll.verticalNormalizedPosition <= 0f, 3000));
		Assert.InRange(Time.time - opened, 43f, 44.5f);	// 2 s, then 0.024 of the way a second
		// Child 0 closes the credits and goes back to Settings; the back button then leads to the
		// map.
		click(credits.GetChild(0));
		Assert.Equal(ProgressPanelsV2.MenuScreen.Settings, panels.currentMenuScreen);
		Engine.RunFrames(30);
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.CreditsPanel));
		click(sceneObject("BackButton"));
		Assert.Equal(ProgressPanelsV2.MenuScreen.Map, panels.currentMenuScreen);
	}

	[Fact]
	public void AnimatedMenuShowsHidesAndOpensItsPanels()
	{
		build();
		// The element moves linearly from y 100 to 0 over 0.5 s and is hidden at once before the
		// show starts.
		AnimatedMenu menu = panels.menuScreens[4];
		AnimatedMenuElement element = ui<AnimatedMenuElement>("Element", menu.transform);
		element.animType = AnimatedMenuElement.AnimType.PositionLocal;
		element.move = AnimatedMenuElement.AnimMovement.Linear;
		element.hidePos = new Vector3(0f, 100f, 0f);
		element.animDuration = 0.5f;
		element.hideImmediate(false);
		// The same one-element array serves as both the shown and the hidden list, and showing
		// opens CreditsPanel.
		menu.shownElements = menu.hiddenElements = new[] { element };
		menu.panels = new[] { Gval.MENUPANEL.CreditsPanel };
		menu.showAllAnimated();
		// After 15 frames the move is about halfway, so y is near 50, and the menu reports that it
		// is animating.
		Engine.RunFrames(15);
		Assert.InRange(element.transform.localPosition.y, 49f, 51f);
		Assert.True(panels.animating);
		// 16 more frames finish the move at 0, clear the animating flag and open the panel.
		Engine.RunFrames(16);
		Assert.Equal(0f, element.transform.localPosition.y);
		Assert.False(panels.animating);
		Assert.True(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.CreditsPanel));
		element.extraPos = new Vector3(0f, -50f, 0f);
		// The extra position is applied at once, without animating.
		element.showExtraImmediate();
		Assert.Equal(-50f, element.transform.localPosition.y);
		// Hiding animates, and the element is deactivated when it ends.
		menu.hideAllAnimated();
		Engine.RunFrames(31);
		Assert.False(element.gameObject.activeSelf);
	}

	[Fact]
	public void PopupShowsItsTextsAndWaitsForTheClick()
	{
		build();
		Popups popup = panels.popup;
		panels.showPopup(PopupPanel.POPUPTYPE.SOFTWARE_UPDATE, "Update", false);
		Engine.Frame();
		// The software-update popup has an empty header, the given text and the GREAT! button; the
		// false argument leaves the currency image hidden, while setup with true shows it.
		Assert.Equal(("", "Update", "GREAT!"), (popup.headerText.text, popup.infoText.text, popup.buttonText.text));
		Assert.False(popup.currencyImage.gameObject.activeSelf);
		bool ended = false;
		// ended stays false over frames while the popup waits; the button click lets it turn true
		// within two frames.
		popup.StartCoroutine(waitPressed(popup, () => ended = true));
		Engine.RunFrames(3);
		Assert.False(ended);
		click(popup.button);
		Engine.RunFrames(2);
		Assert.True(ended);
		popup.hide();
		Assert.False(popup.gameObject.activeSelf);
		popup.setup("Reward", "100", true);
		Assert.True(popup.currencyImage.gameObject.activeSelf);
	}

	static System.Collections.IEnumerator waitPressed(Popups popup, Action done)
	{
		// Yielding the popup's own coroutine means done runs only after waitButtonPressed has
		// finished.
		yield return popup.StartCoroutine(popup.waitButtonPressed());
		done();
	}

	[Fact]
	public void AccountRowsAndAHeldPressToDelete()
	{
		// The AccountManager is built by hand, so only the engine is reset and no menu is loaded.
		Engine.Reset();
		AccountManager accounts = new GameObject("Accounts").AddComponent<AccountManager>();
		accounts.imageGoogle = new Sprite();
		// The row template gets Icon, Name and Delete as children 0 to 2; its delete image starts
		// disabled and the template inactive.
		accounts.AccountList = ui<RectTransform>("List", accounts.transform);
		accounts.AccountRow = ui<RectTransform>("Row", accounts.transform);
		ui<Image>("Icon", accounts.AccountRow);
		ui<LocalizationUIElement>("Name", accounts.AccountRow);
		accounts.AccountRow.gameObject.AddComponent<AccountManagerRow>().deleteImage = ui<Image>("Delete", accounts.AccountRow);
		// Child 2 is the Delete image, disabled until a long press.
		accounts.AccountRow.GetChild(2).GetComponent<Image>().enabled = false;
		accounts.AccountRow.gameObject.SetActive(false);
		accounts.inputAccountName = ui<InputField>("Name", accounts.transform);
		accounts.inputPassword = ui<InputField>("Password", accounts.transform);
		accounts.randomPassword = ui<Toggle>("Random", accounts.transform);

		accounts.inputAccountName.text = "Bob";
		// Logging in adds a list row with the typed name and the account's sprite.
		accounts.loginGoogle();
		Transform row = accounts.AccountList.GetChild(0);
		Assert.Equal("Bob", row.GetChild(1).GetComponent<Text>().text);
		Assert.Same(accounts.imageGoogle, row.GetChild(0).GetComponent<Image>().sprite);
		accounts.randomPassword.isOn = true;
		// With the random-password toggle on, the handler makes the password field
		// non-interactive.
		accounts.toggleOnlyThis();
		Assert.False(accounts.inputPassword.interactable);

		AccountManagerRow held = row.GetComponent<AccountManagerRow>();
		// A press held for 50 frames and then released leaves delete hidden.
		held.mouseDown();
		Engine.RunFrames(50);
		held.mouseUp();
		Engine.RunFrames(30);
		Assert.False(held.deleteImage.enabled);
		// A press held for 62 frames shows it, so the hold needed lies between those two lengths.
		held.mouseDown();
		Engine.RunFrames(62);
		Assert.True(held.deleteImage.enabled);
		// Delete removes the row by the next frame.
		held.deleteClicked();
		Engine.Frame();
		Assert.Equal(0, accounts.AccountList.childCount);
	}

	[Fact]
	public void SlotMachineStopsOn45DegreesAndPays20Coins()
	{
		build();
		SlotMachine slot = panels.tableMap.transform.GetChild(0).GetComponent<SlotMachine>();
		Rigidbody[] wheels = { slot.wheel1, slot.wheel2, slot.wheel3 };
		// After 20 frames the pulled lever is tilted between 30 and 51 degrees.
		click(slot.leverHolder);
		Engine.RunFrames(20);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, slot.leverHolder.localRotation), 30f, 51f);
		// The spin pays out 20 coins within at most 10000 frames.
		Assert.True(Engine.RunUntil(() => ScoreCounter.instance.playerCoins == 20f, 10000));
		Assert.Equal("20", panels.coinText.text);
		// Each wheel's forward vector is turned into an angle in the y-z plane and divided by 45;
		// it must be within 0.02 of a whole number, so 90 degrees gives 2.0 and every wheel rests
		// on a 45-degree step.
		foreach (Rigidbody wheel in wheels)
		{
			Vector3 f = wheel.transform.forward;
			float steps = Mathf.Atan2(f.y, f.z) * Mathf.Rad2Deg / 45f;
			Assert.InRange(System.Math.Abs(steps - System.Math.Round(steps)), 0, 0.02);
		}
		Engine.RunFrames(150);
		// Split gives one more piece than there are matches, hence the minus one; 21 coin objects
		// must be on screen.
		Assert.Equal(21, Engine.Screen().Split("Coin(Clone)").Length - 1);	// slung out
		// The low lights' texture offset has moved away from zero.
		Assert.NotEqual(Vector2.zero, slot.lightsLow.material.mainTextureOffset);
	}

	[Fact]
	public void RouterDoesTheActionEachIdNames()
	{
		build();
		foxGuide guide = foxGuide.instance;
		Transform anchor = panels.transform;
		// Each id adds one floating text: the restricted message puts its argument in as the
		// level, while the other two show fixed texts.
		guide.foxGuideEventReceivedTarget(Loc.ID.ui_restricted_clicked, "3", anchor);
		guide.foxGuideEventReceivedTarget(Loc.ID.ui_max, null, anchor);
		guide.foxGuideEventReceivedTarget(Loc.ID.ui_text_nointernetconnection, "", anchor);
		Assert.Equal("Reach level 3 first|Max|No internet connection|", floatingTexts());
		Hunters_base hunters = panels.tableMap.huntersBase.GetComponent<Hunters_base>();
		for (int i = 0; i < 4; i++)
			hunters.hitBase();	// the last hit destroys the vault: the map says so when it shows again
		hunters.gameObject.SetActive(false);
		hunters.gameObject.SetActive(true);
		Assert.Equal("The hunters' vault exploded!", guide.message.text);
		// Both ids pass their argument on as the ad placement.
		guide.foxGuideEventReceived(Loc.ID.ui_watch_ad, "IAP_Store");
		Assert.Equal("IAP_Store", Supersonic.Agent.lastPlacementRequested);
		guide.foxGuideEventReceived(Loc.ID.button_free_upgrade, "7");
		Assert.Equal("7", Supersonic.Agent.lastPlacementRequested);
		Time.timeScale = 0f;
		// Resume sets timeScale back to 1 and returns to the in-game screen.
		guide.foxGuideEventReceived(Loc.ID.button_resume, null);
		Assert.Equal((1f, ProgressPanelsV2.MenuScreen.InGame), (Time.timeScale, panels.currentMenuScreen));

		chooseFox();	// the level's first goals, each a marker that opens the skip panel
		ScoreCounter.instance.playerDiamonds = 100f;
		// Skipping the first goal at 100 diamonds costs 10, leaving 90, and completes achievement
		// 0.
		click(panels.infoView.goalView.GetChild(3).GetChild(0));
		click(open(Gval.MENUPANEL.SkipGoalPanel).GetComponent<SkipGoalPanel>().skipButton);
		Assert.True(ResLoad.instance.levelAchievements.achievements[0].completed);
		Assert.Equal(90f, ScoreCounter.instance.playerDiamonds);

		// Level up moves the set (0, 0) to challenge 2, saves player level "1" and unlocks FOREST
		// 2.
		guide.foxGuideEventReceived(Loc.ID.ui_level_up, "");
		Assert.Equal(2, ChallengeUpdater.instance.findChallengeSet(0, 0).challengeId);
		Assert.Equal((1, "1"), (ScoreCounter.instance.playerLevel.level, Settings.getSettingUser(DatabaseEscape.KeyValueUser.playerLevel)));
		Assert.Contains(new KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.FOREST, 2), DatabaseEscape.instance.listUnlockedLevels);

		// ui_upgrade_character opens the unlock panel in upgrade-character mode, and button_close
		// shuts it.
		guide.foxGuideEventReceived(Loc.ID.ui_upgrade_character, null);
		Assert.Equal(UnlockPanel.SetupType.UpgradeCharacter, UnlockPanel.setupType);
		guide.foxGuideEventReceived(Loc.ID.button_close, null);
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.UnlockPanel));
		// button_openchest with "3" opens the shop at start type 3, scrolled fully to 1.
		guide.foxGuideEventReceived(Loc.ID.button_openchest, "3");
		Assert.Equal((3, 1f), (ShopPanel.startType, shopLayout().parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition));
		guide.foxGuideEventReceived(Loc.ID.button_close, null);
	}

	[Fact]
	public void PanelsOpenOnceAndCloseLastFirst()
	{
		build();
		MenuPanels.instance.showPanel(Gval.MENUPANEL.ShopPanel);
		MenuPanels.instance.showPanel(Gval.MENUPANEL.CreditsPanel);
		Transform credits = open(Gval.MENUPANEL.CreditsPanel);
		// A second show of an open panel reuses the same instance.
		MenuPanels.instance.showPanel(Gval.MENUPANEL.CreditsPanel);
		Assert.Same(credits, open(Gval.MENUPANEL.CreditsPanel));
		// Panels close in reverse order of opening: Credits first, then Shop.
		MenuPanels.instance.closeLastPanel();
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.CreditsPanel));
		Assert.True(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.ShopPanel));
		MenuPanels.instance.closeLastPanel();
		Assert.False(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.ShopPanel));
	}
}
