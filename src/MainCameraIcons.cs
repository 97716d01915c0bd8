using System.Collections.Generic;
using UnityEngine;

// The icons in front of the main camera; keeps its NonCanvasUIElements placed on the screen.
public class MainCameraIcons : MonoBehaviour {
	public List<NonCanvasUIElement> listElems = new List<NonCanvasUIElement>();
	public Transform bossIcons;
	public Transform goalProgressIcons;

	void Update() {
		if (Gval.mainCamScript == null) {
			return;
		}
		for (int i = 0; i < listElems.Count; i++) {
			listElems[i].updatePosAndScale(Gval.mainCamScript.myCamera);
		}
	}
}
