/*
 * Drives the boost detail panel of a menu. selectBoost records which character or general boost
 * the player pressed in the shared currentBoostButtonSelectionInfo and repaints the pressed and
 * unpressed frames of the buttons under ProgressPanelsV2's boostItemsPanel. It then calls
 * updateBoostDescriptions, which fills in the texts and the unlock and recharge buttons and
 * finally calls updateButtonsAndCurrentSelectedBoosts to sync the character and general boost
 * slots and GlobalController's current boosts. The upgrade, unlock and recharge click handlers
 * read the same selection, check price and lock state, and hand the boost to UnlockPanel through
 * its static fields before opening it. Awake must run first, because it sets the singleton, clones
 * the background material and loads the frame sprites the other methods use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

///////////////////////////////////////////////////////////////////////////////
///
///                      BoostInfoPanel
/// 
/// The panel containing extended info about the currently selected boost.
/// Extended info includes name, description, level, how many times you can use
/// the boost, button to upgrade the boost and possible to accesories attached
/// to the boost.
/// 
///////////////////////////////////////////////////////////////////////////////

public class BoostInfoPanel : MonoBehaviour {

	#region Editor variables
	
	/// <summary>
	/// Assigned in Awake; if several panels wake in one scene, the last one to wake is the one
	/// other code reaches through this property.
	/// </summary>
	public static BoostInfoPanel instance {get; private set;}
	
	public Text header;
	public Text headerInfo;

	public RectTransform primaryBoostButton;
	public RectTransform secondaryBoostButton;
	public RectTransform accessoriesButton;
	public RectTransform descriptionWindow;

	public Sprite noCharacterBoostIcon;
	public Sprite noGeneralBoostIcon;
	public Sprite characterBoostIconFrame;
	public Sprite generalBoostIconFrame;
	public Sprite accessoriesIconFrame;
	
	public Material lockedMaterial;
	public Material unlockedMaterial;
	
	public Text textDescription;
	
	public RectTransform levelDescriptionParent;	// The description window for the different leveled boost
	public Text textUsesLeft;
	
	public Image imageWhiteBorder;
	public Image imageBackgroundColored;

	public Text unlockText;
	public Text chargeText;
	public Transform unlockButton;
	public Transform rechargeButton;

	public Text unlockPriceText;
	public Text rechargePriceText;
	
	public Text textBoostName;
	public Text textLevelNumber;
	public Text textLevelDuration;
	
	[NonSerialized]
	public AnimatedMenuElement myAnimElem;

	#endregion
	/// <summary>
	/// Frame sprites loaded in Awake. selectBoost uses their textures to mark the chosen character
	/// boost button (pressed) and the chosen general boost button (pressedGeneral) against the
	/// rest.
	/// </summary>
	private Sprite pressed;
	private Sprite unPressed;
	private Sprite pressedGeneral;
	private Sprite unPressedGeneral;
	/// <summary>
	/// Per-panel copy of the background Image's material, so updateBackgroundColor can recolor it
	/// without changing the shared asset.
	/// </summary>
	private Material bgMat;

	/// <summary>
	/// Shared selection that every boost method reads. It stays null until selectBoost first
	/// handles a character or general boost; updateButtonsAndCurrentSelectedBoosts and
	/// boostUpgradeClicked return early while it is null.
	/// </summary>
	public boostSelectionInfo currentBoostButtonSelectionInfo;
	/// <summary>
	/// Fraction by which the background line color is pulled toward black in updateBackgroundColor:
	/// 0 keeps the base color and 1 gives black.
	/// </summary>
	[Range(0f, 1f)]
	public float backgroundLineColorDarker = 0.25f;
	#region Mono

	private void Awake()
	{
		instance = this;
		// Relies on child index 1 being the background Image. The clone is assigned back on the
		// next line, so later SetColor calls change the copy.
		bgMat = new Material(transform.GetChild(1).GetComponent<Image>().material);
		transform.GetChild(1).GetComponent<Image>().material = bgMat;
		myAnimElem = GetComponent<AnimatedMenuElement>();
		// Paths are relative to a Resources folder. A missing sprite loads as null, and
		// selectBoost would then fail when it reads its texture.
		pressed = Resources.Load<Sprite>("Sprites/Boosts/" +"Boost_frame_pressed");
		unPressed = Resources.Load<Sprite>("Sprites/Boosts/" +"Boost_frame");
		pressedGeneral = Resources.Load<Sprite>("Sprites/Boosts/" +"Boost_General_Base_pressed");
		unPressedGeneral = Resources.Load<Sprite>("Sprites/Boosts/" +"Boost_General_Base");
	}
	#endregion

	public void updateBackgroundColor()
	{
		bgMat.SetColor("_ColorBase", GlobalController.selectedCharacter.menuTextColor);	//Hack - this should be the UI color instead of the menuTextColor. Character should have uiColor variable
		// The line color is the base color lerped toward black. For example, a base of (1, 0.8,
		// 0.4) with the default 0.25 becomes (0.75, 0.6, 0.3), and alpha stays 1.
		bgMat.SetColor("_ColorLine", Color.Lerp(GlobalController.selectedCharacter.menuTextColor, Color.black, backgroundLineColorDarker));
		imageBackgroundColored.color = (GlobalController.selectedCharacter.menuTextColor);
	}

	#region Boost methods
	
	/// <summary>
	/// Updates the character boost/general boost button icons based on the
	/// currently selected boosts. Does nothing if no boost is selected.
	/// </summary>
	public void updateButtonsAndCurrentSelectedBoosts()
	{
		/// Player does not own any boosts (yet)

		if(currentBoostButtonSelectionInfo == null)
		{
			return;
		}

		// Rebuilt from the selected character's boost info at index 0 unless the selection already
		// holds one of that character's boosts, which selectBoost may have chosen.
		if(currentBoostButtonSelectionInfo.characterBoost == null || currentBoostButtonSelectionInfo.characterBoost.boostInfo != GlobalController.selectedCharacter.characterBoost)
		{
			currentBoostButtonSelectionInfo.characterBoost = new boostTypeInfo(GlobalController.selectedCharacter.characterBoost,0);
		}
		
		// Taken only when a general boost is held but no target button is recorded. It just
		// refreshes the general slot: setting 2 shows the uses counter when the boost is unlocked
		// with uses left, and setting 3 hides the icon otherwise. The character slot and
		// GlobalController are left as they are.
		if(currentBoostButtonSelectionInfo != null && currentBoostButtonSelectionInfo.generalBoost != null && currentBoostButtonSelectionInfo.targetButton == null)
		{
			if(currentBoostButtonSelectionInfo.generalBoost.curr.unlocked)
			{
				if(currentBoostButtonSelectionInfo.generalBoost.curr.usesLeft > 0)
				{
					setGeneralBoostButtonSelectionActive(2);
				}else
				{
					setGeneralBoostButtonSelectionActive(3);

				}
				
			}
			else
			{
				setGeneralBoostButtonSelectionActive(3);
				
			}

		}
		else if (currentBoostButtonSelectionInfo != null)
		{
			// Set character boost active. Character always has a character Boost
			if(currentBoostButtonSelectionInfo.characterBoost != null)
			{
				// A locked selection is never made current. The slot and
				// GlobalController.currentCharacterBoost fall back to the character's first boost,
				// so selecting a locked third boost still equips boosts[0].
				if(!currentBoostButtonSelectionInfo.characterBoost.curr.unlocked)
				{
					primaryBoostButton.GetChild(0).GetComponent<Image>().sprite = GlobalController.selectedCharacter.characterBoost.boosts[0].curr.icon;
					GlobalController.currentCharacterBoost = GlobalController.selectedCharacter.characterBoost.boosts[0];
					GlobalController.currentCharacterBoost.boostButtonType = Gval.BOOSTTYPE.NORMALBOOST;

				}else
				{
					primaryBoostButton.GetChild(0).GetComponent<Image>().sprite = currentBoostButtonSelectionInfo.characterBoost.curr.curr.icon;
					GlobalController.currentCharacterBoost = currentBoostButtonSelectionInfo.characterBoost.curr;
					GlobalController.currentCharacterBoost.boostButtonType = Gval.BOOSTTYPE.NORMALBOOST;
				}
			}else
			{
				primaryBoostButton.GetChild(0).GetComponent<Image>().sprite = GlobalController.selectedCharacter.characterBoost.boosts[0].curr.icon;
				GlobalController.currentCharacterBoost = GlobalController.selectedCharacter.characterBoost.boosts[0];
				GlobalController.currentCharacterBoost.boostButtonType = Gval.BOOSTTYPE.NORMALBOOST;
			}

			/// setting general boost is active 
			if(currentBoostButtonSelectionInfo.boostButtonType != Gval.BOOSTTYPE.NORMALBOOST && currentBoostButtonSelectionInfo.boostButtonType != Gval.BOOSTTYPE.ACCESSORY)
			{

				// A locked boost with uses left changes nothing here. A usesLeft of exactly 0
				// hides the slot, and a negative count matches neither branch.
				if(currentBoostButtonSelectionInfo.generalBoost != null)
				{
					if(currentBoostButtonSelectionInfo.generalBoost.curr.unlocked && currentBoostButtonSelectionInfo.generalBoost.curr.usesLeft > 0)
					{
						// Each call builds a fresh material from unlockedMaterial for the pressed
						// button's RawImage, so the secondary texture is set on that button alone.
						Material mat = new Material(unlockedMaterial);
						currentBoostButtonSelectionInfo.targetButton.GetChild(1).GetComponent<RawImage>().material = mat;
						
						if(currentBoostButtonSelectionInfo.boostButtonType == Gval.BOOSTTYPE.GENERALBOOST)
						{
							mat.SetTexture("_SecondaryTex", currentBoostButtonSelectionInfo.generalBoost.curr.curr.icon.texture);
						}
						else if(currentBoostButtonSelectionInfo.boostButtonType == Gval.BOOSTTYPE.NORMALBOOST)
						{
							mat.SetTexture("_SecondaryTex", currentBoostButtonSelectionInfo.characterBoost.curr.curr.icon.texture); 
						}
						
						// Expects the target button to have a child 2 whose first child holds a
						// Text. That badge is then filled with the uses count and shown.
						Text textBoughtBoostCounter = currentBoostButtonSelectionInfo.targetButton.GetChild(2).GetChild(0).GetComponent<Text>();
						
						textBoughtBoostCounter.text = currentBoostButtonSelectionInfo.generalBoost.curr.usesLeft + "";
						currentBoostButtonSelectionInfo.targetButton.GetChild(2).gameObject.SetActive(true);
						
						// Setting 1 also shows the icon and counter in the secondary slot and sets
						// currentGeneralBoost; the next lines set it again together with its
						// button type.
						setGeneralBoostButtonSelectionActive(1); // 1 = set General boost to active
						GlobalController.currentGeneralBoost = currentBoostButtonSelectionInfo.generalBoost.curr;
						GlobalController.currentGeneralBoost.boostButtonType = Gval.BOOSTTYPE.GENERALBOOST;

					}
					else if(currentBoostButtonSelectionInfo.generalBoost.curr.usesLeft == 0)
					{
						setGeneralBoostButtonSelectionActive(3); // 3 = set General boost to unlocked but not selected
						// Only the power-up type of the current general boost is cleared; the
						// object itself is not replaced, as setting 0 would do.
						GlobalController.currentGeneralBoost.powerUpType = Gval.POWERUPS.NONE;

					}
				}
			}
		}else
		{
			primaryBoostButton.GetChild(0).GetComponent<Image>().sprite = GlobalController.selectedCharacter.characterBoost.boosts[0].curr.icon;
			GlobalController.currentCharacterBoost = GlobalController.selectedCharacter.characterBoost.boosts[0];
		}
	}

	/// <summary>
	/// Toggles on or off the general boost button in the boost panel.
	/// Different boost options include:
	/// 
	/// 0 - no General boost. Player has not bought / unlocked any boost. Can instead show 
	/// that the general boost is locked
	/// 
	/// 1 - general boost is active
	/// 
	/// 2 - updates the uses left counter of the general boost
	/// 
	/// 3 - General boost is unlocked but not selected. 
	/// </summary>
	/// <param name="boostButtonsSetting">Boost buttons setting.</param>
	public void setGeneralBoostButtonSelectionActive(int boostButtonsSetting)
	{

		// Values other than 0 to 3 fall through and change nothing. Settings 0, 1 and 2 touch
		// currentBoostButtonSelectionInfo, so they need it to be set, and settings 1 and 2 also
		// need a general boost in it.
		if(boostButtonsSetting == 0)
		{
			/// Player has not bought any boosts
			secondaryBoostButton.GetChild(0).GetComponent<Image>().sprite = noGeneralBoostIcon;
			// Child 0 of the secondary button is the icon and child 1 is the uses badge; both are
			// hidden.
			secondaryBoostButton.GetChild(0).gameObject.SetActive(false);
			secondaryBoostButton.GetChild(1).gameObject.SetActive(false);

			// currentGeneralBoost is replaced by an empty Boost with power-up NONE rather than set
			// to null. The selection also drops its general boost, so selectBoost's later null
			// checks see no general boost chosen.
			GlobalController.currentGeneralBoost = new BoostInfo.Boost();
			GlobalController.currentGeneralBoost.powerUpType = Gval.POWERUPS.NONE;

			currentBoostButtonSelectionInfo.generalBoost = null;
		}
		else if (boostButtonsSetting == 2)
		{
			// Only the counter text changes; the icon and visibility stay as they were.
			Text textBoughtBoostCounter = secondaryBoostButton.GetChild(1).GetChild(0).GetComponent<Text>();
			textBoughtBoostCounter.text = currentBoostButtonSelectionInfo.generalBoost.curr.usesLeft + "";
			
		}
		else if(boostButtonsSetting == 1)
		{
			// General boost is unlocked and is selected.
			secondaryBoostButton.GetChild(0).GetComponent<Image>().sprite = currentBoostButtonSelectionInfo.generalBoost.curr.curr.icon;
			secondaryBoostButton.GetChild(0).gameObject.SetActive(true);
			secondaryBoostButton.GetChild(1).gameObject.SetActive(true);
			GlobalController.currentGeneralBoost = currentBoostButtonSelectionInfo.generalBoost.curr;
			
			Text textBoughtBoostCounter = secondaryBoostButton.GetChild(1).GetChild(0).GetComponent<Text>();
			
			textBoughtBoostCounter.text = currentBoostButtonSelectionInfo.generalBoost.curr.usesLeft + "";
		}
		else if (boostButtonsSetting == 3)
		{
			// No general boost is selected
			secondaryBoostButton.GetChild(0).GetComponent<Image>().sprite = noGeneralBoostIcon;
			// Unlike setting 0, GlobalController.currentGeneralBoost and the selection's general
			// boost are kept.
			secondaryBoostButton.GetChild(0).gameObject.SetActive(false);
			secondaryBoostButton.GetChild(1).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Updates the main text in the boost info panel: includes description, level num, level description
	/// and upgrade/unlock buttons
	/// </summary>
	/// <param name="bti">Selected boost.</param>
	public void updateBoostDescriptions(boostTypeInfo bti)
	{
		// Null input changes nothing, including the bottom buttons, because
		// updateButtonsAndCurrentSelectedBoosts is then never reached.
		if(bti == null)
		{
			return;
		}

		// The unlock button has four states. Not at max and unlocked shows UPGRADE with the next
		// level's price. Not at max and locked shows UNLOCK with level 0's price. At max and
		// locked shows UNLOCK with the current level's price. At max and unlocked shows MAX and is
		// disabled.
		bool notLast = bti.curr.hasNextLvl;		//Boost isn't max level
		
		if(notLast)
		{
			if(bti.curr.unlocked)
			{
				unlockButton.GetComponent<Button>().interactable = true;
				// The button's MouseDownMethodCall is switched together with interactable, so both
				// change every time the button state does.
				unlockButton.GetComponent<Button>().GetComponent<MouseDownMethodCall>().enabled = true;
				unlockText.text = "UPGRADE";
				unlockPriceText.text = DataUtils.floatToString( bti.curr.nextLvl.unlockPrice ,0);
			}else
			{
				unlockButton.GetComponent<Button>().interactable = true;
				unlockButton.GetComponent<Button>().GetComponent<MouseDownMethodCall>().enabled = true;
				unlockText.text = "UNLOCK";
				unlockPriceText.text = DataUtils.floatToString( bti.curr.boostLevels[0].unlockPrice ,0);				
			}
		}else
		{
			
			if(!bti.curr.unlocked)
			{
				unlockText.text = "UNLOCK";
				unlockButton.GetComponent<Button>().interactable = true;
				unlockButton.GetComponent<Button>().GetComponent<MouseDownMethodCall>().enabled = true;
				unlockPriceText.text = DataUtils.floatToString( bti.curr.curr.unlockPrice ,0);			
			}else
			{		
				unlockText.text = "UPGRADE";
				unlockPriceText.text = "MAX";
				unlockButton.GetComponent<Button>().interactable = false;
				unlockButton.GetComponent<Button>().GetComponent<MouseDownMethodCall>().enabled = false;
			}
		}
		
		
		if(bti.curr.unlocked)
		{
			// Uses an exact float comparison. Only a price of exactly 0 reads FREE and disables
			// recharge. Any other value, negatives included, enables the button with the formatted
			// price, although boostRechargeClicked still refuses prices at or below 0.
			if(bti.curr.rechargePrice == 0f)
			{
				rechargeButton.GetComponent<Button>().interactable = false;
				rechargeButton.GetComponent<Button>().GetComponent<MouseDownMethodCall>().enabled = false;
				rechargePriceText.text = "FREE";
			}else
			{
				rechargeButton.GetComponent<Button>().interactable = true;
				rechargeButton.GetComponent<Button>().GetComponent<MouseDownMethodCall>().enabled = true;
				rechargePriceText.text = DataUtils.floatToString( bti.curr.rechargePrice ,0);
			}
		}else
		{
			rechargeButton.GetComponent<Button>().interactable = false;
			rechargeButton.GetComponent<Button>().GetComponent<MouseDownMethodCall>().enabled = false;
			rechargePriceText.text = "LOCKED";

		}
		// Name and description are keys passed through Loc.getString.
		textBoostName.text = Loc.getString(bti.curr.boostName);
		textDescription.text = Loc.getString(bti.curr.boostDescription);
		textUsesLeft.text = (bti.curr.usesLeft <= 0) ? "0" : DataUtils.intToString(bti.curr.usesLeft);
		// Levels are stored zero-based and shown one-based, so a currLevel of 0 displays as 1.
		textLevelNumber.text = DataUtils.intToString(bti.curr.currLevel + 1);
		textLevelDuration.text = bti.curr.getInfoText();
		textUsesLeft.text = string.Format("{0}",bti.curr.usesLeft);

		// Called last, so the character and general slots and GlobalController match the boost
		// just described.
		updateButtonsAndCurrentSelectedBoosts();
	}
	
	#region Panel Buttons
	/// <summary>
	/// Mutable record of the current selection: the type of the last boost pressed, the chosen
	/// character and general boosts (either may be null) and the last pressed button. selectBoost
	/// overwrites its fields in place, and setting 0 clears the general boost.
	/// </summary>
	public class boostSelectionInfo
	{
		public boostSelectionInfo (Gval.BOOSTTYPE boostButtonType, boostTypeInfo characterBoost, boostTypeInfo generalBoost, Transform targetButton )
		{
			this.boostButtonType = boostButtonType;
			this.characterBoost = characterBoost;
			this.generalBoost = generalBoost;
			this.targetButton = targetButton;

		}
		public Gval.BOOSTTYPE boostButtonType;
		public boostTypeInfo characterBoost;
		public boostTypeInfo generalBoost;
		public Transform targetButton;
	}

	/// <summary>
	/// Refers to one boost by its owning BoostInfo and an index into its boosts array. curr indexes
	/// the array on every read, and an index outside the array throws at that point.
	/// </summary>
	public class boostTypeInfo
	{
		public BoostInfo boostInfo;
		public int boostID;

		public boostTypeInfo(BoostInfo boostInfo, int boostID)
		{
			this.boostInfo = boostInfo;
			this.boostID = boostID;
		}

		public BoostInfo.Boost curr
		{
			get
			{
				return boostInfo.boosts[boostID];
			}
		}
	}

	/// <summary>
	/// Method is called when a boost button is selected
	/// </summary>
	/// <param name="buttonBoostInfo">Button boost info.</param>
	/// <param name="boostID">Boost I.</param>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="targetButton">Target button.</param>		
	public void selectBoost(BoostInfo buttonBoostInfo, int boostID, int levelId, Transform targetButton)
	{
		// A null BoostInfo means the pressed button is an accessory. boostID is matched against
		// accessory ids and the first match goes to ProgressPanelsV2. With no match nothing
		// happens, and the boost selection is left untouched either way.
		if (buttonBoostInfo == null)
		{
			// Not a character or General boost - the window description is for character accessories
			
			/// Find selected accessory in new accessory manager
			foreach (AccessoryManager.AccessoryInfo accInfo in ResLoad.instance.accessoryManager.listAccessorys )
			{
				if (accInfo.id == boostID)    
				{           
					ProgressPanelsV2.instance.accessorySelected(accInfo);
					break;
				}    
			}
			return;
		}

		// The previous target is kept before it is replaced, so the general branch can tell
		// whether this press follows a non-character press. It is replaced only when a selection
		// already exists; a new selection gets the target through its constructor.
		Transform previouslySelectedButton = null;

		if(currentBoostButtonSelectionInfo != null)
		{
			previouslySelectedButton = currentBoostButtonSelectionInfo.targetButton;

			currentBoostButtonSelectionInfo.targetButton = targetButton;
		}

		boostTypeInfo selectedBoost = null;

		// Shown before the type check, so a button of any other type still leaves the window
		// visible and the new target recorded when it returns.
		descriptionWindow.gameObject.SetActive(true); // Makes the window containing boost description and buttons visible

		// Update currently selected boost buttons
		if(buttonBoostInfo.buttonType == Gval.BOOSTTYPE.NORMALBOOST)
		{
			/// player does not already have a selection for a boost
			if(currentBoostButtonSelectionInfo == null)
			{
				boostTypeInfo bti = new boostTypeInfo(buttonBoostInfo,boostID);

				currentBoostButtonSelectionInfo = new boostSelectionInfo(Gval.BOOSTTYPE.NORMALBOOST, null,null, targetButton );

				currentBoostButtonSelectionInfo.characterBoost = bti;

				currentBoostButtonSelectionInfo.boostButtonType = Gval.BOOSTTYPE.NORMALBOOST;

			}/// player already has a selection for a boost
			else
			{
				boostTypeInfo bti = new boostTypeInfo(buttonBoostInfo,boostID);
				
				currentBoostButtonSelectionInfo.characterBoost = bti;
				
				currentBoostButtonSelectionInfo.boostButtonType = Gval.BOOSTTYPE.NORMALBOOST;

			}

			selectedBoost = currentBoostButtonSelectionInfo.characterBoost;
			// Buttons under boostItemsPanel hold the character's boosts first and the general
			// boosts after them. For example, with 3 character boosts and boostID 1, child 1 gets
			// the pressed frame and marker, children 0 and 2 are unpressed, and children 3 onward
			// get the unpressed general frame.
			for(int i = 0; i < ProgressPanelsV2.instance.boostItemsPanel.childCount; i++)	
			{

				Transform child = ProgressPanelsV2.instance.boostItemsPanel.GetChild(i);

				if(i >= GlobalController.selectedCharacter.characterBoost.boosts.Length)
				{
					child.GetChild(1).GetComponent<RawImage>().texture = unPressedGeneral.texture;

				}else if(currentBoostButtonSelectionInfo.characterBoost.boostID == i)
				{

					child.GetChild(1).GetComponent<RawImage>().texture = pressed.texture;
					child.GetChild(0).gameObject.SetActive(true);

				}else
				{
					child.GetChild(1).GetComponent<RawImage>().texture = unPressed.texture;
					child.GetChild(0).gameObject.SetActive(false);
				}
			}

		}else if(buttonBoostInfo.buttonType == Gval.BOOSTTYPE.GENERALBOOST)
		{
			/// player does not already have a selection for a boost
			if(currentBoostButtonSelectionInfo == null)
			{
				boostTypeInfo bti = new boostTypeInfo(buttonBoostInfo,boostID);

				currentBoostButtonSelectionInfo = new boostSelectionInfo(Gval.BOOSTTYPE.GENERALBOOST, null,null, targetButton );

				currentBoostButtonSelectionInfo.generalBoost = bti;

				currentBoostButtonSelectionInfo.boostButtonType = Gval.BOOSTTYPE.GENERALBOOST;
			}/// player already has a selection for a boost
			else
			{
				boostTypeInfo bti = new boostTypeInfo(buttonBoostInfo,boostID);

				currentBoostButtonSelectionInfo.generalBoost = bti;
				
				currentBoostButtonSelectionInfo.boostButtonType = Gval.BOOSTTYPE.GENERALBOOST;

			}


			selectedBoost = currentBoostButtonSelectionInfo.generalBoost;

			// Visits general boosts only: general boost i sits at child i plus the character boost
			// count. For example, 7 children and 3 character boosts give i from 0 to 3, that is,
			// children 3 to 6. The check below also resets character button i to unpressed while i
			// is under the character count.
			for(int i = 0; i < ProgressPanelsV2.instance.boostItemsPanel.childCount - GlobalController.selectedCharacter.characterBoost.boosts.Length; i++)  
			{

				if(i < GlobalController.selectedCharacter.characterBoost.boosts.Length)
				{
					ProgressPanelsV2.instance.boostItemsPanel.GetChild(i).GetChild(1).GetComponent<RawImage>().texture = unPressed.texture;
				}

				if(currentBoostButtonSelectionInfo != null && currentBoostButtonSelectionInfo.generalBoost != null && currentBoostButtonSelectionInfo.generalBoost.boostID == i)
				{
					ProgressPanelsV2.instance.boostItemsPanel.GetChild(i + GlobalController.selectedCharacter.characterBoost.boosts.Length).GetChild(1).GetComponent<RawImage>().texture = pressedGeneral.texture;
					// Pressing an unlocked general boost toggles it. If its child 0 marker is
					// hidden, the marker is shown and the boost is equipped with setting 1. If the
					// marker is already shown and the previous press was a non-character button,
					// the boost is unequipped and the window is hidden. A locked boost only gets
					// the pressed frame.
					if(currentBoostButtonSelectionInfo.generalBoost.curr.unlocked)
					{
						if(currentBoostButtonSelectionInfo.generalBoost.boostID == i && !ProgressPanelsV2.instance.boostItemsPanel.GetChild(i + GlobalController.selectedCharacter.characterBoost.boosts.Length).GetChild(0).gameObject.activeSelf)
						{

							ProgressPanelsV2.instance.boostItemsPanel.GetChild(i + GlobalController.selectedCharacter.characterBoost.boosts.Length).GetChild(0).gameObject.SetActive(true);
							setGeneralBoostButtonSelectionActive(1);
							
						}else if(previouslySelectedButton != null  && previouslySelectedButton.GetComponent<BoostButtonInfo>().buttonBoostInfo.buttonType != Gval.BOOSTTYPE.NORMALBOOST)
						{
							ProgressPanelsV2.instance.boostItemsPanel.GetChild(i + GlobalController.selectedCharacter.characterBoost.boosts.Length).GetChild(0).gameObject.SetActive(false);
							GlobalController.currentGeneralBoost.powerUpType = Gval.POWERUPS.NONE;
							// Setting 0 nulls the selection's general boost. Later loop passes
							// then take the unpressed branch without hiding their markers, and
							// updateBoostDescriptions still receives the selectedBoost taken
							// earlier.
							setGeneralBoostButtonSelectionActive(0);
							descriptionWindow.gameObject.SetActive(false);
							
						}
					}

					
				}else
				{
					// Buttons not pressed
					ProgressPanelsV2.instance.boostItemsPanel.GetChild(i + GlobalController.selectedCharacter.characterBoost.boosts.Length).GetChild(1).GetComponent<RawImage>().texture = unPressedGeneral.texture;
					
					// The other general markers are hidden only while a general boost is selected.
					if(currentBoostButtonSelectionInfo != null && currentBoostButtonSelectionInfo.generalBoost != null)
					{
						ProgressPanelsV2.instance.boostItemsPanel.GetChild(i + GlobalController.selectedCharacter.characterBoost.boosts.Length).GetChild(0).gameObject.SetActive(false);
					}
				}
				
			}
			
			
			
		}else
		{
			// Any other button type stops here without refreshing the description.
			return;
		}			
		
		updateBoostDescriptions(selectedBoost); // info block with description, etc.
		
		
	}
	/// <summary>
	/// Event method for boost upgrade
	/// </summary>
	public void boostUpgradeClicked()
	{	
		//The boost is selected
		/// User does not yet have a selected boost
		///
		if(currentBoostButtonSelectionInfo == null)
		{
			return;
		}

		// A selection that is not NORMALBOOST, or that has no character boost, takes the general
		// path. In both paths a locked boost goes to boostUnlockClicked and an unlocked boost at
		// max level does nothing. Otherwise the items panel is hidden and UnlockPanel's static
		// setup type and boost are assigned before showPanelAsync opens it.
		if(currentBoostButtonSelectionInfo.boostButtonType == Gval.BOOSTTYPE.NORMALBOOST && currentBoostButtonSelectionInfo.characterBoost != null)
		{
			// The boost is a character boost
			if(currentBoostButtonSelectionInfo.characterBoost.curr.unlocked)
			{
				if(!currentBoostButtonSelectionInfo.characterBoost.curr.hasNextLvl || !currentBoostButtonSelectionInfo.characterBoost.curr.unlocked )
				{
					return;
				}
				
				ProgressPanelsV2.instance.boostItemsPanel.gameObject.SetActive(false);
				
				UnlockPanel.setupType = UnlockPanel.SetupType.UpgradeBoost;
				
				UnlockPanel.currentBoost = currentBoostButtonSelectionInfo.characterBoost;
				
				MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.UnlockPanel);
				
			}else
			{
				boostUnlockClicked();
			}
		}else
		{
			// The boost is a general boost
			if(currentBoostButtonSelectionInfo.generalBoost != null)
			{
				
				if(currentBoostButtonSelectionInfo.generalBoost.curr.unlocked)
				{
					if(!currentBoostButtonSelectionInfo.generalBoost.curr.hasNextLvl || !currentBoostButtonSelectionInfo.generalBoost.curr.unlocked )
					{
						return;
					}
					
					ProgressPanelsV2.instance.boostItemsPanel.gameObject.SetActive(false);
					
					UnlockPanel.setupType = UnlockPanel.SetupType.UpgradeBoost;
					
					UnlockPanel.currentBoost = currentBoostButtonSelectionInfo.generalBoost;
					
					MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.UnlockPanel);
					
				}
				else
				{
					boostUnlockClicked();
				}
			}
		}
	}
	
	
	/// <summary>
	/// Expects currentBoostButtonSelectionInfo to be set, since it does not check for null. A boost
	/// whose first level costs exactly 0 is never sent to the unlock panel, and neither is one
	/// already unlocked. Otherwise UnlockPanel is set to UnlockBoost with this boost and opened.
	/// </summary>
	public void boostUnlockClicked()
	{
		if(currentBoostButtonSelectionInfo.boostButtonType == Gval.BOOSTTYPE.NORMALBOOST && currentBoostButtonSelectionInfo.characterBoost != null)
		{
			// Boost is a character boost
			if(currentBoostButtonSelectionInfo.characterBoost.curr.boostLevels[0].unlockPrice == 0f)
			{
				return;
			}
			
			if(currentBoostButtonSelectionInfo.characterBoost.curr.unlocked)
			{
				return;
			}
			
			ProgressPanelsV2.instance.boostItemsPanel.gameObject.SetActive(false);
			UnlockPanel.setupType = UnlockPanel.SetupType.UnlockBoost;
			UnlockPanel.currentBoost = currentBoostButtonSelectionInfo.characterBoost;
			
			MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.UnlockPanel);
		}
		else
		{
			if(currentBoostButtonSelectionInfo.generalBoost != null)
			{
				if(currentBoostButtonSelectionInfo.generalBoost.curr.boostLevels[0].unlockPrice == 0f)
				{
					return;
				}
				
				if(currentBoostButtonSelectionInfo.generalBoost.curr.unlocked)
				{
					return;
				}
				
				ProgressPanelsV2.instance.boostItemsPanel.gameObject.SetActive(false);
				UnlockPanel.setupType = UnlockPanel.SetupType.UnlockBoost;
				UnlockPanel.currentBoost = currentBoostButtonSelectionInfo.generalBoost;
				
				MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.UnlockPanel);
			}
		}
	}
	
	
	
	/// <summary>
	/// Also expects a selection to be set. The recharge panel opens only for an unlocked boost
	/// priced above 0, using the same steps: hide the items panel, set UnlockPanel's static fields,
	/// then open it. Any type other than NORMALBOOST with a character boost takes the general path.
	/// </summary>
	public void boostRechargeClicked()
	{
		if(currentBoostButtonSelectionInfo.boostButtonType == Gval.BOOSTTYPE.NORMALBOOST && currentBoostButtonSelectionInfo.characterBoost != null)
		{
			// Boost is a character boost
			if(currentBoostButtonSelectionInfo.characterBoost.curr.rechargePrice <= 0f || !currentBoostButtonSelectionInfo.characterBoost.curr.unlocked)
			{
				return;
			}
			
			ProgressPanelsV2.instance.boostItemsPanel.gameObject.SetActive(false);
			UnlockPanel.setupType = UnlockPanel.SetupType.RechargeBoost;
			UnlockPanel.currentBoost = currentBoostButtonSelectionInfo.characterBoost;
			
			MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.UnlockPanel);
		}
		else
		{
			if(currentBoostButtonSelectionInfo.generalBoost != null)
			{
				if(currentBoostButtonSelectionInfo.generalBoost.curr.rechargePrice <= 0f || !currentBoostButtonSelectionInfo.generalBoost.curr.unlocked)
				{
					return;
				}
				
				ProgressPanelsV2.instance.boostItemsPanel.gameObject.SetActive(false);
				UnlockPanel.setupType = UnlockPanel.SetupType.RechargeBoost;
				UnlockPanel.currentBoost = currentBoostButtonSelectionInfo.generalBoost;
				
				MenuPanels.instance.showPanelAsync(Gval.MENUPANEL.UnlockPanel);
			}
		}
	}
	
	#endregion	
	
	#endregion
}
