/*
 * Closes the zero-energy prompt either by playing a rewarded video or by cancelling, and removes
 * the menu darkening in both cases.
 */
using UnityEngine;
using UnityEngine.UI;


public class AdPanel : MonoBehaviour
{
	private Transform _transform;

	void Awake ()
	{
		_transform = transform;
	}

	void Start ()
	{
	}

	public void watch ()
	{
		_transform.gameObject.SetActive (false);
		MainMenu.instance.setDarkenEnabled (false);
		Supersonic.Agent.showRewardedVideo ("ZeroEnergy");
	}
	public 	void cancel ()
	{
		_transform.gameObject.SetActive (false);
		MainMenu.instance.setDarkenEnabled (false);
		// Cancelling on character select brings back the character display.
		if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.CharacterSelect) {
			ProgressPanelsV2.instance.characterDisplay.gameObject.SetActive (true);
		}
	}
}
