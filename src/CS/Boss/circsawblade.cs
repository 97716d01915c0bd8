/*
 * Pushes a saw blade straight along its facing each physics step while its speed slowly decays.
 * Once onTheMove is set and the blade has slowed, it sinks and is destroyed below a fixed depth.
 * Update changes moveSpeed and positionY, and FixedUpdate applies both through MovePosition. A
 * trail object is kept at ground level just ahead of the blade and detached before the blade is
 * destroyed. Start and OnDisable add the blade to and remove it from ResLoad's active vehicle
 * list.
 */
using UnityEngine;

namespace CS.Boss
{
	public class circsawblade : MonoBehaviour
	{
		public Transform mapMiddlePoint;
		public Transform trail;
		public LayerMask bossAvoidMask;
		public LayerMask objectsAvoidMask;

		public Animator circleSawObjectAnim;
	
		public bool onTheMove;

		private Transform myTransform;
		private Rigidbody myRigidbody;
		private float positionY;

		private float avoidDistance = 15.0f;

		private float moveSpeed = 0.5f;

		private bool relocateTrail = true;

		void Start ()
		{
			myTransform = transform;
			myRigidbody = GetComponent<Rigidbody>();
			ResLoad.instance.updateActiveVehiclesList( myTransform, true );
		}

		void FixedUpdate()
		{
			// The step is moveSpeed per physics step, not per second.
			myRigidbody.MovePosition ( new Vector3( myTransform.position.x, positionY, myTransform.position.z ) + myTransform.forward * moveSpeed );
		}

		// Update is called once per frame
		void Update ()
		{
			// Loses 1/150 per second: from 0.5 it reaches the zero clamp after 75 seconds.
			moveSpeed = Mathf.Max( 0.0f, moveSpeed - Time.deltaTime / 150.0f );
			myTransform.eulerAngles = new Vector3( 0.0f, myTransform.eulerAngles.y, 0.0f );

			// Animation speed runs from 2.5 at 0.5 moveSpeed down to 0.5 at rest.
			circleSawObjectAnim.speed = moveSpeed * 4.0f + 0.5f;

			if ( onTheMove )
			{
				// moveSpeed falls below 0.5 from the first frame, so sinking starts almost at
				// once: 0.2 per second, taking positionY from 0 to -7 in 35 seconds.
				if ( moveSpeed < 0.5f )
					positionY -= Time.deltaTime / 5.0f;

				if ( myTransform.position.y < -7.0f )
				{
					// The trail is detached so it survives the blade's destruction, and
					// relocateTrail stops it being moved again.
					trail.SetParent( null );
					relocateTrail = false;
					Destroy( gameObject );
				}


			}


			if ( relocateTrail )
				trail.localPosition = myTransform.InverseTransformPoint( new Vector3( myTransform.position.x, 0.2f, myTransform.position.z ) + myTransform.forward * 1.2f);
		}

		void OnCollisionEnter( Collision collision )
		{
			if ( collision.transform.CompareTag("ThrowRock") || collision.transform.CompareTag ("Arrow") )
			{
				// Only contacts more than 1 unit ahead of or behind the blade's centre, in its
				// local z, destroy the projectile.
				if ( Mathf.Abs (myTransform.InverseTransformPoint( collision.contacts[0].point).z) > 1.0f )
					Destroy ( collision.gameObject );
			}

		}

		/// <summary>
		/// Probes rays at growing angles, switching side each time. With 30 degrees and leftfirst
		/// false it tries 30 one way, 60 the other, then 90 and so on, up to 12 rays. It returns a
		/// rotation toward the first ray that hits nothing in avoidanceMask within avoidDistance,
		/// or the current rotation if all are blocked.
		/// </summary>
		Quaternion AvoidanceDirection(float angleDispersion, bool leftfirst, LayerMask avoidanceMask)
		{
			Vector3 checkForwards = new Vector3(0, 0, 0);
			int checkTimes = (int) (360 / angleDispersion);
			int leftOrRight = 1;
			if (leftfirst)
				leftOrRight = -1;
			
			for (int i = 1; i <= checkTimes; i++)
			{
				Quaternion Q = Quaternion.AngleAxis(angleDispersion * i, Vector3.up * leftOrRight);
				checkForwards = Q * myTransform.forward;
				
				// Flattened so every probe runs horizontally at height 1.
				checkForwards.y = 0;
				
				Ray checkRay = new Ray(new Vector3(myTransform.position.x, 1.0f, myTransform.position.z), checkForwards);
				
				RaycastHit checkRayHit;
				if (!Physics.Raycast(checkRay, out checkRayHit, avoidDistance, avoidanceMask))
				{
					Debug.DrawRay(new Vector3( myTransform.position.x, 1.0f, myTransform.position.z), checkForwards * avoidDistance, Color.magenta, 5.0f);					
					return (Quaternion.FromToRotation(Vector3.forward, checkForwards));
				}
				leftOrRight *= -1;
			}
			return ( myTransform.rotation );
		}

		void OnDisable()
		{
			ResLoad.instance.updateActiveVehiclesList( myTransform, false );
		}
	
	}

}
