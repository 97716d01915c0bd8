/*
 * Shows a modal for one client-side event: setupInfo fills it from a live event picked by type and
 * the feed's opened notification, and setupInfoForCompleted fills it for a finished daily event.
 * The daily and completed variants clone a reward-layout template once for each positive reward
 * amount; the free-upgrade variant clones an ad-button template. show caches the background child
 * that both setup paths then activate, so show has to run before either of them. When a completed
 * event was shown, destroyed reverses and removes that event's feed entry and then refreshes the
 * coin and diamond displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientEventPanel : MenuPanelBase
{
    public LocalizationUIElement headerText;
    public Image eventImage;
    public LocalizationUIElement descriptionText;
    public LocalizationUIElement taskText;
    public RectTransform middleSection;
    public RectTransform acceptButton;
    public RectTransform cancelButton;
    public RectTransform alternativeCancelButton;

    /// <summary>
    /// Second child of this transform, cached by show; setupInfo and setupInfoForCompleted read it
    /// without a null check.
    /// </summary>
    private RectTransform bgImage;

    /// <summary>
    /// -1 means the panel is not showing a completed event; setupInfoForCompleted stores the event
    /// id here, and destroyed uses it to find the matching feed entry.
    /// </summary>
    private int completedEventId;

    public override void init()
    {
        completedEventId = -1;
    }

    public override void show()
    {
        ProgressPanelsV2.instance.setPreviousScreenSetupValue(this.transform, -1);

        // GetChild(1) assumes the panel prefab keeps the background as its second child; the
        // completed variant later restyles and rotates this same transform.
        bgImage = this.transform.GetChild(1).GetComponent<RectTransform>();
    }

    protected override void closeMe()
    {
        this.animatedMenuElement.hideAnimated();
    }

    protected override void destroyed()
    {
        // Only the completed-event variant cleans up the feed and refreshes currencies; live-event
        // panels skip all of this.
        if (completedEventId != -1)
        {
            int index = ProgressPanelsV2.instance.isEventAlreadyShownAndWhere(completedEventId);
            if (index != -1)
            {
                Animation anim = ProgressPanelsV2.instance.FeedView.GetComponent<FeedView>().FeedLayout.GetChild(index).GetComponent<Animation>();
                // Starting the TextScale state at its end with speed -1 plays it backwards, and
                // the Destroy delay equals the clip length, so the entry is removed as the reverse
                // playback finishes.
                anim["TextScale"].time = anim.clip.length;
                anim["TextScale"].speed = -1.0f;
                Destroy(ProgressPanelsV2.instance.FeedView.GetComponent<FeedView>().FeedLayout.GetChild(index).gameObject, anim.clip.length);

                anim.Play();
            }

            // Refreshes the coin and diamond displays after the completed-event panel goes away.
            ProgressPanelsV2.instance.updateCoinValue();
            ProgressPanelsV2.instance.updateDiamondValue();
        }
    }

    protected override void setupInfo(string arg)
    {
        int eventType;
        if (!int.TryParse(arg, out eventType))
            return;

        // Each registered event whose type matches sets the icon, but the panel is configured only
        // when its eventId also equals the feed's opened notification; non-matching ids let the
        // loop go on to later events of the same type.
        int count = ClientSideEvents.instance.registeredEvents.Count;
        for (int i = 0; i < count; ++i)
        {
            // Events are matched by type, so the first registered event of that type wins.
            if (eventType == ClientSideEvents.instance.registeredEvents[i].eventType)
            {
                eventImage.sprite = ResLoad.instance.getCorrectEventIcon((Gval.CLIENTSIDEEVENTS)ClientSideEvents.instance.registeredEvents[i].eventType);
                MouseDownMethodCall mdm = this.acceptButton.GetComponent<MouseDownMethodCall>();
                // mdm is fetched here only to be null-checked; the daily branch below writes its
                // args, while the free-upgrade branch uses the ad template's own buttons.
                if(mdm != null && ClientSideEvents.instance.registeredEvents[i].eventId == ProgressPanelsV2.instance.FeedView.GetComponent<FeedView>().openedNotificationObject.eventId)
                {
                    if (ClientSideEvents.instance.registeredEvents[i].eventType == (int)Gval.CLIENTSIDEEVENTS.DAILY_CLIENT_EVENT)
                    {
                        // The accept button carries the action id in arg2 and the event id as a
                        // string in arg1, e.g. event 7 gives arg1 "7".
                        mdm.arg2 = Loc.ID.button_start_eventgamemode;
                        mdm.arg1 = ClientSideEvents.instance.registeredEvents[i].eventId.ToString();
                        // Template layout as used below: child 0 is the reward-item prototype, and
                        // child 1 is the container that receives the clones.
                        RectTransform rt = GameObject.Instantiate(Resources.Load<RectTransform>("Prefabs/Menu/Templates/RewardLayoutTemplate"), middleSection.position, middleSection.rotation, middleSection);
                        descriptionText.gameObject.SetActive(false);
                        taskText.text = Loc.getString((Loc.ID)ClientSideEvents.instance.registeredEvents[i].eventDescId);
                        headerText.text = Loc.getString(Loc.ID.ui_daily_event);
                        if (ClientSideEvents.instance.registeredEvents[i].reward_koins > 0)
                        {
                            // One clone per positive reward, so a zero or negative amount adds no
                            // row; for 50 koins and 0 diamonds, only a koin row appears.
                            Transform rewardItem = GameObject.Instantiate(rt.GetChild(0), rt.GetChild(1).position, rt.GetChild(0).rotation);
                            rewardItem.SetParent(rt.GetChild(1), false);
                            rewardItem.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = ClientSideEvents.instance.registeredEvents[i].reward_koins.ToString();
                            rewardItem.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.CURRENCY_Koin);
                            rewardItem.gameObject.SetActive(true);
                        }

                        if (ClientSideEvents.instance.registeredEvents[i].reward_diamonds > 0)
                        {
                            Transform rewardItem = GameObject.Instantiate(rt.GetChild(0), rt.GetChild(1).position, rt.GetChild(0).rotation);
                            rewardItem.SetParent(rt.GetChild(1), false);
                            rewardItem.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = ClientSideEvents.instance.registeredEvents[i].reward_diamonds.ToString();
                            rewardItem.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.UI_DiamondIcon);
                            rewardItem.gameObject.SetActive(true);
                        }

                        if (ClientSideEvents.instance.registeredEvents[i].reward_freeupgrades > 0)
                        {
                            Transform rewardItem = GameObject.Instantiate(rt.GetChild(0), rt.GetChild(1).position, rt.GetChild(0).rotation);
                            rewardItem.SetParent(rt.GetChild(1), false);
                            rewardItem.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = ClientSideEvents.instance.registeredEvents[i].reward_freeupgrades.ToString();
                            rewardItem.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.UI_Icon_Free_Upgrade);
                            rewardItem.gameObject.SetActive(true);
                        }

                        // Daily events show the task text, both buttons labelled with the start
                        // text, and the reward layout, and they keep the description hidden.
                        this.taskText.gameObject.SetActive(true);
                        this.cancelButton.gameObject.SetActive(true);
                        this.acceptButton.GetChild(0).GetComponent<LocalizationUIElement>().id = Loc.ID.button_start;
                        this.acceptButton.gameObject.SetActive(true);
                        this.middleSection.gameObject.SetActive(true);
                        rt.gameObject.SetActive(true);
                        // Records the selected daily event as the one ChallengeUpdater currently
                        // tracks.
                        ChallengeUpdater.instance.currentClientDailyEvent = ClientSideEvents.instance.registeredEvents[i];
                    }
                    else if (ClientSideEvents.instance.registeredEvents[i].eventType == (int)Gval.CLIENTSIDEEVENTS.FREE_UPGRADE)
                    {
                        // Both ad buttons get the same action id and event id, so either one
                        // triggers the free upgrade for this event.
                        RectTransform adButtons = GameObject.Instantiate(Resources.Load<RectTransform>("Prefabs/Menu/Templates/AdLayoutTemplate"), middleSection.position, middleSection.rotation, middleSection);
                        adButtons.GetChild(0).GetComponent<MouseDownMethodCall>().arg2 = Loc.ID.button_free_upgrade;
                        adButtons.GetChild(0).GetComponent<MouseDownMethodCall>().arg1 = ClientSideEvents.instance.registeredEvents[i].eventId.ToString();
                        adButtons.GetChild(1).GetComponent<MouseDownMethodCall>().arg2 = Loc.ID.button_free_upgrade;
                        adButtons.GetChild(1).GetComponent<MouseDownMethodCall>().arg1 = ClientSideEvents.instance.registeredEvents[i].eventId.ToString();
                        GloFu.SetAdsAvailableUI(Gval.ADSUITYPE.FREE_UPGRADE, false, new Transform[] { adButtons.GetChild(0), adButtons.GetChild(1) }, 0);
                        headerText.text = Loc.getString(Loc.ID.ui_free_upgrade);
                        taskText.text = Loc.getString(Loc.ID.ui_watchad_freeupgrade_desc);
                        taskText.gameObject.SetActive(true);
                        // Puts the task text's lower anchor at twice the button row's anchorMin y;
                        // for example, a row at 0.1 gives the text a lower anchor of 0.2.
                        Vector2 buttonRowAnchorMin = this.acceptButton.parent.GetComponent<RectTransform>().anchorMin;
                        taskText.GetComponent<RectTransform>().anchorMin = new Vector2(buttonRowAnchorMin.x, buttonRowAnchorMin.y * 2.0f);
                        this.middleSection.gameObject.SetActive(true);
                        this.alternativeCancelButton.gameObject.SetActive(true);
                        adButtons.gameObject.SetActive(true);
                    }

                    // Stops after the first event whose type and id both match.
                    break;
                }
            }
        }

        // Reached even when no event matched, so an unmatched type still shows the background and
        // icon with no content.
        bgImage.gameObject.SetActive(true);
        eventImage.gameObject.SetActive(true);
    }

    public void setupInfoForCompleted(int eventId, int koins, int diamonds, int freeUpgrades, int globalType)
    {
        // Keeps the id for destroyed, which uses it to remove this event's feed entry.
        completedEventId = eventId;
        headerText.id = Loc.ID.goal_dailyevent_passed;
        headerText.color = ResLoad.instance.generalConfigsAsset.forestThemeColor;
        headerText.gameObject.SetActive(true);
        taskText.text = Loc.getString(Loc.ID.ui_text_completed);
        taskText.gameObject.SetActive(true);
        RectTransform rt = GameObject.Instantiate(Resources.Load<RectTransform>("Prefabs/Menu/Templates/RewardLayoutTemplate"), middleSection.position, middleSection.rotation, middleSection);
        // Same cloning as the daily branch of setupInfo, except each clone also activates its
        // child 0.
        if (koins > 0)
        {
            Transform rewardItem = GameObject.Instantiate(rt.GetChild(0), rt.GetChild(1).position, rt.GetChild(0).rotation);
            rewardItem.SetParent(rt.GetChild(1), false);
            rewardItem.GetChild(0).gameObject.SetActive(true);
            rewardItem.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = koins.ToString();
            rewardItem.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.CURRENCY_Koin);
            rewardItem.gameObject.SetActive(true);
        }

        if (diamonds > 0)
        {
            Transform rewardItem = GameObject.Instantiate(rt.GetChild(0), rt.GetChild(1).position, rt.GetChild(0).rotation);
            rewardItem.SetParent(rt.GetChild(1), false);
            rewardItem.GetChild(0).gameObject.SetActive(true);
            rewardItem.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = diamonds.ToString();
            rewardItem.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.UI_DiamondIcon);
            rewardItem.gameObject.SetActive(true);
        }

        if (freeUpgrades > 0)
        {
            Transform rewardItem = GameObject.Instantiate(rt.GetChild(0), rt.GetChild(1).position, rt.GetChild(0).rotation);
            rewardItem.SetParent(rt.GetChild(1), false);
            rewardItem.GetChild(0).gameObject.SetActive(true);
            rewardItem.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = freeUpgrades.ToString();
            rewardItem.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.UI_Icon_Free_Upgrade);
            rewardItem.gameObject.SetActive(true);
        }

        // The golden background is turned -90° about z, with width and height swapped to match;
        // for example, sizeDelta (400, 200) becomes (200, 400), so after rotation it covers the
        // original footprint.
        Vector3 targetBGRotation = new Vector3(0, 0, -90);
        Vector2 targetBGSize = new Vector2(bgImage.sizeDelta.y, bgImage.sizeDelta.x);
        bgImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Menu/UI_Panel_GoalBG_Golden");
        bgImage.rotation = Quaternion.Euler(targetBGRotation);
        bgImage.sizeDelta = targetBGSize;

        bgImage.gameObject.SetActive(true);

        eventImage.gameObject.SetActive(true);

        middleSection.gameObject.SetActive(true);

        rt.gameObject.SetActive(true);

        // Turns the accept button into a close action labelled OK; unlike setupInfo, there is no
        // null check on mdm here.
        MouseDownMethodCall mdm = acceptButton.GetComponent<MouseDownMethodCall>();
        mdm.arg2 = Loc.ID.button_close;
        acceptButton.GetChild(0).GetComponent<LocalizationUIElement>().id = Loc.ID.button_ok;
        acceptButton.gameObject.SetActive(true);
    }
}
