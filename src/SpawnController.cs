using UnityEngine;

public static class SpawnController {
	// The spawned object that is currently live (bonecreator registers itself while enabled).
	public static Transform currentActiveObject;
}
