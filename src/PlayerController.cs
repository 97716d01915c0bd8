/*
 * Registers the player in Gval in Awake and keeps its health and invulnerability.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	public float health = 100f;
	public bool invulnerable;

	[System.NonSerialized]
	public ObjectGlobalInfo myGlobInfo;
	Rigidbody myRigidbody;

	void Awake() {
		Gval.playerController = this;
		Gval.player = transform;
		myGlobInfo = GetComponent<ObjectGlobalInfo>();
		myRigidbody = GetComponent<Rigidbody>();
	}

	public void UpdateHealth(float delta, Gval.KILLTYPE killType) {
		// Invulnerability blocks only damage; healing still applies. Health is clamped at 0 but
		// has no upper cap, so 100 plus 20 gives 120.
		if (delta < 0f && invulnerable) {
			return;
		}
		health = Mathf.Max(health + delta, 0f);
	}

	public void trySendFlying(Vector3 dir, float force, float multiplier) {
		// Invulnerable players ignore knockback. Otherwise the force uses AddForce's default Force
		// mode, so its effect depends on the body's mass.
		if (invulnerable) {
			return;
		}
		myRigidbody.AddForce(dir * force * multiplier);
	}
}
