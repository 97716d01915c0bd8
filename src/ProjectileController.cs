using UnityEngine;

// A thrown projectile's controller; bonecreator only switches it off when the projectile bounces away.
public class ProjectileController : MonoBehaviour {
}
