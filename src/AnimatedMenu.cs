/*
 * Drives a menu screen by showing, hiding or revealing extra groups of AnimatedMenuElement
 * objects, and opens the listed menu panels through MenuPanels. Null slots in each element array
 * are skipped.
 */
using UnityEngine;

public class AnimatedMenu : MonoBehaviour
{

	//base showing elements
	public AnimatedMenuElement[]	hiddenElements;
	public AnimatedMenuElement[]	shownElements;
	public AnimatedMenuElement[]	extraElements;
	public Gval.MENUPANEL[] panels;

	public void showAllImmediate ()
	{
		int max = shownElements.Length;
		AnimatedMenuElement ame = null;
		for (int i = 0; i < max; i++) {

			ame = shownElements [i];

			if (ame == null)
				continue;

			// Elements are activated first because showAnimated returns at once on an inactive
			// object.
			if (!ame.gameObject.activeSelf) {
				ame.gameObject.SetActive (true);
				
			}
			ame.showImmediate ();

		}

		max = panels.Length;
		for (int i = 0; i < max; i++) {
			MenuPanels.instance.showPanel (panels [i]);
		}
	}

	public void showAllAnimated ()
	{
		int max = shownElements.Length;
		AnimatedMenuElement ame = null;

		for (int i = 0; i < max; i++) {

			ame = shownElements [i];
			
			if (ame == null)
				continue;

			// Activation matters most here, since an inactive element would ignore showAnimated.
			if (!ame.gameObject.activeSelf) {
				ame.gameObject.SetActive (true);
			}

			ame.showAnimated ();

		}

		max = panels.Length;
		for (int i = 0; i < max; i++) {	
			// Panels here use the async show, unlike showAllImmediate.
			MenuPanels.instance.showPanelAsync (panels [i]);
		}
	}

	public void hideAllImmediate ()
	{

		// Passes false, so elements snap to their hidden position without running their on-hide
		// action.
		hideAllImmediate (false);

	}

	public void hideAllImmediate (bool enable)
	{
		int max = hiddenElements.Length;
		AnimatedMenuElement ame = null;
		for (int i = 0; i < max; i++) {
			ame = hiddenElements [i];
			if (ame != null) {
				ame.hideImmediate (enable);
			}
		}
	}

	public void hideAllAnimated ()
	{
		int max = hiddenElements.Length;
		AnimatedMenuElement ame = null;
		for (int i = 0; i < max; i++) {
			ame = hiddenElements [i];
			if (ame != null) {
				
				ame.hideAnimated ();
			}
		}
	}

	public void showExtraElement (int elementIndex)
	{
		int max = extraElements.Length;
		AnimatedMenuElement ame = null;
		for (int i = 0; i < max; i++) {

			// If elementIndex is negative or past the end, ame stays null and nothing is shown.
			if (i == elementIndex) {
				ame = extraElements [i];
			}

			if (ame != null) {
				
				ame.gameObject.SetActive (true);
				ame.showAnimated ();
			}
		}
	}

	public void hiddenExtraElement (int elementIndex)
	{
		int max = extraElements.Length;
		AnimatedMenuElement ame = null;
		for (int i = 0; i < max; i++) {

			// As in showExtraElement, an out-of-range index hides nothing.
			if (i == elementIndex) {
				ame = extraElements [i];
			}

			if (ame != null) {
				
				ame.hideAnimated ();
			}
		}
	}


}
