/*
 * Registers itself as the active camera shaker in Awake and shakes its own local position with a
 * separate sine offset on each axis.
 */
using System.Collections;
using UnityEngine;

public class CameraShaker : MonoBehaviour {
	Vector3 restPosition;
	bool shaking;

	void Awake() {
		GlobalController.activeCameraShaker = this;
	}

	// Shakes the camera around its rest position for duration seconds, swinging amount units at the given frequencies.
	public void shakeCamera(float duration, float amount, float frequencyX, float frequencyY, bool fadeOut, Transform source) {
		// A new shake stops the running one and puts the camera back at its rest position first.
		// Otherwise the new coroutine would record a displaced position as its rest.
		StopAllCoroutines();
		if (shaking) {
			transform.localPosition = restPosition;
		}
		StartCoroutine(shake(duration, amount, frequencyX, frequencyY, fadeOut));
	}

	IEnumerator shake(float duration, float amount, float frequencyX, float frequencyY, bool fadeOut) {
		shaking = true;
		restPosition = transform.localPosition;
		for (float t = 0f; t < duration; t += Time.deltaTime) {
			// With fadeOut the swing shrinks linearly: amount 2 at t equal to half the duration
			// gives a swing of 1.
			float a = fadeOut ? amount * (1f - t / duration) : amount;
			transform.localPosition = restPosition + new Vector3(Mathf.Sin(t * frequencyX * 2f * Mathf.PI) * a, Mathf.Sin(t * frequencyY * 2f * Mathf.PI) * a, 0f);
			yield return null;
		}
		transform.localPosition = restPosition;
		shaking = false;
	}
}
