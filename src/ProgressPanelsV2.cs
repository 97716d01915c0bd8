/*
 * Runs the main menu through one scene object reached by the static instance. Each MenuScreen
 * value is an index into menuScreens, and changeMenuScreen hides the current screen before showing
 * the new one. setPreviousScreenSetupValue records a panel opened over a screen and hides that
 * screen. When MenuPanels.closeLastPanel reports that panel through panelClosed, the remembered
 * screen comes back. The HUD texts are refilled from ScoreCounter when asked, and floating texts
 * are Text objects that destroy themselves after a set time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's hub: its screens, the coin/diamond/energy HUD, floating texts, popups and the chosen theme, level and character.
/// </summary>
public class ProgressPanelsV2 : MonoBehaviour
{
	/// <summary>
	/// These values are used directly as indexes into menuScreens, so the array must reach index 12
	/// for Settings.
	/// </summary>
	public enum MenuScreen { Map = 0, CharacterSelect = 1, GameOver = 2, Paused = 3, InGame = 4, CharacterLocked = 5, Settings = 12 }

	/// <summary>
	/// Set in Awake; MenuPanels, NotificationObject and ScoreCounter reach this object through it,
	/// so it is null before that.
	/// </summary>
	public static ProgressPanelsV2 instance;

	public AnimatedMenu[] menuScreens;
	public MenuScreen currentMenuScreen;
	public Text coinText, diamondText, energyText, headerText;
	public Transform floatingTextHolder;
	public Popups popup;
	public GameObject loadingView;
	public CharacterSelect characterSelect;
	public LevelPanel levelPanel;
	public TableMap tableMap;
	public InfoView infoView;
	public FeedView FeedView;
	public Transform SelectObjectsPanel;
	public Transform boostItemsPanel;	// character boost buttons, then general ones
	public Transform characterDisplay;
	public Transform characterUnlockCostText;

	[System.NonSerialized]
	public int selectedThemeIndex, selectedLevelIndex, selectedCharacterIndex;

	/// <summary>
	/// Elements add themselves while animating and remove themselves when done. The Contains check
	/// keeps out duplicates, so a single Remove clears an element.
	/// </summary>
	List<Transform> animatingList = new List<Transform>();
	/// <summary>
	/// Only one covering panel is remembered: a second setPreviousScreenSetupValue replaces it, and
	/// closing the first panel then restores nothing.
	/// </summary>
	Transform panelOverScreen;
	int previousScreen;

	public bool animating { get { return animatingList.Count > 0; } }

	void Awake()
	{
		instance = this;
	}

	// The character chosen until the player picks one.
	void Start()
	{
		GlobalController.selectedCharacter = ResLoad.instance.themeInfos[0].characters[0];
	}

	// The same screen again is shown again (after a panel covered it), not hidden.
	public void changeMenuScreen(int screen)
	{
		if (screen != (int)currentMenuScreen)
			menuScreens[(int)currentMenuScreen].hideAllAnimated();
		currentMenuScreen = (MenuScreen)screen;
		menuScreens[screen].showAllAnimated();
	}

	public void addElementFromAnimatingToList(Transform t)
	{
		if (!animatingList.Contains(t))
			animatingList.Add(t);
	}

	public void removeElementFromAnimatingToList(Transform t)
	{
		animatingList.Remove(t);
	}

	// Sets the indexes at once and rebuilds the character and level thumbnails for that theme.
	public void showThemeLevel(int themeIndex, int levelIndex)
	{
		selectedThemeIndex = themeIndex;
		selectedLevelIndex = levelIndex;
		characterSelect.loadCharacterIcons();
		levelPanel.loadLevelThumbnails();
	}

	// Shows the selected character and points the boost buttons at its boosts, then at the general ones.
	public void updateCharacterDisplay()
	{
		CharacterInfoAsset character = GlobalController.selectedCharacter;
		characterDisplay.GetComponent<SpriteRenderer>().sprite = character.card;
		int characterBoosts = character.characterBoost.boosts.Length;
		// For a character with 2 boosts and 5 buttons, buttons 0 and 1 get character boosts 0 and
		// 1, and buttons 2 to 4 get general boosts 0 to 2.
		for (int i = 0; i < boostItemsPanel.childCount; i++)
		{
			BoostButtonInfo button = boostItemsPanel.GetChild(i).GetComponent<BoostButtonInfo>();
			button.buttonBoostInfo = i < characterBoosts ? character.characterBoost : ResLoad.instance.generalBoostInfo;
			button.boostIndex = i < characterBoosts ? i : i - characterBoosts;
		}
	}

	public void updateCoinValue()
	{
		// The float balance is cast to int before formatting, so 12.9 coins shows as 12.
		coinText.text = DataUtils.intToString((int)ScoreCounter.instance.playerCoins);
	}

	public void updateDiamondValue()
	{
		diamondText.text = DataUtils.intToString((int)ScoreCounter.instance.playerDiamonds);
	}

	public void updateEnergyValue()
	{
		energyText.text = DataUtils.intToString((int)ScoreCounter.instance.playerEnergy);
	}

	// A blocking popup has no button to close it.
	public void showPopup(PopupPanel.POPUPTYPE type, string text, bool blocking)
	{
		// The title is left empty, and type does not change what is shown.
		popup.setup(string.Empty, text);
		popup.button.gameObject.SetActive(!blocking);
		popup.gameObject.SetActive(true);
	}

	public void showLoadingView(bool show)
	{
		loadingView.SetActive(show);
	}

	// The panel covers the current screen; closing it goes to screen value (-1: the current one).
	public void setPreviousScreenSetupValue(Transform panel, int value)
	{
		panelOverScreen = panel;
		// Any negative value, not only -1, keeps the current screen.
		previousScreen = value < 0 ? (int)currentMenuScreen : value;
		menuScreens[(int)currentMenuScreen].hideAllAnimated();
	}

	public void panelClosed(Transform panel)
	{
		if (panel == panelOverScreen)
			changeMenuScreen(previousScreen);
	}

	public int isEventAlreadyShownAndWhere(int eventId)
	{
		Transform feed = FeedView.FeedLayout;
		// Returns the feed position of the first child whose NotificationObject has this eventId.
		// Children without the component are skipped but still count toward the position.
		for (int i = 0; i < feed.childCount; i++)
		{
			NotificationObject entry = feed.GetChild(i).GetComponent<NotificationObject>();
			if (entry != null && entry.eventId == eventId)
				return i;
		}
		return -1;
	}

	public void changeMenuHeaderText(string text, Color color)
	{
		headerText.text = text;
		headerText.color = color;
	}

	public void showFloatingText(string text, Transform anchor)
	{
		floatingText(text, anchor, 2f);
	}

	public void showFloatingText_NewInstance(string text, Color color, int size, Transform anchor, float speed, float seconds, float delay, bool newInstance)
	{
		floatingText(text, anchor, seconds).color = color;
	}

	Text floatingText(string text, Transform anchor, float seconds)
	{
		// A new Text is made on every call. Its position is copied from anchor once, so it does
		// not follow the anchor afterwards.
		Text floating = new GameObject("FloatingText").AddComponent<Text>();
		floating.transform.SetParent(floatingTextHolder, false);
		floating.transform.position = anchor.position;
		floating.text = text;
		Destroy(floating.gameObject, seconds);
		return floating;
	}

	public string getCorrectEventTranslationString(int eventType)
	{
		// DAILYEVENT is checked first, STARTER_PACK next, and every other type gets the event pack
		// string.
		if (eventType == (int)Gval.CLIENTSIDEEVENTS.DAILYEVENT)
			return Loc.getString(Loc.ID.ui_daily_event);
		return Loc.getString(eventType == (int)Gval.CLIENTSIDEEVENTS.STARTER_PACK ? Loc.ID.ui_starter_pack : Loc.ID.ui_event_pack);
	}

	public void accessorySelected(AccessoryManager.AccessoryInfo accessory)
	{
		BoostInfoPanel panel = BoostInfoPanel.instance;
		// The accessory icon goes on the first child of accessoriesButton, and the name is looked
		// up through Loc.
		panel.accessoriesButton.GetChild(0).GetComponent<Image>().sprite = accessory.icon;
		panel.textBoostName.text = Loc.getString(accessory.nameId);
		panel.descriptionWindow.gameObject.SetActive(true);
	}
}
