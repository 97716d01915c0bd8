using System.Collections;
using UnityEngine;

// Moves its object in straight lines (there is no navmesh); the coroutines are started by the owner.
public class AIMover : MonoBehaviour {
	public float speed = 5f;
	public float escapeDistance = 10f;

	[System.NonSerialized]
	public Gval.movementRespond myAIMoverRespond;

	Transform myTransform;
	int moveId;

	void Awake() {
		myTransform = transform;
	}

	public void reset(bool stopMoving, Gval.MOVEMENTRESPONSE resp) {
		if (stopMoving) {
			moveId++;
		}
	}

	public IEnumerator PathFindAndMoveToPosition(Vector3 target, Gval.MOVEMENTRESPONSE resp) {
		int id = ++moveId;
		while (id == moveId && stepTowards(target, speed, 0f)) {
			yield return null;
		}
		if (id == moveId && myAIMoverRespond != null) {
			myAIMoverRespond(resp);
		}
	}

	public IEnumerator followTarget(Transform target, float distance, float followSpeed) {
		int id = ++moveId;
		while (id == moveId && target != null) {
			stepTowards(target.position, followSpeed, distance);
			yield return null;
		}
	}

	// A point escapeDistance away on the ground, straight away from the threat; zero when there is none.
	public Vector3 GetEscapePosition(Transform threat) {
		if (threat == null) {
			return Vector3.zero;
		}
		Vector3 away = myTransform.position - threat.position;
		away.y = 0f;
		if (away.sqrMagnitude < 0.0001f) {
			return Vector3.zero;
		}
		return myTransform.position + away.normalized * escapeDistance;
	}

	// One frame's step; false once within stopDistance of target.
	bool stepTowards(Vector3 target, float moveSpeed, float stopDistance) {
		Vector3 delta = target - myTransform.position;
		float dist = delta.magnitude;
		if (dist <= stopDistance + 0.01f) {
			return false;
		}
		myTransform.position += delta / dist * Mathf.Min(moveSpeed * Time.deltaTime, dist - stopDistance);
		return true;
	}
}
