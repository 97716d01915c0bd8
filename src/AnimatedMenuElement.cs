/*
 * Moves an object between a shown pose and a hidden pose in one of three ways: instantly, by
 * tweening animElapsed from 0 (shown) to 1 (hidden) in Update, or by setting an Animator's hide
 * flag when one is attached. While a tween runs, the transform sits in ProgressPanelsV2's
 * animating list, and it is removed when the tween stops. When a hide finishes, actionOnHide
 * decides whether the object is deactivated, destroyed or left active. ExecuteInEditMode makes
 * this run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedMenuElement : MonoBehaviour
{
	
	[System.Serializable]
	public enum ActionOnHideCompleted
	{
		Hide,
		Destroy,
		Show}
	;

	public enum AnimMovement
	{
		Smooth,
		Linear}
	;

	public enum AnimType
	{
		PositionCanvas,
		PositionLocal,
		PositionWorld,
		ScaleLocal}
	;

	public float animDuration = 1;

	[Header("canvas positions x&y are from -0.5 to +0.5. Left bot = -0.5, -0.5")]
	public Vector3 showPos;
	public Vector3 hidePos;
	public Vector3 extraPos;

	[Tooltip ("0 = show, 1 = hide")]

	public float animElapsed;
	public AnimType animType;
	public AnimMovement move;

	public RectTransform canvas;
	
	private Animator anim;
	[System.NonSerialized]
	public
	Transform myTransform;
	public bool animating;

	public ActionOnHideCompleted actionOnHide;

	private Vector3 originalHidePos;
	/// <summary>
	/// A value of +1 moves toward hidden, -1 toward shown, and 0 means no tween is running.
	/// </summary>
	[System.NonSerialized]
	public float animDirection;

	void Awake ()
	{	
		myTransform = transform;
	}

	void Start ()
	{
		checkVisibleStart ();
		anim = GetComponent<Animator> ();

	}

	void Update ()
	{
		if (!animating) {
			if (ProgressPanelsV2.instance != null) {
				ProgressPanelsV2.instance.removeElementFromAnimatingToList (myTransform);
			}
			return;
		}
	
		// When time is paused, deltaTime is zero, so unscaled time keeps menus animating.
		float delta = Time.deltaTime;
		if (delta <= 0)
			delta = Time.unscaledDeltaTime;

		// Example: an animDuration of 0.5 and a 0.02 s frame add 0.04, so a full move takes 25
		// frames.
		animElapsed += animDirection * (delta / animDuration);

		if (animElapsed <= 0 && animDirection == -1) {
			animating = false;
			if (ProgressPanelsV2.instance != null) {
				ProgressPanelsV2.instance.removeElementFromAnimatingToList (myTransform);

			}
			animElapsed = 0;

			animDirection = 0;
			setPos (animElapsed);
		} else if (animElapsed >= 1 && animDirection == 1) {
			animating = false;
			if (ProgressPanelsV2.instance != null) {
				ProgressPanelsV2.instance.removeElementFromAnimatingToList (myTransform);
			}
			animElapsed = 1;

			animDirection = 0;

			setPos (animElapsed);

			hidden ();
		} else {
			switch (move) {
			case AnimMovement.Smooth:
				// Ease in-out: an elapsed value of 0.25 maps to about 0.146, and 0.5 maps to 0.5.
				setPos ((Mathf.Cos (Mathf.PI * animElapsed) - 1) / -2.0f);
				break;
			case AnimMovement.Linear:
				setPos (animElapsed);
				break;
			}
		}
	}

	private void checkVisibleStart ()
	{
		// Objects carrying a MenuPanelBase skip the start-up hide action.
		if (GetComponent<MenuPanelBase> () != null)
			return;
		
		if (animElapsed >= 1 && !animating) {
			hidden ();
		} 
	}

	public void showImmediate ()
	{
		animating = false;
		if (ProgressPanelsV2.instance != null) {
			ProgressPanelsV2.instance.removeElementFromAnimatingToList (myTransform);
		}

		animElapsed = 0;
		animDirection = 0;
		setPos (animElapsed);

	}
	
	public void showAnimated ()
	{


		// Returns on inactive objects because Update, which advances the tween, would never run.
		if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
			return;
		
		if (anim == null) {
			
			if (animElapsed > 0) {
				animating = true;
				if (ProgressPanelsV2.instance != null) {
					ProgressPanelsV2.instance.addElementFromAnimatingToList (myTransform);
				}
				animDirection = -1;
				if (animDuration <= 0) {
					showImmediate ();
				} else {
					setPos (animElapsed);
				}
			} 
		} else {
			// With an Animator, the show is left to its hide parameter and no tween starts.
			anim.SetBool ("hide", false);
		}
	}

	public void hideImmediate ()
	{
		hideImmediate (true);
	}

	public void hideImmediate (bool disable)
	{
		animating = false;
		if (ProgressPanelsV2.instance != null) {
			// This can be called before Awake on an object that was never activated, so the cached
			// transform may still be null.
			if (myTransform == null) {
				myTransform = transform;
			}
			ProgressPanelsV2.instance.removeElementFromAnimatingToList (myTransform);
		}
		animElapsed = 1;
		animDirection = 0;
		setPos (animElapsed);
		if (disable) {
			hidden ();
		}
		
	}

	public void hideAnimated ()
	{
		if (!myTransform.gameObject.activeSelf || !gameObject.activeInHierarchy)
			return;

		
		if (anim != null) {			
			anim.SetBool ("hide", true);
		}

		// Unlike showAnimated, this sets both the Animator flag and the tween.
		if (animElapsed < 1) {
			animating = true;
			if (ProgressPanelsV2.instance != null) {
				ProgressPanelsV2.instance.addElementFromAnimatingToList (myTransform);
			}
			animDirection = 1;
			if (animDuration <= 0) {
				hideImmediate ();
			}
		}
	}

	public void showExtraImmediate ()
	{
		animating = false;
		if (ProgressPanelsV2.instance != null) {
			ProgressPanelsV2.instance.removeElementFromAnimatingToList (myTransform);
		}
		animElapsed = 0;
		animDirection = 0;
		setExtraPos (animElapsed);
	}

	public void setPos (float elapsed)
	{
		
		Vector3 pos = Vector3.Lerp (showPos, hidePos, elapsed);
		switch (animType) {
		case AnimType.PositionCanvas:
			if (canvas == null)
				return;
		
			// Canvas positions are fractions of the canvas size: an x of -0.5 on an 800-wide
			// canvas at scale 1 becomes -400 from the canvas position.
			pos.x *= canvas.rect.width * canvas.localScale.x;
			pos.y *= canvas.rect.height * canvas.localScale.y;

			if (myTransform != null)
				myTransform.position = canvas.position + pos;
			break;

		case AnimType.PositionLocal:
		
			myTransform.localPosition = pos;
			break;
		case AnimType.PositionWorld:

			myTransform.position = pos;
			break;
		}
	}

	public void setExtraPos (float elapsed)
	{

		Vector3 pos = Vector3.Lerp (extraPos, showPos, elapsed);
		switch (animType) {
		case AnimType.PositionCanvas:
			if (canvas == null)
				return;

			pos.x *= canvas.rect.width * canvas.localScale.x;
			pos.y *= canvas.rect.height * canvas.localScale.y;

			myTransform.position = canvas.position + pos;
			break;
			
		case AnimType.PositionLocal:
			
			myTransform.localPosition = pos;
			break;
		case AnimType.PositionWorld:

			myTransform.position = pos;
			break;
		}
	}

	/// <summary>
	/// Rotates the poses so that a later show moves from the current shown pose to extraPos. For
	/// example, show A, hide B and extra C become show C and hide A, starting hidden at A.
	/// </summary>
	public void setToShowExtraPosition ()
	{
		originalHidePos = hidePos;
		hidePos = showPos;
		showPos = extraPos;
		animElapsed = 1;
	}

	public void restoreNormalPositions ()
	{
		// Only valid after setToShowExtraPosition, which saved the original hidePos.
		showPos = hidePos;
		hidePos = originalHidePos;
	}

	void OnDisable ()
	{
		if (!animating)
			return;

		// Disabling mid-tween snaps to the tween's end pose, so the element is not left halfway.
		if (animDirection > 0.5f) {
			hideImmediate ();
		} else if (animDirection < -0.5f) {
			showImmediate ();
		}
	}
	
	void hidden ()
	{

		if (actionOnHide == ActionOnHideCompleted.Hide) {
			gameObject.SetActive (false);
		}else if(actionOnHide == ActionOnHideCompleted.Destroy){
			Destroy (gameObject);
		}
	}

}
