/*
 * Builds a visible list of accounts from UI input: each create or login button adds one row with
 * the typed account name and that provider's icon. The random-password toggle locks the password
 * field.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountManager : MonoBehaviour {
	//sprites
	public Sprite imageFacebook;
	public Sprite imageTwitter;
	public Sprite imageGoogle;
	public Sprite imagePrirarix;
	//ui 
	public RectTransform AccountRow;
	public RectTransform AccountList;
	public InputField inputAccountName;
	public InputField inputPassword;
	public Toggle offlineOnly;
	public Toggle randomPassword;

	public void toggleOnlyThis(){
		inputPassword.interactable = !randomPassword.isOn;
	}
	public void addToList(string name,Sprite image){
		// The row template is cloned on each call. Its first child must hold an Image and its
		// second a LocalizationUIElement.
		RectTransform rt = Instantiate(AccountRow);
		rt.GetChild(0).GetComponent<Image>().sprite = image;
		rt.GetChild(1).GetComponent<LocalizationUIElement>().text = name;

		rt.SetParent(AccountList,false);
		rt.gameObject.SetActive(true);

	}
	public void createAccount(){
		addToList(inputAccountName.text,imagePrirarix);
	}
	public void loginFacebook(){
		addToList(inputAccountName.text,imageFacebook);
	}
	public void loginTwitter(){
		addToList(inputAccountName.text,imageTwitter);
	}
	public void loginGoogle(){
		addToList(inputAccountName.text,imageGoogle);
	}
}
