/*
 * Shows the credits with the app version filled into a label, and auto-scrolls them from top to
 * bottom once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsPanel : MenuPanelBase 
{
    private ScrollRect sRect;

    /// <summary>
    /// Seconds to wait before scrolling starts; counted down in Update.
    /// </summary>
    private float startDelay = 2.0f;
    private bool scroll = true;

    public override void init()
    {
        LocalizationUIElement versionLUIE = this.myTransform.GetChild(1).GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>();
        string defText = versionLUIE.text;
        // The label's original text acts as the format string, and Application.version replaces
        // its {0} placeholder.
        versionLUIE.text = string.Format(defText, Application.version);

        sRect = this.myTransform.GetChild(1).GetComponent<ScrollRect>();
    }

    public override void show()
    {
        ProgressPanelsV2.instance.setPreviousScreenSetupValue(this.transform, -1);
    }

    protected override void closeMe()
    {
        this.animatedMenuElement.hideAnimated();
        ProgressPanelsV2.instance.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.Settings);
    }

    protected override void destroyed()
    {
    }

    protected override void setupInfo(string arg)
    {
    }

    private void Update()
    {
        if (!scroll)
            return;

        startDelay -= Time.deltaTime;
        if (startDelay > 0.0f)
            return;

        // Moves 0.024 of the scroll range per second, so a full pass from 1 to 0 takes about 41.7
        // seconds.
        sRect.verticalNormalizedPosition -= 0.024f * Time.deltaTime;

        // Once the bottom is reached, scroll stays false and Update no longer moves the view.
        if (sRect.verticalNormalizedPosition <= 0.0f)
            scroll = false;
    }
}
