/*
 * Each test starts from MenuTests.build and uses its panels, waitFor, click and floatingTexts
 * through the using static import. The tests drive NotificationEventDispatcher, ClientSideEvents
 * and the notification components, then read back what the panels show. clientEvent posts a
 * client-side notification whose two strings are the client event type and its argument, and the
 * feed turns that into an entry. badges counts the ExclamationPoint children of a transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuTests;

// Client events, the notification queue, and the scene's listeners: the feed and the energy counter's badge.
public class EventsTests
{
	/// <summary>
	/// Posts an event_clientside notification with no second argument, then the type and arg2 as
	/// its two strings. In the feed test, types 3, 4, 7 and 8 carry arg2 into the entry's eventId,
	/// so "23" for type 3 becomes 23.
	/// </summary>
	static void clientEvent(string type, string arg2)
	{
		NotificationEventDispatcher.instance.AddEventToNotificationEventList(Loc.ID.event_clientside, null, type, arg2);
	}

	static ClientEventPanel eventPanel()
	{
		return MenuPanels.instance.getInstance(Gval.MENUPANEL.ClientEventPanel).GetComponent<ClientEventPanel>();
	}

	/// <summary>
	/// Counts only direct children, because enumerating a Transform walks its own child list, so
	/// badges nested deeper are not counted.
	/// </summary>
	static int badges(Transform t)
	{
		int n = 0;
		foreach (Transform child in t)
			n += child.name == "ExclamationPoint" ? 1 : 0;
		return n;
	}

	// A played event's summary (client events from the server: NetworkTests): its feed entry goes when the summary closes.
	[Fact]
	public void APlayedEventsSummaryTakesItsFeedEntryAway()
	{
		build();
		// Posts a type 4 entry for event 11, the same id the summary below is set up with, so that
		// closing the summary can take this entry away.
		clientEvent("4", "11");
		MenuPanels.instance.showPanel(Gval.MENUPANEL.ClientEventPanel);
		eventPanel().setupInfoForCompleted(11, 50, 5, 0, 0);
		Assert.Equal("Daily event passed", eventPanel().headerText.text);
		Assert.Equal(1, panels.FeedView.FeedLayout.childCount);
		MenuPanels.instance.closeLastPanel();
		// The entry leaves over frames, so waitFor runs frames until the layout is empty. One more
		// frame lets the counter text catch up to 0.
		Assert.True(waitFor(() => panels.FeedView.FeedLayout.childCount == 0));
		Engine.Frame();
		Assert.Equal("0", panels.FeedView.countText.text);
	}

	// The table map's Easter base shows only for an Easter event in its dates.
	[Fact]
	public void TheEasterBaseNeedsAnEasterEventInItsDates()
	{
		build();
		Transform easterBase = panels.tableMap.transform.GetChild(1);
		// A SledEvent running from yesterday to tomorrow is within its dates but of the wrong
		// type, so the base's first child stays hidden.
		ClientSideEventsBase.ClientSideEvent special = new ClientSideEventsBase.ClientSideEvent { eventType = ClientSideEventsBase.ClientSideEvent.TYPE.SledEvent, startDate = DateTime.Now.AddDays(-1), endDate = DateTime.Now.AddDays(1) };
		ClientSideEvents.instance.specialEvents.Add(special);
		ClientSideEvents.instance.specialEventsLoaded();
		Assert.False(easterBase.GetChild(0).gameObject.activeSelf);
		special.eventType = ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE;
		ClientSideEvents.instance.specialEventsLoaded();
		Assert.True(easterBase.GetChild(0).gameObject.activeSelf);
		// Ending a minute ago puts the event outside its dates, so the base hides again although
		// the type is still Easter.
		special.endDate = DateTime.Now.AddMinutes(-1);
		ClientSideEvents.instance.specialEventsLoaded();
		Assert.False(easterBase.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void QueuedEventsReachTheirListenersAndTheBadgeShowsOnce()
	{
		build();
		NotificationEventDispatcher dispatcher = NotificationEventDispatcher.instance;
		Transform energy = panels.energyText.transform;
		// The energy counter's listener is set to the argument "3", so of the events queued below
		// only the one carrying "3" is its own.
		energy.GetComponent<NotificationEventListener>().UpdateNotificationCustomArgument("3");
		// While disabled the listener takes nothing, so the events below stay in
		// NotificationEventsList.
		energy.gameObject.SetActive(false);
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null);
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null, "3");
		Assert.Single(dispatcher.NotificationEventsList);	// one per type
		// Passing true as the last argument queues the event although one of its type is already
		// waiting, which makes two.
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null, "3", "", true);
		Assert.Equal(2, dispatcher.NotificationEventsList.Count);

		energy.gameObject.SetActive(true);	// takes the queued "3" on enable, leaves the other
		// What remains shows which event was taken: the entry left at index 0 has an empty arg, so
		// the "3" event went to the listener.
		Assert.Equal("", dispatcher.NotificationEventsList[0].arg);
		Assert.Equal(1, badges(energy));
		dispatcher.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null, "3", "", true);	// on arrival
		// With the listener active, the new "3" event is taken at once, and only the entry without
		// an argument stays queued.
		Assert.Single(dispatcher.NotificationEventsList);
		Engine.Frame();
		Assert.Equal(1, badges(energy));	// once per target

		click(energy.GetChild(0));	// a badge goes once clicked
		Engine.Frame();
		Assert.Equal(0, badges(energy));
	}

	[Fact]
	public void FeedEntriesPerClientEventTypeOnlineAndOffline()
	{
		build();
		Network.NetworkClient network = Network.NetworkClient.instance;
		// Fills the feed for one connection state. It sets connected, clears the layout and posts
		// eight client events, then returns one line per entry: sprite name, text, the click's two
		// arguments and eventId.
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
		// Online, types 3, 7 and 8 click through to button_openchest with argument 3, and the
		// others to event_clientside. Type 5's entry gets eventId -1 and type 6's gets 0, whatever
		// arg2 was.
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
		// Offline, every entry except the two unlocks and type 6 switches its second click
		// argument to ui_text_nointernetconnection. Type 5 also loses its first argument.
		Assert.Equal(
			"ForestFox,Unlocked,-1,event_clientside,0\n" +
			"BoostMagnet,Unlocked,-1,event_clientside,0\n" +
			"UI_Icon_Starter_pack,Starter pack,3,ui_text_nointernetconnection,23\n" +
			"UI_Icon_Daily_Event,Daily event,4,ui_text_nointernetconnection,24\n" +
			"UI_Icon_Free_Upgrade,Free upgrade,,ui_text_nointernetconnection,-1\n" +
			"Goal_Icon_DefendCatapult,The hunters' vault was hit,6,event_clientside,0\n" +
			"UI_Icon_Event_Pack,Event pack,3,ui_text_nointernetconnection,27\n" +
			"UI_Icon_Event_Pack,Event pack,3,ui_text_nointernetconnection,28\n", entries(false));
		// Clicking the third entry, type 3, while offline shows the no-connection text and takes
		// that entry away.
		click(panels.FeedView.FeedLayout.GetChild(2));
		Assert.Equal("No internet connection|", floatingTexts());
		Engine.RunFrames(2);
		Assert.Equal("7", panels.FeedView.countText.text);	// recounted once the entry is gone

		NotificationCreator bare = panels.diamondText.gameObject.AddComponent<NotificationCreator>();	// no objects: the entry goes on the creator
		bare.myNotificationType = NotificationCreator.NOTIFICATION_CREATION_TYPE.UI_CLIENTSIDE_EVENT;
		bare.TriggerIndicationEffect("4", "9");
		Transform diamonds = panels.diamondText.transform;
		// The new entry becomes the diamond counter's last child, and its eventId 9 comes from the
		// second argument.
		Assert.Equal(9, diamonds.GetChild(diamonds.childCount - 1).GetComponent<NotificationObject>().eventId);
	}

	[Fact]
	public void IndicationPlaysTheTargetsAnimationAndWinsOverTheCreator()
	{
		build();
		NotificationEventDispatcher.instance.TriggerInstantIndicationEffect(panels.coinText.transform, NotificationIndicator.NOTIFICATION_INDICATION_TYPE.BUMP_SCALE);	// nothing to play
		Animation energy = panels.energyText.gameObject.AddComponent<Animation>();
		energy.clip = Resources.Load<AnimationClip>("Animations/TextScale");
		// With the TextScale clip on its Animation, the energy counter's bump plays at once.
		NotificationEventDispatcher.instance.TriggerInstantIndicationEffect(energy.transform, NotificationIndicator.NOTIFICATION_INDICATION_TYPE.BUMP_SCALE);
		Assert.True(energy.isPlaying);
		Engine.Frame();
		Assert.True(panels.coinText.GetComponent<NotificationIndicator>() == null && energy.GetComponent<NotificationIndicator>() == null);	// they were for once

		// Waits up to 600 frames (10 s at 1/60 s each) for the bump to end, so the next check
		// starts from a stopped animation.
		Assert.True(Engine.RunUntil(() => !energy.isPlaying, 600));
		NotificationIndicator own = energy.gameObject.AddComponent<NotificationIndicator>();	// beside the counter's listener and badge creator
		// Queuing the counter's event now plays the bump through the indicator just added, and no
		// badge appears.
		NotificationEventDispatcher.instance.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, null);
		Assert.True(energy.isPlaying);
		Assert.Equal(0, badges(energy.transform));
		NotificationEventDispatcher.instance.TriggerInstantIndicationEffect(energy.transform, NotificationIndicator.NOTIFICATION_INDICATION_TYPE.BUMP_SCALE);
		Engine.Frame();
		Assert.Same(own, energy.GetComponent<NotificationIndicator>());	// the target's own stays, the added one goes
	}
}
