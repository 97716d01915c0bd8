using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NotificationEventListener : MonoBehaviour {
	/// <summary>
	/// Event types this object consumes from the dispatcher queue.
	/// </summary>
	public Loc.ID[] MyNotificationEvents;

	/// <summary>
	/// "none" accepts any event arg; other values only take events whose arg equals it exactly.
	/// </summary>
	public string arg_custom = "none";

	//HOW TO TRIGGER SOME NOTIFICATION EFFECT OR EXCLAMATION POINT, WHICH CAN HAVE ADDITIONAL STUFF LIKE SOUND? YOU WILL NEED A) LISTENER SCRIPT. B) DISPATCHER SCRIPT

	private List<NotificationEventDispatcher.Notification_Event> notificationEventsDataList = new List<NotificationEventDispatcher.Notification_Event>();

	/// <summary>
	/// Enabling first drains events queued while this object was inactive, so they are not lost.
	/// </summary>
	void OnEnable() {

		//if event dispatcher is not existing, just don't do anything
		if (NotificationEventDispatcher.instance == null)
			return;

		// Register to the event
		NotificationEventDispatcher.NewNotificationEvent += new NotificationEventDispatcher.HandleNotificationEvent(NewNotificationEvent);

		int MyNotificationEventsCount = MyNotificationEvents.Length;

		for (int i = 0; i < MyNotificationEventsCount; i++) {

			List<NotificationEventDispatcher.Notification_Event> matchingEvents = NotificationEventDispatcher.instance.CheckAndRemoveNotificationEventFromNotificationEventList (MyNotificationEvents [i], arg_custom);
			for (int l = 0; l < matchingEvents.Count; l++) {
				TriggerEventEffect (matchingEvents [l].arg, matchingEvents [l].arg2);
			}
		}
	}

	void OnDisable() {
		// Unregister from the event
		NotificationEventDispatcher.NewNotificationEvent -= new NotificationEventDispatcher.HandleNotificationEvent(NewNotificationEvent);
	}

	//if event dispatcher sends some event then process it here
	void NewNotificationEvent(NotificationEventDispatcher.Notification_Event NewNotification_Event) {

		// Every event is stored here, including ones of other types, and the list is never read or
		// cleared.
		notificationEventsDataList.Add (NewNotification_Event);

		int MyNotificationEventsCount = MyNotificationEvents.Length;
		for (int i = 0; i < MyNotificationEventsCount; i++) {

			// Ignores the payload and pulls matching events from the queue; with several listeners
			// on one type, the first to run takes them all.
			List<NotificationEventDispatcher.Notification_Event> matchingEvents = NotificationEventDispatcher.instance.CheckAndRemoveNotificationEventFromNotificationEventList (MyNotificationEvents [i], arg_custom);
			for (int l = 0; l < matchingEvents.Count; l++) {
				TriggerEventEffect (matchingEvents [l].arg, matchingEvents [l].arg2);
			}
		}
	}

	private void TriggerEventEffect(string arg) {
		TriggerEventEffect (arg, string.Empty);
	}

	private void TriggerEventEffect(string arg, string arg2) {
		// NotificationIndicator wins over NotificationCreator when both are attached; neither
		// present means consumed events are dropped.
		NotificationIndicator nI = GetComponent<NotificationIndicator> ();
		if (nI != null) {
			nI.TriggerIndicationEffect (arg, arg2);
		} else {
			NotificationCreator nC = GetComponent<NotificationCreator> ();
			if (nC != null) {
				nC.TriggerIndicationEffect (arg, arg2);
			}
		}

	}

	public void UpdateNotificationCustomArgument(string arg_custom) {
		// Affects only later pulls; events already queued are checked against the new value when
		// next drained.
		this.arg_custom = arg_custom;
	}

}
