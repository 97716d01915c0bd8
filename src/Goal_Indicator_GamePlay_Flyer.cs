using UnityEngine;

/// <summary>
/// Carries a collected energy object from 3D space into the goal marker's parent. It fades in and
/// glides onto the target, then destroys itself.
/// </summary>
public class Goal_Indicator_GamePlay_Flyer : MonoBehaviour {

	Transform myTransform;
    Transform target;
    Vector3 targetScale;
    Vector3 targetLocalPos;
    Vector3 localPos;
    Material materialComp;

	// Use this for initialization
	void Awake () {
        myTransform = transform;
        materialComp = myTransform.GetChild(0).GetComponent<Renderer>().material;
        // Starts fully transparent. Update fades it towards opaque white.
        materialComp.color = new Color(1, 1, 1, 0);
    }

    void Start() {
		
    }
	
	// Update is called once per frame
	void Update () {
		// Stays idle until startFlyingTo supplies a target.
		if (target == null) {
			return;
		}

        materialComp.color = Color.Lerp(materialComp.color, Color.white, Time.deltaTime);

        localPos = Vector3.Lerp(localPos, targetLocalPos, Time.deltaTime * 6);
        myTransform.localPosition = localPos;
        myTransform.localScale = Vector3.Lerp(myTransform.localScale, targetScale, Time.deltaTime * 6);

        // The Lerp approaches the target without reaching it exactly, so a 0.01 tolerance ends
        // the flight.
        if (Vector3.Distance(localPos, targetLocalPos) < .01f) {
            Destroy(gameObject);
        }
	}

    public void init(Transform target) {
        startFlyingTo(target);
    }

    public void startFlyingTo(Transform target) {
        this.target = target;

        // flying 3d energy to goal in 2d. making new goal energy flyer
        myTransform.SetParent(target.parent);
        Camera camera = Gval.mainCamScript.myCamera;
        Vector3 myViewPortPos = camera.WorldToViewportPoint(myTransform.position);
        Vector3 targetViewPortPos = camera.WorldToViewportPoint(target.position);

        // if I count z as camera's z, it makes bug. So add
        Vector3 myViewportPosZOffPos = new Vector3(myViewPortPos.x, myViewPortPos.y, targetViewPortPos.z + 1);

        myTransform.position = camera.ViewportToWorldPoint(myViewportPosZOffPos);
        Vector2 mySize = GloFu.cameraViewportSize(camera.fieldOfView, camera.aspect, myViewPortPos.z);
        Vector2 targetSize = GloFu.cameraViewportSize(camera.fieldOfView, camera.aspect, myViewportPosZOffPos.z);
        // Rescales by the ratio of view sizes at the new and old depths to keep the on-screen
        // size. With heights 4 at the old depth and 8 at the new one, the scale doubles.
        float myScaleXY = targetSize.y / mySize.y;

        // The target scale equals the new scale, so the scale Lerp in Update holds it steady.
        targetScale = myTransform.localScale * myScaleXY;
        myTransform.localScale = myTransform.localScale * myScaleXY;

        // Read after reparenting, so both positions are in the same parent space.
        targetLocalPos = target.localPosition;
        localPos = myTransform.localPosition;
    }
}
