using UnityEngine;
using UnityEngine.UI;

// The scenes the host registers: 0 the loader, "init" the main menu, built in code with the
// inspector values the jobs need. The engine runs Awake after a builder returns.
public static class Scenes
{
	public static void register(bool network)
	{
		Engine.RegisterScene(0, "loader", loader);
		Engine.RegisterScene(1, "init", () => init(network));
	}

	public static T ui<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
	}

	// Init on the camera; its canvas: the slider (child 1 holds the fill), text, background and logo.
	public static void loader()
	{
		GameObject camera = new GameObject("Camera", typeof(Camera), typeof(AudioListener));
		Init init = camera.AddComponent<Init>();
		Transform canvas = new GameObject("LoaderCanvas", typeof(Canvas)).transform;
		init.slider = ui<Slider>("Slider", canvas);
		ui<Image>("Background", init.slider.transform);
		ui<Image>("Fill", ui<RectTransform>("FillArea", init.slider.transform));
		init.slider.gameObject.SetActive(false);
		init.text = ui<Text>("Text", canvas).transform;
		init.backGroundImage = ui<Image>("Background", canvas).transform;
		init.backGroundImage.gameObject.SetActive(false);
		init.logo = ui<Image>("Logo", canvas).transform;
	}

	public static void init(bool network)
	{
		GameObject glob = new GameObject("GlobCont");
		glob.tag = "GlobCont";
		glob.AddComponent<Prime31.InAppPurchase>();
		glob.AddComponent<GlobalController>();
		glob.AddComponent<foxGuide>().message = ui<Text>("GuideMessage", glob.transform);
		glob.AddComponent<ResLoad>();
		glob.AddComponent<Settings>().features.network = network;
		glob.AddComponent<ScoreCounter>();
		glob.AddComponent<ClientSideEvents>();
		glob.AddComponent<NotificationEventDispatcher>();
		glob.AddComponent<DatabaseEscape>();
		glob.AddComponent<SocialMediaManager>();
		glob.AddComponent<Network.NetworkClient>();

		Transform canvas = new GameObject("Menu", typeof(RectTransform)).transform;
		ProgressPanelsV2 panels = canvas.gameObject.AddComponent<ProgressPanelsV2>();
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
		panels.loadingView.SetActive(false);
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
			MouseDownMethodCall boost = ui<MouseDownMethodCall>("Boost" + i, panels.boostItemsPanel);
			boost.arg2 = Loc.ID.button_boost;
			boost.gameObject.AddComponent<BoostButtonInfo>();
			ui<Image>("Selected", boost.transform).gameObject.SetActive(false);
			ui<RawImage>("Frame", boost.transform);
			ui<Text>("Uses", ui<RectTransform>("Counter", boost.transform));
		}

		// the table map's hunters' base, its targets taken out from the top
		panels.tableMap = new GameObject("TableMap").AddComponent<TableMap>();
		Hunters_base hunters = new GameObject("HuntersBase").AddComponent<Hunters_base>();
		hunters.transform.SetParent(panels.tableMap.transform);
		hunters.targets = new Transform[4];
		for (int i = 0; i < 4; i++)
			(hunters.targets[i] = new GameObject("Target" + i).transform).SetParent(hunters.transform);
		panels.tableMap.huntersBase = hunters.transform;

		characters(canvas, panels);
		panels.levelPanel = ui<LevelPanel>("LevelPanel", canvas);
		panels.levelPanel.progressPanels = panels;
		panels.levelPanel.levelThumbnailLayoutter = ui<RectTransform>("Levels", panels.levelPanel.transform);
		panels.levelPanel.levelText = ui<Text>("LevelName", panels.levelPanel.transform);
		panels.levelPanel.starsLayouter = ui<RectTransform>("Stars", panels.levelPanel.transform);
		for (int i = 0; i < 3; i++)
			ui<Image>("Star" + i, panels.levelPanel.starsLayouter);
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
		menu.cartoon = ui<RectTransform>("Cartoon", canvas).gameObject;
		menu.cartoon.SetActive(false);
		ui<MenuPanels>("Panels", canvas);
	}

	static void characters(Transform canvas, ProgressPanelsV2 panels)
	{
		CharacterPanel characterPanel = ui<CharacterPanel>("CharacterPanel", canvas);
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
