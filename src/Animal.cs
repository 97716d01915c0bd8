/*
 * Drives an animal's movement through a small state machine. SetCurrentState resets the cached
 * AIMover and starts the coroutine for the new state. AIMover reports back through the callback
 * wired in Awake, and that callback drops the animal to STOP. For rabbits, Start launches a loop
 * that checks once a second: it flees when the player is near, and otherwise, while stopped, may
 * start roaming. Projectiles, thrown rocks or damobj-layer objects moving fast enough through its
 * trigger destroy the animal.
 */
using UnityEngine;
using System;
using System.Collections;

public class Animal : MonoBehaviour
{
	public enum MOVEMENTTYPE
	{
		STOP,
		FOLLOWPATH,
		ESCAPE,
		RUNAWAY,
		ROAM,
		FOLLOWTARGET,
		ATTACK
	};

	public delegate void movementRespond( Gval.MOVEMENTRESPONSE resp );

	public AudioSource audioSource;
	[System.NonSerialized]
	public bool iAmLeader;
	[System.NonSerialized]
	public bool inPack;
	Transform myTransform;
	AIMover aiMover;
	float reactionDistance = 10.0f;

	public MOVEMENTTYPE currentState;

	/// <summary>
	/// A request for the current state does nothing, so repeated calls keep the running movement.
	/// Only FOLLOWPATH and FOLLOWTARGET read target, and only FOLLOWTARGET reads speed.
	/// </summary>
	public void SetCurrentState( MOVEMENTTYPE value, Transform target, float speed )
	{
		if ( value != currentState )
		{
			aiMover.reset( true, Gval.MOVEMENTRESPONSE.NONE );
			currentState = value;
			
			switch ( currentState )
			{
				case MOVEMENTTYPE.STOP:
					break;

				case MOVEMENTTYPE.FOLLOWPATH:
					StartCoroutine( myTransform.GetComponent<AIMover>().PathFindAndMoveToPosition ( target.position, Gval.MOVEMENTRESPONSE.PATHFOLLOWING ) );
					break;
			
				// A zero vector from GetEscapePosition means no escape point was found, so the
				// animal keeps its reset, idle mover.
				case MOVEMENTTYPE.ESCAPE:
					Vector3 escapePosition = aiMover.GetEscapePosition( Gval.player );
					if (escapePosition != Vector3.zero)
						StartCoroutine(myTransform.GetComponent<AIMover>().PathFindAndMoveToPosition(escapePosition, Gval.MOVEMENTRESPONSE.PATHFOLLOWING));
					break;

				case MOVEMENTTYPE.RUNAWAY:
					break;

				case MOVEMENTTYPE.ROAM:
					// Positions within one unit of the world origin, a zero vector included, are
					// not used as roam targets.
					Vector3 roamPosition = GloFu.returnPositionDistanceFromObject( myTransform , 8.0f );
					if ( roamPosition.magnitude > 1.0f )
						StartCoroutine(myTransform.GetComponent<AIMover>().PathFindAndMoveToPosition( roamPosition, Gval.MOVEMENTRESPONSE.PATHFOLLOWING));
					break;

				case MOVEMENTTYPE.FOLLOWTARGET:
					StartCoroutine(myTransform.GetComponent<AIMover>().followTarget(target, 3.0f, speed));
					break;

				case MOVEMENTTYPE.ATTACK:
					// StopAllCoroutines also ends rabbitBehaviour on this component, so the
					// once-a-second loop stops too.
					StopAllCoroutines();
					break;

				default:
					break;
			}
		}
	}
	
	/// <summary>
	/// Every AIMover response, whatever resp holds, returns the animal to STOP. That is the state
	/// rabbitBehaviour waits for before roaming again.
	/// </summary>
	public void movementResponse( Gval.MOVEMENTRESPONSE resp )
	{
		SetCurrentState(MOVEMENTTYPE.STOP, null, 0);
	}
	void Start () 
	{
		// Only rabbits get an autonomous loop here; other types move only when SetCurrentState is
		// called.
		Gval.GLOBALTYPE type = GetComponent<ObjectGlobalInfo>().globalType;
		switch ( type )
		{
			case Gval.GLOBALTYPE.Rabbit:
				
				StartCoroutine("rabbitBehaviour"); 
				break;
		}
	}

	void Awake()
	{
		myTransform = transform;
		aiMover = myTransform.GetComponent<AIMover>();
		audioSource = myTransform.GetComponent<AudioSource>();
		// Finished movement from AIMover now routes to movementResponse.
		aiMover.myAIMoverRespond = new Gval.movementRespond(movementResponse);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	IEnumerator rabbitBehaviour()
	{
		while (true) 
		{
			// Player proximity takes priority: within 10 units the rabbit is sent to ESCAPE each
			// tick, which does nothing while it is already escaping.
			if ( Vector3.Distance( Gval.player.position, myTransform.position) < reactionDistance )
			{
				SetCurrentState( MOVEMENTTYPE.ESCAPE, null, myTransform.GetComponent<ObjectGlobalInfo>().myCharacterInfo.speed );
			}
			else if ( currentState == MOVEMENTTYPE.STOP && UnityEngine.Random.Range ( 0, 10 ) < 3 )
			{
				// Integer Random.Range(0, 10) returns 0 to 9, so only 0, 1 and 2 pass, giving a
				// 30% chance per tick.
				SetCurrentState( MOVEMENTTYPE.ROAM, null, myTransform.GetComponent<ObjectGlobalInfo>().myCharacterInfo.speed );
			}

			yield return new WaitForSeconds(1f);
		}

	}

	void OnTriggerEnter( Collider other ) 
	{
		if ( other.CompareTag("Projectile") || other.CompareTag("ThrowRock") || LayerMask.LayerToName(other.gameObject.layer) == "damobj"  )
		{
			// A hit only counts when the other rigidbody moves faster than 2 units per second.
			if ( other.GetComponent<Rigidbody>().velocity.magnitude > 2.0f)
				Destroy( myTransform.gameObject );
		}
	}
}
