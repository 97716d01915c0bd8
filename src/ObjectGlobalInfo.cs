/*
 * Names an object's global type, holds its character speed and ragdoll force, and can knock it
 * out.
 */
using UnityEngine;

public class ObjectGlobalInfo : MonoBehaviour {
	[System.Serializable]
	public class CharacterInfo {
		public float speed = 5f;
	}

	public Gval.GLOBALTYPE globalType;
	public CharacterInfo myCharacterInfo = new CharacterInfo();
	public float ragdollExtraForce = 1f;

	[System.NonSerialized]
	public Transform myTransform;
	[System.NonSerialized]
	public bool knockedOut;

	void Awake() {
		myTransform = transform;
	}

	public float getRagdollExtraForce() {
		return ragdollExtraForce;
	}

	// Knocks the object out and, when it has a Rigidbody, flings it along dir.
	public void knockout(bool ragdoll, float extraForce, Vector3 dir, float force, Gval.DEATHEFFECTTYPE effect) {
		knockedOut = true;
		Rigidbody rig = GetComponent<Rigidbody>();
		if (ragdoll && rig != null) {
			// VelocityChange ignores mass, and one unit of up is added to the direction. Example:
			// dir (1,0,0), force 2 and extraForce 1.5 give a velocity change of (3,3,0).
			rig.AddForce((dir + Vector3.up) * force * extraForce, ForceMode.VelocityChange);
		}
	}
}
