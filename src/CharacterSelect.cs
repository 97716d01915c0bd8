/*
 * Builds the character thumbnail grid for the theme chosen in ProgressPanelsV2 and responds when a
 * thumbnail is clicked. The static instance is assigned in Awake. loadCharacterIcons clears the
 * grid, creates one thumbnail per theme character and styles the child at the same index: enlarged
 * when selected, greyed when locked. It then tells the CharacterPanel which character to show.
 * characterClicked switches theme if needed, rescales and greys the thumbnails, and moves the menu
 * to the locked or select screen. Thumbnail child indices are assumed to match the theme's
 * characters array.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour 
{
	public static CharacterSelect instance { get; private set; }
	public CharacterPanel characterPanel;
	public RectTransform characterThumbnailPrefab;

	public ProgressPanelsV2 progressPanels;

	public RectTransform canBeUnlockedThumbnailIndicator;

	public float globalAlphaValueForThumbnails;

	private Transform _transform;

    private float checkCharacterCanBeUnlockedInterval = 0.5f;

    void Awake()
	{
		instance = this;
		_transform = transform;
	}

    public void loadCharacterIcons()
    {

		// Generic
		ThemeInfo selectedTheme = ResLoad.instance.themeInfos[progressPanels.selectedThemeIndex];

		// Cleared at the end of each pass, so it never carries over.
		bool isUnlockedOrFree = false;
		
		// Grid children are looked up by loop index below, so the old thumbnails are removed
		// before new ones are added.
		GloFu.destroyChildren(_transform);

		// Iterate through characters
		for (int character = 0; character < selectedTheme.characters.Length; character++)
		{
            // Create character thumbnail
			Transform thumbnailTransform = GameObject.Instantiate(characterThumbnailPrefab);

			// Check if character is unlocked or is a default one
			if (DatabaseEscape.instance.listUnlockedCharacters.Contains(selectedTheme.characters[character].myType)
			    || selectedTheme.characters[character].costToUnlock == 0)
			{
				isUnlockedOrFree = true;
			}

            // Set name to characters type for tutorial reasons
			thumbnailTransform.name = selectedTheme.characters[character].myType.ToString();
  
            // Set up the character thumbnail
			thumbnailTransform.GetComponent<CharacterThumbnail>().setup(_transform.GetComponent<RectTransform>(), 
                                                                        selectedTheme.characters[character], 
                                                                        isUnlockedOrFree);
	
            // Set parents
			thumbnailTransform.SetParent(_transform, false);

            // Setupt the Character1 - character18 buttons
			_transform.GetChild(character).GetComponent<Image>().sprite = selectedTheme.characters[character].card;

            // Instantaniate a new material so it doesnt affect the material asset itself
            var originalMaterial = _transform.GetChild(character).GetComponent<Image>().material;
            // Each thumbnail gets its own material copy, so greying one does not grey the shared
            // asset or the other thumbnails.
            _transform.GetChild(character).GetComponent<Image>().material = new Material(originalMaterial);

            // If is the selected character
			if(GlobalController.selectedCharacter == selectedTheme.characters[character] && isUnlockedOrFree)
			{
                _transform.GetChild(character).localScale = new Vector3(1.3f, 1.3f, 1.3f);
                _transform.GetChild(character).GetComponent<Image>().material.SetFloat("_grayscale", 0f);
			}
			else 
			{
				_transform.GetChild(character).localScale = new Vector3(1f, 1f, 1f);

				if (isUnlockedOrFree)
				{
					_transform.GetChild(character).GetComponent<Image>().sprite = selectedTheme.characters[character].card;
					_transform.GetChild(character).GetComponent<Image>().material.SetFloat("_grayscale", 0f);
				}
				else 
				{
					_transform.GetChild(character).GetComponent<Image>().sprite = selectedTheme.characters[character].card;
					_transform.GetChild(character).GetComponent<Image>().material.SetFloat("_grayscale", 1f);
				}
			}

			isUnlockedOrFree = false;
		}


		// characterChanged also overwrites GlobalController.selectedCharacter. So if the saved
		// selection belongs to another theme, the selection moves to this theme's first character.
		if(GlobalController.selectedCharacter.themeRestriction == selectedTheme.theme)
	    {
			transform.parent.GetComponent<CharacterPanel>().characterChanged(GlobalController.selectedCharacter);
		}
		else
		{
			transform.parent.GetComponent<CharacterPanel>().characterChanged(selectedTheme.characters[0]);
		}
	}

	/// <summary>
	/// Ignored while a level is loading. themeRestriction minus 1 is treated as a theme index: a
	/// value of 2 maps to index 1. If it differs from the shown theme, that theme is opened at
	/// level 0.
	/// </summary>
	public void characterClicked(CharacterInfoAsset character, bool characterUnlocked)
	{
        if (MainMenu.instance.isLoadingLevel)
        {
            return;
        }

		if (((int)character.themeRestriction - 1) != ProgressPanelsV2.instance.selectedThemeIndex)
        {
			ProgressPanelsV2.instance.showThemeLevel((int)(character.themeRestriction - 1), 0);
		}

		// The theme is read after any switch above, so the thumbnails match the clicked
		// character's theme.
		ThemeInfo selectedTheme = ResLoad.instance.themeInfos[progressPanels.selectedThemeIndex];

		// Selected but not unlocked
		if (!characterUnlocked)
		{
			// For a locked character, only the scale changes and the greyscale is left as it is;
			// the clicked index is also recorded in ProgressPanelsV2.
			for (int i = 0; i < _transform.childCount; i++)
			{
				if (selectedTheme.characters[i] == character)
				{
					_transform.GetChild(i).localScale = new Vector3(1.3f, 1.3f, 1.3f);
					ProgressPanelsV2.instance.selectedCharacterIndex = i; 
				}
				else
				{
					_transform.GetChild(i).localScale = new Vector3(1f, 1f, 1f);
				}
			}
			
			// This makes the locked character the global selection as well, so the cost text set
			// below reads its costToUnlock.
			characterPanel.characterChanged(character);

			progressPanels.updateCharacterDisplay();
			
			// Set Text
			ProgressPanelsV2.instance.characterUnlockCostText.GetComponent<LocalizationUIElement>().text = GlobalController.selectedCharacter.costToUnlock.ToString();

            progressPanels.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.CharacterLocked);

			// Delete any active goals
			GoalUpdater.instance.delete();

            ProgressPanelsV2.instance.infoView.updateGoals();

            // Character display
            MainMenu.instance.characterDisplayCamera.gameObject.SetActive(true);
            // The character preview camera is switched on with a 60 degree field of view.
            MainMenu.instance.characterDisplayCamera.GetComponent<Camera>().fieldOfView = 60f;
        }
		else
		{
			// The panel is updated before the thumbnails are restyled. Every child is then
			// re-evaluated with the same availability test that loadCharacterIcons uses.
			characterPanel.GetComponent<CharacterPanel>().characterChanged(character);
			
			// Set character images as selected/unselected
			for (int i = 0; i < _transform.childCount; i++)
			{
				if (DatabaseEscape.instance.listUnlockedCharacters.Contains(selectedTheme.characters[i].myType)
                    || selectedTheme.characters[i].costToUnlock == 0)
				{
					if (selectedTheme.characters[i] == character)
					{
						_transform.GetChild(i).localScale = new Vector3(1.3f, 1.3f, 1.3f);
						_transform.GetChild(i).GetComponent<Image>().material.SetFloat("_grayscale", 0f);
                        ProgressPanelsV2.instance.selectedCharacterIndex = i; 
					}
					else 
					{
						_transform.GetChild(i).localScale = new Vector3(1f, 1f, 1f);
						_transform.GetChild(i).GetComponent<Image>().material.SetFloat("_grayscale", 0f);
					}
				}
				else 
				{
					// Locked characters are always shown at normal size and greyed, even when
					// another character is selected.
					_transform.GetChild(i).localScale = new Vector3(1f, 1f, 1f);
					_transform.GetChild(i).GetComponent<Image>().material.SetFloat("_grayscale", 1f);
				}
			}

			// An available character leads to the normal select screen, and the preview and goals
			// are refreshed.
			progressPanels.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.CharacterSelect);
            progressPanels.updateCharacterDisplay();

            ProgressPanelsV2.instance.infoView.updateGoals();
        }
    }
}
