/*
 * Blows up an object, either when a projectile-layer collider enters its trigger or, when it is
 * not a barrel, once it drops below a height of 0.25, and a non-barrel object is destroyed after
 * six seconds in any case. Each path goes through explodeObject, which runs only once, plays the
 * effect and sound, shakes the camera, hurts and pushes the player by distance, and knocks out
 * enemies within 22 units through callbackKill before removing the object.
 */
using UnityEngine;
using System;

public class ExplodeFromCollision : MonoBehaviour {
    private Transform myTransform;

    [NonSerialized]
	private ObjectGlobalInfo objGloInf;

    public bool explodingBarrel = true;
	public int explosionEffectLevel = 1;
	bool exploded;	// a second hit before the end-of-frame destroy finds it exploded
	
	void Start () {
		objGloInf = GetComponent<ObjectGlobalInfo>();
		myTransform = transform;
		if (!explodingBarrel) {
			// Destroy(gameObject, 6f) is scheduled whether or not the object explodes first.
			Destroy(gameObject, 6f);
		}
	}
		
	void Update () {
		if (!explodingBarrel) {
			if (myTransform.position.y < 0.25f) {
				explodeObject();
			}
		}
	}
	
	void callbackKill(ObjectGlobalInfo ogi) {
		Gval.GLOBALTYPE explodedObjectGlobalType = Gval.GLOBALTYPE.None;
		if (objGloInf != null) {
			explodedObjectGlobalType = objGloInf.globalType;
		}
		ScoreCounter.instance.updateChallengeScoresCheckNoCamping(Gval.CHALLENGETYPE.HitEnemies, Gval.playerController.myGlobInfo.globalType, ogi.globalType, explodedObjectGlobalType);
		float dist = Vector3.Distance(ogi.myTransform.position, myTransform.position);
		// Force grows with distance and is capped at 10: at 2.5 units it is 2.5/5*10 = 5, and at 7
		// units it is 14, clamped to 10.
		float force = Mathf.Clamp(dist/5f*10f, 0f, 10f);
		Vector3 dir = (ogi.myTransform.position - myTransform.position).normalized;
		ogi.knockout(true, ogi.getRagdollExtraForce(), dir, force, Gval.DEATHEFFECTTYPE.NONE);
	}
	
	void explodeObject() {
		if (exploded) {
			return;
		}
		// This flag is set before any effect so that a repeated call returns at once.
		exploded = true;
		//This section below makes the explosion Effect - what level it will be depending on level of explosion
		if (explosionEffectLevel == 1) {
			GloFu.PlayEffectAsset(myTransform.position, ResLoad.instance.effAssets.boomEffect);
		} else if (explosionEffectLevel == 2) {
			GloFu.PlayEffectAsset(myTransform.position, ResLoad.instance.effAssets.BigboomEffect);
		}
		//make the explosion sound
		GloFu.playAudioInSpot(myTransform.position, ResLoad.instance.returnAudioFile(ResLoad.SOUNDEFFCLIPS.game_effect_explosion), 1);
		
		if (GlobalController.activeCameraShaker != null) {
			GlobalController.activeCameraShaker.shakeCamera(0.3f, 1.5f, 4f, 4f, true, myTransform);
		}
		
		
		if (Gval.player != null) {
			float dist = Vector3.Distance(Gval.player.position, myTransform.position);
			// Within 5 units the player loses 20 health, and from 5 up to 10 units loses 10; the
			// push is dist*300, so 1200 at 4 units.
			if (dist < 5f) {
				Gval.playerController.UpdateHealth(-20f, Gval.KILLTYPE.NONE);
				Gval.playerController.trySendFlying((Gval.player.position - myTransform.position).normalized, dist*300f, 1f);
			}
			else if (dist < 10f) {
				Gval.playerController.UpdateHealth(-10f, Gval.KILLTYPE.NONE);
				Gval.playerController.trySendFlying((Gval.player.position - myTransform.position).normalized, dist*300f, 1f);
			}
		}
		
		
		GloFu.killEnemiesWithBoost_circle(myTransform.position, 22f, false, Gval.GLOBALTYPE.None, callbackKill);
		// The first child must carry a ParticleSystem, or this line fails.
		ParticleSystem pSys = myTransform.GetChild(0).GetComponent<ParticleSystem>();
		pSys.Play();
		// Unparenting lets the particles keep playing after the object is destroyed; they are
		// removed three seconds later.
		pSys.transform.SetParent(null);
		Destroy(pSys.gameObject, 3f);
		Destroy(gameObject);

	}
	
	void OnTriggerEnter(Collider other) {
		if (explodingBarrel && other.gameObject.layer == LayerMask.NameToLayer("Projectile")) {
			explodeObject();
		}
	}
}
