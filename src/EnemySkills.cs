using UnityEngine;

/// <summary>
/// Holds -1 for a non-hunting projectile, otherwise the running count of projectiles this enemy has
/// fired.
/// </summary>
public class EnemySkills : MonoBehaviour {
	public int Hunting;												// -1 for non hunting projectile, current count of projectiles this enemy object has shot out
}
