using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references for one accessory row; accessoryIndex is set from code and not serialized.
/// </summary>
public class AccessoryItemTemplate : MonoBehaviour {
	[System.NonSerialized]
	public int accessoryIndex;
	public RectTransform equippedHighlight;
	public RectTransform equippdMark;
	public LocalizationUIElement accessoryName;
	public Image accessoryIcon;
	public RectTransform lockImage;		//at first describe the hero won't have this item
	public RectTransform priceLayout;
	public RectTransform equipButton;

	void Start () {
	
	}
	

}
