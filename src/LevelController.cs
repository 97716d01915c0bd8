/*
 * Holds the level's boss type and registers itself as Gval.levelController in Awake.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {
	public Gval.BOSSLEVELTYPE bossLevelType;

	void Awake() {
		Gval.levelController = this;
	}
}
