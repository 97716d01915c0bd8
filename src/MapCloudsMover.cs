using UnityEngine;

public class MapCloudsMover : MonoBehaviour {

	public Transform[] clouds;

	/// <summary>
	/// Cached once in Awake, so clouds added to the array later are never moved.
	/// </summary>
	int max;
	// Use this for initialization

	void Awake(){
		max = clouds.Length;
	}
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		for(int i = 0; i < max; i ++)
		{
			clouds[i].transform.Translate(Vector3.forward * 0.01f, Space.World);
			// Clouds drift 0.01 world units per frame, so speed depends on frame rate; past z 600
			// a cloud wraps back to z -100.
			if(clouds[i].position.z > 600)
				clouds[i].position = new Vector3(clouds[i].position.x, clouds[i].position.y, -100);
		}
	
	}



}
