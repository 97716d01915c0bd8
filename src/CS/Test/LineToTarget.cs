/*
 * Draws a line from this object to the target using a LineRenderer on the same object, with both
 * end points set once when the component awakes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CS.Test {

    public class LineToTarget : MonoBehaviour {

        public Transform target;
        public Transform target2;

        private LineRenderer lineRendererComp;

        private void Awake() {
            lineRendererComp = GetComponent<LineRenderer>();
            // The end points are never updated afterwards, so the line stays where it was drawn if
            // either object moves.
            lineRendererComp.SetPosition(0, transform.position);
            lineRendererComp.SetPosition(1, target.position);
        }

        void Start() {

        }

        void Update() {

        }
    }

}
