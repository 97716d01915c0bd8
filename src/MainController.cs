/*
 * Registers itself as Gval.mainContScript in Awake and holds one runtime flag.
 */
using UnityEngine;

public class MainController : MonoBehaviour {
	[System.NonSerialized]
	public bool goalIndicatorMoved;

	void Awake() {
		Gval.mainContScript = this;
	}
}
