/*
 * Holds one boost's data for a menu button and, on click, passes that data plus the button's own
 * transform to the boost info panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostButtonInfo : MonoBehaviour {

	/// <summary>
	/// Not serialized, so Unity saves none of these three values with the scene or prefab; whatever
	/// creates the button has to assign them at runtime.
	/// </summary>
	[System.NonSerialized]
	public int boostIndex;

	[System.NonSerialized]
	public int boostLevel;

	[System.NonSerialized]
	public BoostInfo buttonBoostInfo;

	public RectTransform equippedMark;
	public LocalizationUIElement boostNameText;
	public LocalizationUIElement boostLevelText;
	public LocalizationUIElement durationText;
	public LocalizationUIElement areaText;
	public LocalizationUIElement usesLeftText;
	public LocalizationUIElement chargeSumText;
	public LocalizationUIElement upgradeText;
	public LocalizationUIElement unlockSumText;
	public LocalizationUIElement descriptionText;
	public Image selectedImage;
	public Image itemPanelImage;
	public Image boostIcon;


	/// <summary>
	/// Does nothing unless the boost panel is active; otherwise it forwards the boost, index, level
	/// and this transform to selectBoost.
	/// </summary>
	public void clicked()
	{
		if(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.BoostPanel))
		{
			MenuPanels.instance.getInstance(Gval.MENUPANEL.BoostPanel).GetComponent<BoostInfoPanel>().selectBoost(buttonBoostInfo, boostIndex, boostLevel, transform);
		}
	}
}
