using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuTests;

// J14, J15: client events, the notification queue, its listeners and the feed.
public class EventsTests : IDisposable
{
	List<NotificationEventListener> listeners = new List<NotificationEventListener>();

	// The listeners leave the dispatcher's static event (Engine.Reset sends no OnDisable).
	public void Dispose()
	{
		foreach (NotificationEventListener l in listeners)
			l.gameObject.SetActive(false);
	}

	// An inactive object listening for type (arg filter arg), with a T beside it; the caller activates it.
	T listen<T>(string name, Loc.ID type, string arg) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.SetActive(false);
		go.transform.SetParent(panels.transform, false);
		NotificationEventListener listener = go.AddComponent<NotificationEventListener>();
		listener.MyNotificationEvents = new[] { type };
		listener.arg_custom = arg;
		listeners.Add(listener);
		return go.AddComponent<T>();
	}

	// The feed's creator: client events become entries in FeedLayout.
	void feed()
	{
		NotificationCreator creator = listen<NotificationCreator>("FeedListener", Loc.ID.event_clientside, "none");
		creator.myNotificationType = NotificationCreator.NOTIFICATION_CREATION_TYPE.UI_CLIENTSIDE_EVENT;
		creator.objects = new Transform[] { panels.FeedView.FeedLayout };
		creator.gameObject.SetActive(true);
	}

	static void clientEvent(string type, string arg2)
	{
		NotificationEventDispatcher.instance.AddEventToNotificationEventList(Loc.ID.event_clientside, null, type, arg2);
	}

	static ClientEventPanel eventPanel()
	{
		return MenuPanels.instance.getInstance(Gval.MENUPANEL.ClientEventPanel).GetComponent<ClientEventPanel>();
	}

	static int badges(Transform t)
	{
		int n = 0;
		foreach (Transform child in t)
			n += child.name == "ExclamationPoint" ? 1 : 0;
		return n;
	}

	[Fact]
	public void J14_DailyEventFromTheFeedThenItsSummary()
	{
		build();
		feed();
		Network.NetworkClient.instance.connected = true;
		ClientSideEventsBase.ClientSideEvent daily = new ClientSideEventsBase.ClientSideEvent { eventType = 4, eventId = 11, eventDescId = (int)Loc.ID.goal_hitEnemies, reward_koins = 50, reward_diamonds = 5 };
		ClientSideEvents.instance.registeredEvents.Add(daily);
		clientEvent("4", "11");
		Assert.Equal("1", panels.FeedView.countText.text);

		click(panels.FeedView.FeedLayout.GetChild(0));
		ClientEventPanel panel = eventPanel();
		Assert.Equal(("Daily event", "Hit enemies"), (panel.headerText.text, panel.taskText.text));
		Transform rewards = panel.middleSection.GetChild(0).GetChild(1);
		Assert.Equal(("50", "5"), (rewards.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text, rewards.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text));
		MouseDownMethodCall start = panel.acceptButton.GetComponent<MouseDownMethodCall>();
		Assert.Equal((Loc.ID.button_start_eventgamemode, "11"), (start.arg2, start.arg1));
		Assert.Same(daily, ChallengeUpdater.instance.currentClientDailyEvent);
		click(panel.cancelButton);
		Engine.Frame();
		Assert.Equal(0, panels.FeedView.FeedLayout.childCount);	// a clicked entry goes

		// the event was played: its summary, and its feed entry goes when the summary closes
		clientEvent("4", "11");
		MenuPanels.instance.showPanel(Gval.MENUPANEL.ClientEventPanel);
		eventPanel().setupInfoForCompleted(11, 50, 5, 0, 0);
		Assert.Equal("Daily event passed", eventPanel().headerText.text);
		Assert.Equal(1, panels.FeedView.FeedLayout.childCount);
		MenuPanels.instance.closeLastPanel();
		Assert.True(waitFor(() => panels.FeedView.FeedLayout.childCount == 0));
	}

	[Fact]
	public void FreeUpgradeOfferNeedsAVideoAndTheEasterBaseItsDates()
	{
		build();
		feed();
		Network.NetworkClient.instance.connected = true;
		ClientSideEvents.instance.registeredEvents.Add(new ClientSideEventsBase.ClientSideEvent { eventType = 5, eventId = -1 });
		clientEvent("5", "0");
		click(panels.FeedView.FeedLayout.GetChild(0));
		ClientEventPanel panel = eventPanel();
		Assert.Equal("Free upgrade", panel.headerText.text);
		MouseDownMethodCall watch = panel.middleSection.GetChild(0).GetChild(0).GetComponent<MouseDownMethodCall>();
		Assert.Equal((Loc.ID.button_free_upgrade, "-1", false), (watch.arg2, watch.arg1, watch.enabled));	// no video from the ad stand-in

		GameObject easterBase = new GameObject("EasterBase");
		new GameObject("Eggs").transform.SetParent(easterBase.transform);
		easterBase.AddComponent<EnableBaseOnSpecialEvent>();
		Engine.Frame();
		ClientSideEventsBase.ClientSideEvent special = new ClientSideEventsBase.ClientSideEvent { eventType = ClientSideEventsBase.ClientSideEvent.TYPE.SledEvent, startDate = DateTime.Now.AddDays(-1), endDate = DateTime.Now.AddDays(1) };
		ClientSideEvents.instance.specialEvents.Add(special);
		ClientSideEvents.instance.specialEventsLoaded();
		Assert.False(easterBase.transform.GetChild(0).gameObject.activeSelf);
		special.eventType = ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE;
		ClientSideEvents.instance.specialEventsLoaded();
		Assert.True(easterBase.transform.GetChild(0).gameObject.activeSelf);
		special.endDate = DateTime.Now.AddMinutes(-1);
		ClientSideEvents.instance.specialEventsLoaded();
		Assert.False(easterBase.transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void J15_QueuedEventsReachTheirListenersAndTheBadgeShowsOnce()
	{
		build();
		NotificationEventDispatcher dispatcher = NotificationEventDispatcher.instance;
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null);
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null, "3");
		Assert.Single(dispatcher.NotificationEventsList);	// one per type
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null, "3", "", true);
		Assert.Equal(2, dispatcher.NotificationEventsList.Count);

		NotificationCreator badge = listen<NotificationCreator>("EnergyButton", Loc.ID.shop_energy_add_1, "3");
		badge.gameObject.SetActive(true);	// takes the queued "3" on enable, leaves the other
		Assert.Equal("", dispatcher.NotificationEventsList[0].arg);
		Assert.Equal(1, badges(badge.transform));
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null, "3", "", true);	// on arrival
		Assert.Single(dispatcher.NotificationEventsList);
		Engine.Frame();
		Assert.Equal(1, badges(badge.transform));	// once per target

		click(badge.transform.GetChild(0));	// a badge goes once clicked
		Engine.Frame();
		Assert.Equal(0, badges(badge.transform));
	}

	[Fact]
	public void FeedEntriesPerClientEventTypeOnlineAndOffline()
	{
		build();
		feed();
		Network.NetworkClient network = Network.NetworkClient.instance;
		Func<bool, string> entries = online =>
		{
			network.connected = online;
			GloFu.destroyChildren(panels.FeedView.FeedLayout);
			foreach (int type in new[] { 0, 1, 3, 4, 5, 6, 7, 8 })
				clientEvent(type.ToString(), type == 0 ? ((int)Gval.GLOBALTYPE.ForestFox).ToString() : type == 1 ? ((int)Gval.GLOBALTYPE.BoostMagnet).ToString() : "2" + type);
			string all = "";
			foreach (Transform e in panels.FeedView.FeedLayout)
			{
				NotificationObject entry = e.GetComponent<NotificationObject>();
				MouseDownMethodCall click = e.GetComponent<MouseDownMethodCall>();
				all += string.Join(",", entry.indicationImage.sprite.name, entry.indicationText.text, click.arg1, click.arg2, entry.eventId) + "\n";
			}
			return all;
		};
		Assert.Equal(
			"ForestFox,Unlocked,-1,event_clientside,0\n" +
			"BoostMagnet,Unlocked,-1,event_clientside,0\n" +
			"UI_Icon_Starter_pack,Starter pack,3,button_openchest,23\n" +
			"UI_Icon_Daily_Event,Daily event,4,event_clientside,24\n" +
			"UI_Icon_Free_Upgrade,Free upgrade,5,event_clientside,-1\n" +
			"Goal_Icon_DefendCatapult,The hunters' vault was hit,6,event_clientside,0\n" +
			"UI_Icon_Event_Pack,Event pack,3,button_openchest,27\n" +
			"UI_Icon_Event_Pack,Event pack,3,button_openchest,28\n", entries(true));
		Assert.Equal("8", panels.FeedView.countText.text);
		Assert.Equal(
			"ForestFox,Unlocked,-1,event_clientside,0\n" +
			"BoostMagnet,Unlocked,-1,event_clientside,0\n" +
			"UI_Icon_Starter_pack,Starter pack,3,ui_text_nointernetconnection,23\n" +
			"UI_Icon_Daily_Event,Daily event,4,ui_text_nointernetconnection,24\n" +
			"UI_Icon_Free_Upgrade,Free upgrade,,ui_text_nointernetconnection,-1\n" +
			"Goal_Icon_DefendCatapult,The hunters' vault was hit,6,event_clientside,0\n" +
			"UI_Icon_Event_Pack,Event pack,3,ui_text_nointernetconnection,27\n" +
			"UI_Icon_Event_Pack,Event pack,3,ui_text_nointernetconnection,28\n", entries(false));
		click(panels.FeedView.FeedLayout.GetChild(2));
		Assert.Equal("No internet connection|", floatingTexts());
	}

	[Fact]
	public void IndicationPlaysTheTargetsAnimationAndWinsOverTheCreator()
	{
		build();
		AnimationClip bump = Resources.Load<AnimationClip>("Animations/TextScale");
		GameObject coins = new GameObject("Coins", typeof(RectTransform));
		Animation anim = coins.AddComponent<Animation>();
		anim.clip = bump;
		NotificationEventDispatcher.instance.TriggerInstantIndictionEffect(coins.transform, NotificationIndicator.NOTIFICATION_INDICATION_TYPE.BUMP_SCALE);
		Assert.True(anim.isPlaying);
		Engine.Frame();
		Assert.True(coins.GetComponent<NotificationIndicator>() == null);	// it was for once

		NotificationIndicator indicator = listen<NotificationIndicator>("Energy", Loc.ID.shop_energy_add_1, "none");
		Animation energy = indicator.gameObject.AddComponent<Animation>();
		energy.clip = bump;
		indicator.gameObject.AddComponent<NotificationCreator>();
		indicator.gameObject.SetActive(true);
		NotificationEventDispatcher.instance.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null);
		Assert.True(energy.isPlaying);
		Assert.Equal(0, badges(indicator.transform));
	}
}
