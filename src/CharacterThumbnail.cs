/*
 * Shows one character thumbnail whose first child is a lock overlay. While the character is
 * locked, the overlay's alpha follows CharacterSelect's shared value each frame; once unlocked,
 * the overlay is destroyed. setup must run before characterClicked, because it sets the panel and
 * the click target.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterThumbnail : MonoBehaviour {

	RectTransform characterSelectionPanel;
	[System.NonSerialized]
	public CharacterInfoAsset character;
	[System.NonSerialized]
	public bool characterUnlocked;
	
	Transform _transform;
	GameObject childGo;
	Image childImage;

	void Awake(){
		_transform = this.transform;
		childGo = _transform.GetChild(0).gameObject;
		childImage = childGo.GetComponent<Image>();
	}

	void Update(){
		// childGo is destroyed once unlocked, so the unlocked test must come first to keep it from
		// being touched.
		if(!characterUnlocked && childGo.activeSelf==true){
			childImage.color = new Color(1f,1f,1f,CharacterSelect.instance.globalAlphaValueForThumbnails);
		}
	}

	public void setup(RectTransform parent, CharacterInfoAsset character, bool characterUnlocked){
		characterSelectionPanel = parent;
		this.character = character;
		this.characterUnlocked = characterUnlocked;

		MouseDownMethodCall thumbButton = GetComponent<MouseDownMethodCall>();
		thumbButton.target = GameObject.FindGameObjectWithTag("GlobCont");
		thumbButton.arg2 = character.charNameId;

		if(characterUnlocked){
			Destroy(childGo);
		}
	}

	public void unLock(){
		characterUnlocked = true;
		Destroy(childGo);
	}

	public void characterClicked(){
		// Passes the click on only when the parent panel given to setup is named Characters.
		if(characterSelectionPanel.name=="Characters"){
			MouseDownMethodCall thumbButton = GetComponent<MouseDownMethodCall>();
			thumbButton.OnPointerClick(null);
		}else{			
			Debug.Log("Panel missing");
		}
	}
	
	
}
