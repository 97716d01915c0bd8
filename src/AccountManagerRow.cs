/*
 * Shows a row's delete box after the pointer is held for one second; releasing earlier cancels the
 * wait, and clicking delete destroys the row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AccountManagerRow : MonoBehaviour {


	public Image deleteImage;	//red box
	bool isMouseDown;
	// Use this for initialization
	void Start () {
	
	}
	public void mouseDown(){
		if(!isMouseDown){
			StartCoroutine("mouseHold");
		}
		isMouseDown = true;
	}
	public void mouseUp(){
		isMouseDown = false;
		StopCoroutine("mouseHold");
	}
	IEnumerator mouseHold(){
		yield return new WaitForSeconds(1f);
		if(isMouseDown){
			deleteImage.enabled = true;
		}
	}
	public void deleteClicked(){
		Destroy(gameObject);
	}
}
