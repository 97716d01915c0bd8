using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The host's part for the menu tests: the main menu's objects with their inspector values, and the
// loads the startup does (translations, database, settings, scores). Clicks go through Engine.Click.
public static class MenuScene
{
	public static ProgressPanelsV2 panels;

	public static T ui<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
	}

	public static MouseDownMethodCall button(Loc.ID id, string arg, Transform parent)
	{
		MouseDownMethodCall mdm = ui<MouseDownMethodCall>("Button_" + id, parent);
		mdm.arg2 = id;
		mdm.arg1 = arg;
		return mdm;
	}

	public static void click(Component c)
	{
		Engine.Click(c.gameObject);
	}

	public static bool waitFor(Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition(); i++)
		{
			Engine.Frame();
			Thread.Sleep(5);
		}
		return condition();
	}

	// The floating texts shown now, joined.
	public static string floatingTexts()
	{
		string all = "";
		foreach (Transform t in panels.floatingTextHolder)
			all += t.GetComponent<Text>().text + "|";
		return all;
	}

	public static void build()
	{
		Engine.Reset();
		Engine.DataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
		Loc.instantiate(Resources.Load<TextAsset>("XFiles/translations").text);
		Loc.instance.loadLang(Loc.instance.getLangId("English"));

		GameObject glob = new GameObject("GlobCont");
		glob.tag = "GlobCont";
		glob.AddComponent<Prime31.InAppPurchase>();
		glob.AddComponent<GlobalController>();
		glob.AddComponent<foxGuide>().message = ui<Text>("GuideMessage", glob.transform);
		glob.AddComponent<ResLoad>();
		glob.AddComponent<Settings>();
		glob.AddComponent<ScoreCounter>();
		glob.AddComponent<ClientSideEvents>();
		glob.AddComponent<NotificationEventDispatcher>();
		glob.AddComponent<DatabaseEscape>();
		Assert.True(waitFor(() => DatabaseEscape.instance.startupDone));
		Settings.instance.loadSettings();
		ScoreCounter.instance.loadValues();
		new ChallengeUpdater().init();
		GlobalController.selectedCharacter = ResLoad.instance.themeInfos[0].characters[0];
		GlobalController.currentGameMode = GlobalController.GAMEMODE.GAMEMODE_NORMAL;

		Transform canvas = new GameObject("Menu", typeof(RectTransform)).transform;
		panels = canvas.gameObject.AddComponent<ProgressPanelsV2>();
		panels.menuScreens = new AnimatedMenu[13];
		for (int i = 0; i < panels.menuScreens.Length; i++)
		{
			AnimatedMenu screen = ui<AnimatedMenu>("Screen" + i, canvas);
			screen.hiddenElements = screen.extraElements = new AnimatedMenuElement[0];
			screen.shownElements = new AnimatedMenuElement[i == 1 ? 3 : 0];
			for (int e = 0; e < screen.shownElements.Length; e++)
				screen.shownElements[e] = ui<AnimatedMenuElement>("Element" + e, screen.transform);
			screen.panels = new Gval.MENUPANEL[0];
			panels.menuScreens[i] = screen;
		}
		panels.coinText = ui<Text>("Coins", canvas);
		panels.diamondText = ui<Text>("Diamonds", canvas);
		panels.energyText = ui<Text>("Energy", canvas);
		panels.headerText = ui<Text>("Header", canvas);
		panels.floatingTextHolder = ui<RectTransform>("FloatingTexts", canvas);
		panels.loadingView = ui<RectTransform>("Loading", canvas).gameObject;
		panels.SelectObjectsPanel = ui<RectTransform>("SelectObjects", canvas);
		panels.characterDisplay = new GameObject("CharacterDisplay", typeof(SpriteRenderer)).transform;
		panels.characterUnlockCostText = ui<LocalizationUIElement>("UnlockCost", canvas).transform;
		panels.popup = ui<Popups>("Popup", canvas);
		panels.popup.headerText = ui<Text>("Header", panels.popup.transform);
		panels.popup.infoText = ui<Text>("Info", panels.popup.transform);
		panels.popup.button = ui<Button>("Ok", panels.popup.transform);
		panels.popup.buttonText = ui<Text>("Label", panels.popup.button.transform);
		panels.popup.currencyImage = ui<Image>("Currency", panels.popup.transform);
		panels.popup.gameObject.SetActive(false);

		// boost buttons: one character boost, then the two general ones
		panels.boostItemsPanel = ui<RectTransform>("BoostItems", canvas);
		for (int i = 0; i < 3; i++)
		{
			MouseDownMethodCall boost = button(Loc.ID.button_boost, null, panels.boostItemsPanel);
			boost.gameObject.AddComponent<BoostButtonInfo>();
			ui<Image>("Selected", boost.transform).gameObject.SetActive(false);
			ui<RawImage>("Frame", boost.transform);
			ui<Text>("Uses", ui<RectTransform>("Counter", boost.transform));
		}

		buildCharacters(canvas);
		panels.levelPanel = ui<LevelPanel>("LevelPanel", canvas);
		panels.levelPanel.progressPanels = panels;
		panels.levelPanel.levelThumbnailLayoutter = ui<RectTransform>("Levels", panels.levelPanel.transform);
		panels.levelPanel.levelText = ui<Text>("LevelName", panels.levelPanel.transform);
		panels.levelPanel.starsLayouter = ui<RectTransform>("Stars", panels.levelPanel.transform);
		panels.levelPanel.levelThumbnailPrefab = Resources.Load<RectTransform>("Prefabs/Menu/Templates/LevelThumbnail");

		// goal view: 0-1 title and status, 2 progress, 3-5 goal slots, 6-8 level up, reward, stars, 9 skip, 10 continue
		panels.infoView = ui<InfoView>("InfoView", canvas);
		RectTransform goals = panels.infoView.goalView = ui<RectTransform>("Goals", panels.infoView.transform);
		for (int i = 0; i < 11; i++)
			if (i < 2) ui<Text>("Goal" + i, goals);
			else if (i < 9) ui<RectTransform>("Goal" + i, goals);
			else ui<Button>("Goal" + i, goals);
		ui<GoalUpdater>("GoalUpdater", canvas);
		panels.FeedView = ui<FeedView>("Feed", canvas);
		panels.FeedView.FeedLayout = ui<RectTransform>("FeedLayout", panels.FeedView.transform);
		panels.FeedView.countText = ui<Text>("FeedCount", panels.FeedView.transform);

		MainMenu menu = canvas.gameObject.AddComponent<MainMenu>();
		menu.darken = ui<Image>("Darken", canvas).gameObject;
		menu.characterDisplayCamera = new GameObject("CharacterCamera", typeof(Camera)).transform;
		GlobalController.activeCamera = menu.characterDisplayCamera;
		menu.mapPathController = ui<MapPathController>("MapPath", canvas);
		menu.mapPathController.path = ui<RectTransform>("Path", menu.mapPathController.transform);
		for (int t = 0; t < 3; t++)
		{
			RectTransform theme = ui<RectTransform>("Theme" + t, menu.mapPathController.path);
			for (int l = 0; l < 5; l++)
				ui<Text>("Level" + l, theme);
		}
		ui<MenuPanels>("Panels", canvas);
		Engine.Frame();
		panels.updateCoinValue();
		panels.updateDiamondValue();
		panels.updateEnergyValue();
	}

	static void buildCharacters(Transform canvas)
	{
		GameObject panelObject = ui<RectTransform>("CharacterPanel", canvas).gameObject;
		panelObject.SetActive(false);	// its Awake needs the button
		CharacterPanel characterPanel = panelObject.AddComponent<CharacterPanel>();
		characterPanel.progressPanels = panels;
		characterPanel.headerCurrentCharacter = ui<LocalizationUIElement>("CharacterName", characterPanel.transform);
		Button upgrade = ui<Button>("Upgrade", characterPanel.transform);
		upgrade.gameObject.AddComponent<Image>();
		upgrade.gameObject.AddComponent<MouseDownMethodCall>();
		RectTransform price = ui<RectTransform>("Price", upgrade.transform);
		ui<LocalizationUIElement>("Amount", price);
		ui<Image>("Currency", price);
		ui<LocalizationUIElement>("Label", upgrade.transform);
		characterPanel.upgradeCharacterButton = upgrade;
		panelObject.SetActive(true);

		CharacterSelect select = ui<CharacterSelect>("Characters", characterPanel.transform);
		select.characterPanel = characterPanel;
		select.progressPanels = panels;
		RectTransform templates = ui<RectTransform>("CharacterTemplates", canvas);
		templates.gameObject.SetActive(false);
		CharacterThumbnail thumbnail = ui<CharacterThumbnail>("Thumbnail", templates);
		thumbnail.gameObject.AddComponent<Image>();
		thumbnail.gameObject.AddComponent<MouseDownMethodCall>();
		ui<Image>("Lock", thumbnail.transform);
		select.characterThumbnailPrefab = thumbnail.GetComponent<RectTransform>();
		panels.characterSelect = select;
	}
}
