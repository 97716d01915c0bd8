/*
 * Keeps a GameObject at a fixed viewport position in front of a camera. On Awake, unless
 * noAutoUpdates is set, it joins the listElems of the nearest MainCameraIcons ancestor and leaves
 * that list in OnDestroy. updatePosAndScale turns originalScreenPos into a world position, shifted
 * by the sprite's size so the chosen pivot sits on that point.
 */
using System.Collections.Generic;
using UnityEngine;

/*
This script is attached to GameObject. Use it to scale and position GameObjects inside "MainCameraCanvasUI" GameObjects, and its children.
*/
public class NonCanvasUIElement : MonoBehaviour {

	/// <summary>
	/// Viewport coordinates: x and y run from 0 to 1, and z is the distance from the camera in
	/// world units.
	/// </summary>
	public Vector3 originalScreenPos;
	public Vector2 originalScreenSize;
	public ScaleMode scaleMode;

	[Tooltip("Elements that move propably want to check this")]
	public bool noAutoUpdates;

	MainCameraIcons myRoot;

	[System.NonSerialized]
	public GameObject myGameObject;

	[System.Serializable]
	public enum ScaleMode : byte{
		None = 0
	}

	[Header("0 - 1. Requires Sprite renderer(set before saving)")]
	public Vector2 pivot = new Vector2(0.5f,0.5f);

	// Use this for initialization
	void Awake () {
		myGameObject = this.gameObject;
		if (!noAutoUpdates)
			registerToMainCamIcons();
	}

	public Vector3 getCurrentViewportPos(Camera cam){
		return cam.WorldToViewportPoint (this.transform.position);
	}

	public void updatePosAndScale(Camera cam) {
		if(scaleMode == ScaleMode.None){
			Vector3 tempScreenPos = originalScreenPos;

			Vector2 viewPortsize = GloFu.cameraViewportSize (cam.fieldOfView, cam.aspect, tempScreenPos.z);
			Vector2 ownsize = Vector2.zero;
			SpriteRenderer render = this.GetComponent<SpriteRenderer> ();

			if (render != null) {
				// A SpriteRenderer with no sprite leaves the object where it is.
				if (render.sprite == null)
					return;
				ownsize = GloFu.spriteViewportSize (render.sprite.bounds.size, render.transform.lossyScale, viewPortsize);
			}

			// Example: with pivot.x = 0 and a sprite 0.2 viewport-wide, x grows by 0.1, so the
			// sprite's left edge lands on originalScreenPos.x.
			tempScreenPos.x -= ownsize.x * (pivot.x - 0.5f);
			tempScreenPos.y -= ownsize.y * (pivot.y - 0.5f);

			if (myGameObject != null && cam != null) {
				myGameObject.transform.position = cam.ViewportToWorldPoint (tempScreenPos);
			}
		}
	}

	//find self registration if exist
	void registerToMainCamIcons() {
		Transform parent = myGameObject.transform.parent;
		// Only the first ancestor found is used. If there is none, myRoot stays null and OnDestroy
		// returns early.
		while (parent != null) {
			MainCameraIcons script = parent.GetComponent<MainCameraIcons>();
			if (script != null) {
				script.listElems.Add (this);
				myRoot = script;
				break;
			} else {
				parent = parent.parent;
			}
		}
	}

	void OnDestroy(){

		if (myRoot == null)
			return;
		if (myRoot.listElems == null)
			return;
		myRoot.listElems.Remove (this);
	}
}
