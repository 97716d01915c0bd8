/*
 * Builds both scenes in code. register gives the engine one builder per scene index, and each
 * builder creates GameObjects, adds components and fills the fields and button listeners those
 * components need. ui is the shared helper that every UI object goes through. init first fills the
 * persistent GlobCont controller object, then the Menu canvas. The canvas's ProgressPanelsV2 gets
 * thirteen empty AnimatedMenu screens, and screen later gives four of them their animated
 * elements. Each builder sets every field before returning, so components that read them in Awake
 * already see them.
 */
using UnityEngine;
using UnityEngine.UI;

// The scenes the host registers: 0 the loader, "init" the main menu, built in code with the
// inspector values the game needs. The engine runs Awake after a builder returns.
public static class Scenes
{
	/// <summary>
	/// The lambda captures network, so every build of scene 1 receives the value passed here. The
	/// loader builder takes no argument.
	/// </summary>
	public static void register(bool network)
	{
		Engine.RegisterScene(0, "loader", loader);
		Engine.RegisterScene(1, "init", () => init(network));
	}

	/// <summary>
	/// Creates a named GameObject that already has a RectTransform and parents it with
	/// worldPositionStays false, so it keeps local layout values under the parent. Asking for
	/// RectTransform returns the one the object was created with; any other T is added as a new
	/// component. Example: ui&lt;Text&gt;("Header", canvas) gives a child of canvas with a
	/// RectTransform and a Text, and returns the Text.
	/// </summary>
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
		// The slider's children are made in the order Background, then FillArea, so FillArea is
		// child 1 with Fill under it. Swapping these two calls would move the fill to another
		// index.
		init.slider = ui<Slider>("Slider", canvas);
		ui<Image>("Background", init.slider.transform);
		ui<Image>("Fill", ui<RectTransform>("FillArea", init.slider.transform));
		// The slider and the canvas background start hidden. The text and the logo stay visible.
		init.slider.gameObject.SetActive(false);
		// Text, background and logo are stored as Transforms, not as their Text or Image
		// components.
		init.text = ui<Text>("Text", canvas).transform;
		init.backGroundImage = ui<Image>("Background", canvas).transform;
		init.backGroundImage.gameObject.SetActive(false);
		init.logo = ui<Image>("Logo", canvas).transform;
	}

	public static void init(bool network)
	{
		// Assigning a tag only works for a tag defined in the project's tag list.
		GameObject glob = new GameObject("GlobCont");
		glob.tag = "GlobCont";
		glob.AddComponent<Prime31.InAppPurchase>();
		glob.AddComponent<GlobalController>();
		// The guide's message Text is a child of GlobCont itself, not of the menu canvas.
		glob.AddComponent<foxGuide>().message = ui<Text>("GuideMessage", glob.transform);
		glob.AddComponent<ResLoad>();
		// Settings is added first and its features are written right after, so the network flag
		// always comes from register's argument.
		Settings settings = glob.AddComponent<Settings>();
		settings.features.network = network;
		settings.features.inAppBilling = true;	// the store stand-in answers unpaid
		glob.AddComponent<ScoreCounter>();
		glob.AddComponent<ClientSideEvents>();
		glob.AddComponent<NotificationEventDispatcher>();
		glob.AddComponent<DatabaseEscape>();
		glob.AddComponent<SocialMediaManager>();
		glob.AddComponent<Network.NetworkClient>();

		Transform canvas = new GameObject("Menu", typeof(RectTransform)).transform;
		ProgressPanelsV2 panels = canvas.gameObject.AddComponent<ProgressPanelsV2>();
		// Thirteen screens are created, but only Map, CharacterSelect, CharacterLocked and
		// Settings get elements below.
		panels.menuScreens = new AnimatedMenu[13];
		for (int i = 0; i < panels.menuScreens.Length; i++)
		{
			AnimatedMenu screen = ui<AnimatedMenu>("Screen" + i, canvas);
			// All three element fields point at one zero-length array, and panels is empty as
			// well, so no screen has a null array. For four screens, screen later replaces
			// shownElements and hiddenElements; extraElements stays empty on every screen.
			screen.hiddenElements = screen.shownElements = screen.extraElements = new AnimatedMenuElement[0];
			screen.panels = new Gval.MENUPANEL[0];
			panels.menuScreens[i] = screen;
		}
		// Only CharacterSelect lists a panel, BoostPanel. The character back button closes it
		// again with closeLastPanel.
		panels.menuScreens[(int)ProgressPanelsV2.MenuScreen.CharacterSelect].panels = new[] { Gval.MENUPANEL.BoostPanel };
		// the HUD's counters open the shop at their entries (ShopPanel.startType)
		panels.coinText = shopOpener("Coins", "0", canvas);
		// Each counter's arg1 is its position as a string: "0" for coins, "1" for diamonds, "2"
		// for energy.
		panels.diamondText = shopOpener("Diamonds", "1", canvas);
		panels.energyText = shopOpener("Energy", "2", canvas);
		// Only the energy counter listens for shop_energy_add_1. Its NotificationCreator keeps
		// whatever type the component defaults to, because none is set here.
		panels.energyText.gameObject.AddComponent<NotificationEventListener>().MyNotificationEvents = new[] { Loc.ID.shop_energy_add_1 };
		panels.energyText.gameObject.AddComponent<NotificationCreator>();
		panels.headerText = ui<Text>("Header", canvas);
		panels.floatingTextHolder = ui<RectTransform>("FloatingTexts", canvas);
		panels.loadingView = ui<RectTransform>("Loading", canvas).gameObject;
		// The loading view starts inactive. The field stores its GameObject, not a component.
		panels.loadingView.SetActive(false);
		panels.SelectObjectsPanel = ui<RectTransform>("SelectObjects", canvas);
		// The character display is a world-space sprite object and is not a child of the canvas.
		panels.characterDisplay = new GameObject("CharacterDisplay", typeof(SpriteRenderer)).transform;
		panels.characterUnlockCostText = ui<LocalizationUIElement>("UnlockCost", canvas).transform;
		panels.popup = ui<Popups>("Popup", canvas);
		panels.popup.headerText = ui<Text>("Header", panels.popup.transform);
		panels.popup.infoText = ui<Text>("Info", panels.popup.transform);
		panels.popup.button = ui<Button>("Ok", panels.popup.transform);
		panels.popup.buttonText = ui<Text>("Label", panels.popup.button.transform);
		panels.popup.currencyImage = ui<Image>("Currency", panels.popup.transform);
		// The popup's children are all created before it is deactivated. They stay active
		// themselves and appear whenever the popup does.
		panels.popup.gameObject.SetActive(false);

		// boost buttons: one character boost, then the two general ones
		panels.boostItemsPanel = ui<RectTransform>("BoostItems", canvas);
		// Each boost button's children are created in the order Selected, Frame, Counter, with the
		// Uses text under Counter. The Selected image starts off.
		for (int i = 0; i < 3; i++)
		{
			MouseDownMethodCall boost = ui<MouseDownMethodCall>("Boost" + i, panels.boostItemsPanel);
			boost.arg2 = Loc.ID.button_boost;
			boost.gameObject.AddComponent<BoostButtonInfo>();
			ui<Image>("Selected", boost.transform).gameObject.SetActive(false);
			ui<RawImage>("Frame", boost.transform);
			ui<Text>("Uses", ui<RectTransform>("Counter", boost.transform));
		}

		// the table map's hunters' base, its targets taken out from the top, its slot machine and Easter base
		panels.tableMap = new GameObject("TableMap").AddComponent<TableMap>();
		// The slot machine is parented first, so the table map's children are SlotMachine,
		// EasterBase and HuntersBase, in that order.
		slotMachine(panels.tableMap.transform);
		EnableBaseOnSpecialEvent easter = new GameObject("EasterBase").AddComponent<EnableBaseOnSpecialEvent>();
		easter.transform.SetParent(panels.tableMap.transform);
		GameObject eggs = new GameObject("EasterEggs");
		eggs.transform.SetParent(easter.transform);
		eggs.SetActive(false);	// until an Easter event is in its dates
		Hunters_base hunters = new GameObject("HuntersBase").AddComponent<Hunters_base>();
		hunters.transform.SetParent(panels.tableMap.transform);
		// The four targets become children of the hunters' base in order, Target0 to Target3.
		hunters.targets = new Transform[4];
		for (int i = 0; i < 4; i++)
			(hunters.targets[i] = new GameObject("Target" + i).transform).SetParent(hunters.transform);
		// The table map holds the hunters' base as a Transform, not as its Hunters_base component.
		panels.tableMap.huntersBase = hunters.transform;

		// characters needs panels to exist already, and it sets panels.characterSelect.
		characters(canvas, panels);
		panels.levelPanel = ui<LevelPanel>("LevelPanel", canvas);
		// The level panel gets a back reference to panels, as the character panel and
		// CharacterSelect do in characters.
		panels.levelPanel.progressPanels = panels;
		panels.levelPanel.levelThumbnailLayoutter = ui<RectTransform>("Levels", panels.levelPanel.transform);
		panels.levelPanel.levelText = ui<Text>("LevelName", panels.levelPanel.transform);
		panels.levelPanel.starsLayouter = ui<RectTransform>("Stars", panels.levelPanel.transform);
		for (int i = 0; i < 3; i++)
			ui<Image>("Star" + i, panels.levelPanel.starsLayouter);
		// This template is the only menu part loaded from Resources. If the asset is absent,
		// Resources.Load returns null and the field stays null.
		panels.levelPanel.levelThumbnailPrefab = Resources.Load<RectTransform>("Prefabs/Menu/Templates/LevelThumbnail");

		// goal view: 0-1 title and status, 2 progress, 3-5 goal slots, 6-8 level up, reward, stars, 9 skip, 10 continue
		panels.infoView = ui<InfoView>("InfoView", canvas);
		RectTransform goals = panels.infoView.goalView = ui<RectTransform>("Goals", panels.infoView.transform);
		// Slots 0 and 1 become Text, slots 2 to 8 bare RectTransforms, and slots 9 and 10 Buttons,
		// so Goal9 is the skip button and Goal10 the continue button.
		for (int i = 0; i < 11; i++)
			if (i < 2) ui<Text>("Goal" + i, goals);
			else if (i < 9) ui<RectTransform>("Goal" + i, goals);
			else ui<Button>("Goal" + i, goals);
		// GoalUpdater is created with no fields set and nothing refers to it.
		ui<GoalUpdater>("GoalUpdater", canvas);
		panels.FeedView = ui<FeedView>("Feed", canvas);
		panels.FeedView.FeedLayout = ui<RectTransform>("FeedLayout", panels.FeedView.transform);
		panels.FeedView.countText = ui<Text>("FeedCount", panels.FeedView.transform);
		// The feed listens for event_clientside, and its creator builds UI_CLIENTSIDE_EVENT
		// entries under FeedLayout.
		panels.FeedView.gameObject.AddComponent<NotificationEventListener>().MyNotificationEvents = new[] { Loc.ID.event_clientside };
		NotificationCreator feedEntries = panels.FeedView.gameObject.AddComponent<NotificationCreator>();
		feedEntries.myNotificationType = NotificationCreator.NOTIFICATION_CREATION_TYPE.UI_CLIENTSIDE_EVENT;
		feedEntries.objects = new Transform[] { panels.FeedView.FeedLayout };

		MainMenu menu = canvas.gameObject.AddComponent<MainMenu>();
		menu.darken = ui<Image>("Darken", canvas).gameObject;
		menu.characterDisplayCamera = new GameObject("CharacterCamera", typeof(Camera)).transform;
		// While the menu is built, the static active camera is the character display camera, which
		// is not under the canvas.
		GlobalController.activeCamera = menu.characterDisplayCamera;
		menu.mapPathController = ui<MapPathController>("MapPath", canvas);
		menu.mapPathController.path = ui<RectTransform>("Path", menu.mapPathController.transform);
		for (int t = 0; t < 3; t++)
		{
			// themeIndex copies t because a for loop's variable is shared across iterations.
			// Capturing t itself would make every theme button call showThemeLevel(3, 0).
			int themeIndex = t;
			Button theme = ui<Button>("Theme" + t, menu.mapPathController.path);	// a click shows its theme
			theme.onClick.AddListener(() => panels.showThemeLevel(themeIndex, 0));
			// Each theme button holds five level labels, Level0 to Level4.
			for (int l = 0; l < 5; l++)
				ui<Text>("Level" + l, theme.transform);
		}
		menu.cartoon = ui<RectTransform>("Cartoon", canvas).gameObject;
		// A click anywhere on the cartoon hides it again. MainMenu.showCartoon turns it back on.
		menu.cartoon.AddComponent<Button>().onClick.AddListener(() => menu.cartoon.SetActive(false));
		menu.cartoon.SetActive(false);
		ui<MenuPanels>("Panels", canvas);

		// the zero-energy ad offer, shown by nothing in the code
		AdPanel ad = ui<AdPanel>("AdPanel", canvas);
		// The Watch and Cancel buttons call the ad panel's own watch and cancel methods.
		ui<Button>("Watch", ad.transform).onClick.AddListener(ad.watch);
		ui<Button>("Cancel", ad.transform).onClick.AddListener(ad.cancel);
		ad.gameObject.SetActive(false);

		// the screens' elements: the map (0) shows, the others start hidden
		Button settingsButton = ui<Button>("SettingsButton", canvas), credits = ui<Button>("CreditsButton", canvas), back = ui<Button>("BackButton", canvas);
		Button characterBack = ui<Button>("CharacterBackButton", canvas), lockedBack = ui<Button>("LockedBackButton", canvas);
		settingsButton.onClick.AddListener(() => panels.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.Settings));
		credits.onClick.AddListener(() => MenuPanels.instance.showPanel(Gval.MENUPANEL.CreditsPanel));
		// All three back buttons send the menu to the Map screen.
		foreach (Button toMap in new[] { back, characterBack, lockedBack })
			toMap.onClick.AddListener(() => panels.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.Map));
		// This button now has two listeners, which run in the order they were added: first the
		// change to the Map screen, then closing the last panel.
		characterBack.onClick.AddListener(() => MenuPanels.instance.closeLastPanel());	// the boost panel screen 1 opened
		// Each part appears in exactly one call, so each gets a single AnimatedMenuElement.
		// Listing a part for two screens would give it two such components.
		screen(panels, ProgressPanelsV2.MenuScreen.Map, menu.mapPathController, settingsButton);
		screen(panels, ProgressPanelsV2.MenuScreen.CharacterSelect, panels.levelPanel, panels.infoView, panels.boostItemsPanel, characterBack);
		screen(panels, ProgressPanelsV2.MenuScreen.CharacterLocked, panels.characterUnlockCostText, lockedBack);
		screen(panels, ProgressPanelsV2.MenuScreen.Settings, credits, back);
	}

	/// <summary>
	/// Turns a new counter Text into a shop opener: on mouse down it sends button_openchest with
	/// startType as arg1. It returns the Text for the panels' counter field.
	/// </summary>
	static Text shopOpener(string name, string startType, Transform canvas)
	{
		Text counter = ui<Text>(name, canvas);
		MouseDownMethodCall opener = counter.gameObject.AddComponent<MouseDownMethodCall>();
		opener.arg2 = Loc.ID.button_openchest;
		opener.arg1 = startType;
		return counter;
	}

	// A screen's elements slide down out of view when it hides, and go inactive.
	static void screen(ProgressPanelsV2 panels, ProgressPanelsV2.MenuScreen index, params Component[] parts)
	{
		// Each part gets its own AnimatedMenuElement. When the screen hides, the element moves in
		// local position to 2000 units below, over 0.3 seconds.
		AnimatedMenuElement[] elements = new AnimatedMenuElement[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			elements[i] = parts[i].gameObject.AddComponent<AnimatedMenuElement>();
			elements[i].animType = AnimatedMenuElement.AnimType.PositionLocal;
			elements[i].hidePos = new Vector3(0f, -2000f, 0f);
			elements[i].animDuration = 0.3f;
			// The starting elapsed value, 0 for Map and 1 for every other screen, is the only
			// per-screen difference, so it alone decides how each screen starts.
			elements[i].animElapsed = index == ProgressPanelsV2.MenuScreen.Map ? 0f : 1f;
		}
		AnimatedMenu menuScreen = panels.menuScreens[(int)index];
		// One array serves as both the shown and the hidden set, so showing and hiding a screen
		// moves exactly the same elements.
		menuScreen.shownElements = menuScreen.hiddenElements = elements;
	}

	// Three wheels of eight icons, the lever, a slinger throwing the coins, their collector, and the lights.
	static void slotMachine(Transform tableMap)
	{
		GameObject go = new GameObject("SlotMachine");
		go.transform.SetParent(tableMap);
		SlotMachine slot = go.AddComponent<SlotMachine>();
		Rigidbody[] wheels = new Rigidbody[3];
		// Each wheel is a Rigidbody with eight Icon children, and each icon has a Mesh child with
		// a MeshRenderer: 3 × 8 = 24 icons in all.
		for (int w = 0; w < 3; w++)
		{
			wheels[w] = new GameObject("Wheel" + w, typeof(Rigidbody)).GetComponent<Rigidbody>();
			wheels[w].transform.SetParent(go.transform);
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
		// The texture array has eight slots, one per icon position on a wheel, and is left empty.
		slot.wheelIconTextures = new Texture[8];
		slot.leverHolder = new GameObject("Lever", typeof(Button)).transform;
		// The lever is a Button outside any canvas, and its click calls the slot machine's lever
		// method.
		slot.leverHolder.GetComponent<Button>().onClick.AddListener(slot.lever);
		slot.rewardSlingers = new[] { new GameObject("Slinger").transform };
		slot.rewardItem = new GameObject("Coin", typeof(Rigidbody)).transform;
		slot.rewardCollector = new GameObject("Collector").transform;
		// A single pattern entry is given, for Rainbow.
		slot.patternDatas = new[] { new SlotMachine.PatternData(SlotMachine.Pattern.Rainbow, 10, 4, 1f, 1f, 0, 0, new Vector2(1f, 0f)) };
		slot.lightsLow = new GameObject("LightsLow", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		slot.lightsHigh = new GameObject("LightsHigh", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		// The parts are created unparented and moved under SlotMachine together here.
		foreach (Transform part in new[] { slot.leverHolder, slot.rewardSlingers[0], slot.rewardItem, slot.rewardCollector, slot.lightsLow.transform, slot.lightsHigh.transform })
			part.SetParent(go.transform);
		foreach (MeshRenderer lights in new[] { slot.lightsLow, slot.lightsHigh })
			lights.sharedMaterial = new Material { mainTexture = new Texture2D { width = 100, height = 50 } };
	}

	static void characters(Transform canvas, ProgressPanelsV2 panels)
	{
		// Builds the character panel and its upgrade button, then the CharacterSelect list and a
		// hidden holder whose Thumbnail becomes the prefab for character thumbnails.
		CharacterPanel characterPanel = ui<CharacterPanel>("CharacterPanel", canvas);
		characterPanel.progressPanels = panels;
		characterPanel.headerCurrentCharacter = ui<LocalizationUIElement>("CharacterName", characterPanel.transform);
		Button upgrade = ui<Button>("Upgrade", characterPanel.transform);
		upgrade.gameObject.AddComponent<Image>();
		upgrade.gameObject.AddComponent<MouseDownMethodCall>();
		// The upgrade button's children are Price, holding Amount and Currency, and then Label.
		RectTransform price = ui<RectTransform>("Price", upgrade.transform);
		ui<LocalizationUIElement>("Amount", price);
		ui<Image>("Currency", price);
		ui<LocalizationUIElement>("Label", upgrade.transform);
		characterPanel.upgradeCharacterButton = upgrade;

		CharacterSelect select = ui<CharacterSelect>("Characters", characterPanel.transform);
		select.characterPanel = characterPanel;
		select.progressPanels = panels;
		select.globalAlphaValueForThumbnails = 1f;
		RectTransform templates = ui<RectTransform>("CharacterTemplates", canvas);
		// The template holder is inactive, so the thumbnail template never shows. It stays a child
		// of the canvas.
		templates.gameObject.SetActive(false);
		CharacterThumbnail thumbnail = ui<CharacterThumbnail>("Thumbnail", templates);
		thumbnail.gameObject.AddComponent<Image>();
		thumbnail.gameObject.AddComponent<MouseDownMethodCall>();
		ui<Image>("Lock", thumbnail.transform);
		// The prefab field takes the thumbnail's RectTransform, not its CharacterThumbnail
		// component.
		select.characterThumbnailPrefab = thumbnail.GetComponent<RectTransform>();
		panels.characterSelect = select;
	}
}
