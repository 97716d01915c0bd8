using UnityEngine;

public class ExplodeObject : MonoBehaviour {
	/// <summary>
	/// Index 0 is the main object that sinks; every later entry gets a Rigidbody and is flung.
	/// </summary>
	public Transform[] objectsToExplode;
	private bool pullMainObjectBelowGround;
	private Vector3 belowGroundPosition;
	
	void Start () {
	
	}
	
	void Update () {
		if (pullMainObjectBelowGround) {//slowly pulls the first object in the list of objects to explode, which should always be the main pusher
			// Lerp by deltaTime*0.75 eases it toward y -10, slowing as it nears, until the object
			// is destroyed after 4 seconds.
			objectsToExplode[0].transform.position = Vector3.Lerp(objectsToExplode[0].transform.position, belowGroundPosition, Time.deltaTime*0.75f);
		}
	}
	
	public void explode() {
		if (objectsToExplode.Length > 0) {
			// Starts at 1 so the main object gets no Rigidbody and is only pulled down.
			for (int i=1, iMax = objectsToExplode.Length; i < iMax; i++) {
				objectsToExplode[i].gameObject.AddComponent<Rigidbody>();//add rigid bodies to the pieces that are there for gravity
				Vector3 upForce = GloFu.returnRandomZXDir()*200f + Vector3.up*800f;//need to blow up upward somewhat
				Rigidbody rig = objectsToExplode[i].GetComponent<Rigidbody>();
				rig.AddForce(upForce);
				rig.AddTorque(upForce);//rotate it as it flies around for epic explosion
				rig.mass = 10f;
			}
			pullMainObjectBelowGround = true;
			belowGroundPosition = new Vector3(objectsToExplode[0].transform.position.x, -10f, objectsToExplode[0].transform.position.z);
			Destroy(gameObject, 4f);
		} else {
			Destroy(gameObject);
		}
	}
}
