/*
 * Shows a popup with a header, info text, one button and an optional currency image, and lets a
 * coroutine wait until that button is pressed. setup fills the texts and clears the pressed flag,
 * the listener added in Start sets the flag, and waitButtonPressed yields once per frame until the
 * flag is set. hide deactivates the popup's object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Popups : MonoBehaviour 
{
	public Text headerText;

	public Text infoText;

	public Button button;

	public Text buttonText;

	public Image currencyImage;

    //--------------------------------------------------------------

    private Transform _transform;

    private bool pressed;

    //--------------------------------------------------------------

    void Awake()
    {
        this._transform = transform;
    }

	// Use this for initialization
	void Start () 
	{
		this.button.onClick.AddListener(() => 
		{
			this.pressed = true;
		});
	}
	
	//***************************************************************

	public void setup(string header, string info)
	{
		// Both shorter overloads use the button text GREAT!
		this.setup(header, info, "GREAT!", false);
	}

	//***************************************************************

	public void setup(string header, string info, bool showCurrencyImage)
	{
		this.setup(header, info, "GREAT!", showCurrencyImage);
	}

	//***************************************************************

	public void setup(string header, string info, string buttonText, bool showCurrencyImage)
	{
		this.headerText.text = header;
		this.infoText.text = info;
		this.buttonText.text = buttonText;
		this.currencyImage.gameObject.SetActive(showCurrencyImage);

		// Clearing the flag here keeps a click from an earlier showing from ending the next wait.
		this.pressed = false;
	} // setup

	//***************************************************************
	
	public IEnumerator waitButtonPressed()
	{
        while (true)
        {
            if (this.pressed)
            {
                break;
            }
            
			yield return null;
		}
	} // waitButtonPressed

	//***************************************************************

	public void hide()
	{
		this._transform.gameObject.SetActive(false);
	} // hide
}
