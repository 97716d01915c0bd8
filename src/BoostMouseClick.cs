/*
 * Tags a UI element with the boost type chosen in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoostMouseClick : MonoBehaviour {
	public const int numBoostButtonTypes = 4;
	public Gval.BOOSTTYPE buttonBoostType;		//set inspector

	int touchId;
	Vector2 canvasPos;

	void Awake ()
	{
	}
	
}
