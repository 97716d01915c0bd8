/*
 * Unity component that only holds UI references for one record row's name, animal image, time, kos
 * and score; it has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class recordPanel : MonoBehaviour {

	public Text playerName;
	public Image animal;
	public Text time;
	public Text kos;
	public Text score; 

}
