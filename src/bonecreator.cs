/*
 * Controls a spawned projectile that registers itself as the spawner's current object while
 * enabled. Hit by an invulnerable player, it switches off its controller and collider, then gets
 * an upward impulse and a random spin every frame. After two seconds a slow body is pushed
 * forward, and it is destroyed once outside y -9 to 40.
 */
using UnityEngine;

public class bonecreator : MonoBehaviour
{
	bool jump;
	Vector3 randomJumpRotation;
	Rigidbody myRigidBody;
	Transform myTransform;
	Animator anim;
	float checkForDestroyStartTime = 2f;

	void Awake () 
	{
		myTransform = transform;
		myRigidBody = GetComponent <Rigidbody>();
		anim = GetComponent<Animator> ();
		// The integer range picks attack type 0 or 1.
		anim.SetInteger ("attacktype", Random.Range (0, 2));
	}
	
	void Update () 
	{
		if(jump)
		{
			myRigidBody.AddForce(Vector3.up * myRigidBody.mass * 7f + myTransform.forward * myRigidBody.mass * 4f, ForceMode.Impulse);
			myTransform.localEulerAngles += randomJumpRotation * Time.deltaTime * 400f;
		}

		checkForDestroyStartTime -= Time.deltaTime;

		if (checkForDestroyStartTime < 0) 
		{
			// A squared speed under 30 means less than about 5.5 units per second.
			if(myRigidBody.velocity.sqrMagnitude < 30f)
			{
				myRigidBody.AddRelativeForce(Vector3.forward * myRigidBody.mass * 4f, ForceMode.Impulse);
			}
			
			if (myTransform.position.y < -9 || myTransform.position.y > 40)
				Destroy(gameObject);
		}

	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.transform.CompareTag("Player") && Gval.playerController.invulnerable) 
		{
			anim.SetTrigger ("jump");
			jump = true;
			GetComponent<ProjectileController>().enabled = false;
			GetComponent<Collider>().enabled = false;
			randomJumpRotation = GloFu.returnRandomDir ();
		}
	}

	void OnEnable()
	{
		SpawnController.currentActiveObject = transform;
	}

	void OnDisable()
	{
		SpawnController.currentActiveObject = null;
	}
}
