/*
 * Registers the camera script in Gval and caches its Camera in Awake.
 */
using UnityEngine;

public class MainCameraScript : MonoBehaviour {
	public MainCameraIcons icons;
	[System.NonSerialized]
	public Camera myCamera;

	void Awake() {
		Gval.mainCamScript = this;
		myCamera = GetComponent<Camera>();
	}
}
