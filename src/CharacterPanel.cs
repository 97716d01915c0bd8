/*
 * Shows the chosen character's name and configures the single unlock/upgrade button to match that
 * character's progress. Awake gives the button images their own material copies so their greyscale
 * value can change per instance. characterChanged records the character in
 * GlobalController.selectedCharacter and picks one of five button states. Each state sets the
 * label, the greyscale, the MouseDownMethodCall arguments and the price text.
 * characterUpgradeClicked stores the setup in static UnlockPanel fields before asking for that
 * panel to open, so the panel can read them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPanel : MonoBehaviour {

	public ProgressPanelsV2 progressPanels;

	// Our structure
	public RectTransform characters;

    public Button upgradeCharacterButton;

	// Selected
	public Image selectedCharacterImage;
    public RectTransform selectedCharacter;
	public LocalizationUIElement levelName;

	// Stats
	public RectTransform recordPanelSimple;

	public LocalizationUIElement headerCurrentCharacter;

	// Challenge
	public RectTransform whatToDoTab;

	// Highscore
	public RectTransform highscoresTab;

    public RectTransform challengeLayoter;
    public RectTransform highscoreLayouter;
    public Transform challengePrefab; 
    
	public Image rewardImage;

    //Highscore
	public Button highscoreButton;

	void Awake () 
	{
        // Instantaniate a new material so it doesnt affect the material asset itself
        var originalMaterial = upgradeCharacterButton.GetComponent<Image>().material;
        // Setting "_grayscale" on the shared material would change the asset itself and every
        // image that uses it, so the button gets a private copy first.
        upgradeCharacterButton.GetComponent<Image>().material = new Material(originalMaterial);
        upgradeCharacterButton.GetComponent<Image>().material.SetFloat("_grayscale", 0f);

        // The nested image at child 0 / child 1 gets its own copy too, so it can be greyed and
        // restored together with the button background.
        originalMaterial = upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material;
        upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material = new Material(originalMaterial);
        upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material.SetFloat("_grayscale", 0f);
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	
	public void characterChanged(CharacterInfoAsset character)
	{
		// Set player last selected character
		GlobalController.selectedCharacter = character;

		headerCurrentCharacter.GetComponent<LocalizationUIElement>().text = Loc.getString(character.charNameId);

		// Set Select/Unlock/Upgrade button
		if (GlobalController.selectedCharacter.restrictionValues.playerLevel > ScoreCounter.instance.playerLevel.level)
        {
			upgradeCharacterButton.gameObject.SetActive(true);
			upgradeCharacterButton.transform.GetChild(1).GetComponent<LocalizationUIElement>().text =
				string.Format(Loc.getString(Loc.ID.button_unlock));

            upgradeCharacterButton.GetComponent<Image>().material.SetFloat("_grayscale", 1f);
            upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material.SetFloat("_grayscale", 1f);

            // arg2 chooses what the click handler reacts with. Here it is the restricted message
            // and not an actual unlock.
            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg2 = Loc.ID.ui_restricted_clicked;
            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg1 = GlobalController.selectedCharacter.restrictionValues.playerLevel.ToString();
            // The text at child 0 / child 0 shows the price. In both unlock states it is the
            // character's costToUnlock.
            upgradeCharacterButton.transform.GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = GlobalController.selectedCharacter.costToUnlock.ToString();

        }
        else if (!DatabaseEscape.instance.listUnlockedCharacters.Contains(GlobalController.selectedCharacter.myType))
        {
            upgradeCharacterButton.gameObject.SetActive(true);
            upgradeCharacterButton.transform.GetChild(1).GetComponent<LocalizationUIElement>().text =
                string.Format(Loc.getString(Loc.ID.button_unlock));

            upgradeCharacterButton.GetComponent<Image>().material.SetFloat("_grayscale", 0f);
            upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material.SetFloat("_grayscale", 0f);

            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg2 = Loc.ID.button_unlock;
            
            upgradeCharacterButton.transform.GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = GlobalController.selectedCharacter.costToUnlock.ToString();
        }
        else if (GlobalController.selectedCharacter.characterBoost.boosts[0].hasNextLvl && GlobalController.selectedCharacter.characterBoost.boosts[0].nextLvl.restrictionValues.playerLevel > ScoreCounter.instance.playerLevel.level)
        {
            upgradeCharacterButton.gameObject.SetActive(true);
            upgradeCharacterButton.transform.GetChild(1).GetComponent<LocalizationUIElement>().text =
                string.Format(Loc.getString(Loc.ID.button_upgrade));

            upgradeCharacterButton.GetComponent<Image>().material.SetFloat("_grayscale", 1f);
            upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material.SetFloat("_grayscale", 1f);

            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg2 = Loc.ID.ui_restricted_clicked;

            // arg1 carries the player level that the next boost level requires, so the restricted
            // message can show it.
            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg1 = GlobalController.selectedCharacter.characterBoost.boosts[0].nextLvl.restrictionValues.playerLevel.ToString();
            upgradeCharacterButton.transform.GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = GlobalController.selectedCharacter.characterBoost.boosts[0].nextLvl.unlockPrice.ToString();
        }
        else if (GlobalController.selectedCharacter.characterBoost.boosts[0].hasNextLvl)
        {
            upgradeCharacterButton.gameObject.SetActive(true);
            upgradeCharacterButton.transform.GetChild(1).GetComponent<LocalizationUIElement>().text =
                string.Format(Loc.getString(Loc.ID.button_upgrade));

            upgradeCharacterButton.GetComponent<Image>().material.SetFloat("_grayscale", 0f);
            upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material.SetFloat("_grayscale", 0f);

            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg2 = Loc.ID.ui_upgrade_character;

            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg1 = GlobalController.selectedCharacter.characterBoost.boosts[0].nextLvl.restrictionValues.playerLevel.ToString();
            upgradeCharacterButton.transform.GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = GlobalController.selectedCharacter.characterBoost.boosts[0].nextLvl.unlockPrice.ToString();
        }
        else
        {
            upgradeCharacterButton.gameObject.SetActive(false);
            upgradeCharacterButton.transform.GetChild(1).GetComponent<LocalizationUIElement>().text =
                string.Format(Loc.getString(Loc.ID.button_upgrade));
            upgradeCharacterButton.GetComponent<Image>().material.SetFloat("_grayscale", 1f);
            upgradeCharacterButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().material.SetFloat("_grayscale", 1f);

            upgradeCharacterButton.GetComponent<MouseDownMethodCall>().arg2 = Loc.ID.ui_max;
            upgradeCharacterButton.transform.GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = Loc.getString(Loc.ID.ui_max);
		}

	}

	/// <summary>
	/// Only opens the unlock panel when a character with a boost set is selected and boosts[0] has
	/// another level; otherwise the click is ignored.
	/// </summary>
	public void characterUpgradeClicked()
	{
		if (GlobalController.selectedCharacter != null && GlobalController.selectedCharacter.characterBoost != null)
        {
			if (GlobalController.selectedCharacter.characterBoost.boosts[0].hasNextLvl)
            {
				// The static fields must be set before showPanelAsync so the panel sees this
				// character when it sets itself up.
				UnlockPanel.setupType = UnlockPanel.SetupType.UpgradeCharacter;
				UnlockPanel.charInfo = GlobalController.selectedCharacter;

				MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.UnlockPanel);
			}
		}
	}

}
