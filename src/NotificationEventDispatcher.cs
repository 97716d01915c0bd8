using UnityEngine;
using System.Collections.Generic;

//see https://forum.unity3d.com/threads/monobehaviour-event-pattern.174855/

public class NotificationEventDispatcher : MonoBehaviour {

	public static NotificationEventDispatcher instance { get; private set; }

	/// <summary>
	/// Next id to hand out; it increases even when an event is dropped as a duplicate.
	/// </summary>
	public int currentAvailableEventId = 0;

	public void AddEventToNotificationEventList(Loc.ID NotificationEventType, Transform caller) {
		AddEventToNotificationEventList (NotificationEventType, caller, string.Empty);
	}
	public void AddEventToNotificationEventList(Loc.ID NotificationEventType, Transform caller, string arg) {
		AddEventToNotificationEventList (NotificationEventType, caller, arg, string.Empty, false);
	}
	public void AddEventToNotificationEventList(Loc.ID NotificationEventType, Transform caller, string arg, string arg2) {
		AddEventToNotificationEventList (NotificationEventType, caller, arg, arg2, false);
	}
	public void AddEventToNotificationEventList(Loc.ID NotificationEventType, Transform caller, string arg, string arg2, bool canHaveMultipleEvents) {
		// Uses the static instance, not this, so calls on any copy share one counter.
		var Notification_Event_arrived = new Notification_Event(instance.currentAvailableEventId++, NotificationEventType, caller, arg, arg2);

		// By default only one queued event per type; a second one is discarded until the first is
		// consumed.
		if (!canHaveMultipleEvents && isEventAlreadyOnList(NotificationEventType))
			return;

		NotificationEventsList.Add(Notification_Event_arrived);

		// Listeners hear the event only after it is queued, so the listener can take it back out
		// of the list in the same call.
		if (NewNotificationEvent != null && NewNotificationEvent.GetInvocationList ().Length > 0)
			NewNotificationEvent (Notification_Event_arrived);
	}

	/// <summary>
	/// Removes and returns every queued event of the given type; "none" matches any arg, otherwise
	/// arg must equal arg_custom exactly.
	/// </summary>
	public List<Notification_Event> CheckAndRemoveNotificationEventFromNotificationEventList(Loc.ID Caller_Notification_Event_Type, string arg_custom) {
		
		int count = NotificationEventsList.Count - 1;
		List<Notification_Event> returnList = new List<Notification_Event> ();
		// Iterates backwards so RemoveAt does not shift entries still to be checked; results come
		// out newest first.
		for (int i = count; i > -1; i--) {
			if ( NotificationEventsList[i].Notification_Event_Type == Caller_Notification_Event_Type ) 
			{
				bool checkpass = true;  //if arg_custom is not used or if its used and its equal
				if (arg_custom != "none" && arg_custom != NotificationEventsList[i].arg) {
					checkpass = false;
				}

				if (checkpass) {
					returnList.Add(NotificationEventsList [i]);
					NotificationEventsList.RemoveAt (i);
				}
			}
		}
		return returnList; // if no events in notification event list, returnlist list count will be 0
	}

	//NOTIFICATION EVENT TYPES WHICH EVENT USES CAN CONTAIN PARAMETERS AND ARGUMENTS AS WELL. THE RECEIVER MONOBEHAVIOUR SCRIPT SHOULD HAVE METHODS TO HANDLE THESE.
	public enum NOTIFICATION_EVENT_TYPE{
		NONE = 0,
		UI_NOTIFICATION_EVENT_Bump_Scale = 1
	}

	//NOTIFICATION EVENT CLASS (can have parameters and arguments if needed.
	public class Notification_Event {
		public Notification_Event(int notificationEventId, Loc.ID Notification_Event_Type, Transform caller, string arg){
			this.notificationEventId = notificationEventId;
			this.Notification_Event_Type = Notification_Event_Type;
			this.caller = caller;
			this.arg = arg;
			arg2 = string.Empty;
		}
		public Notification_Event(int notificationEventId, Loc.ID Notification_Event_Type, Transform caller, string arg, string arg2){
			this.notificationEventId = notificationEventId;
			this.Notification_Event_Type = Notification_Event_Type;
			this.caller = caller;
			this.arg = arg;
			this.arg2 = arg2;
		}
		public int notificationEventId;
		public Loc.ID Notification_Event_Type;
		public Transform caller;
		public string arg = null;
		public string arg2 = null;
	}

	public List<Notification_Event> NotificationEventsList = new List<Notification_Event>();

	public delegate void HandleNotificationEvent(Notification_Event NewNotification_Event);

	//whenever new event notification is recieved by Notification Event Dispatcher (which works on its object, created only on demand depending if any event notification event scrip is created).
	public static event HandleNotificationEvent NewNotificationEvent;

	public bool checkIfNotificationEventOnList(Loc.ID eventType) {
		
		int count = NotificationEventsList.Count - 1;
		for (int i = count; i > -1; i--) {
			if (NotificationEventsList[i].Notification_Event_Type == eventType ){
				return true;
			}
		}
		return false;
	}

	private bool isEventAlreadyOnList(Loc.ID NotificationEventType) {
		int count = NotificationEventsList.Count;
		for (int i = 0; i < count; i++) {
			if (NotificationEventType == NotificationEventsList[i].Notification_Event_Type) {
				return true;
			}
		}
		return false;
	}

	void Awake() {
		// The last dispatcher to wake becomes the instance; nothing clears it on destroy.
		instance = this;
	}

	public void TriggerInstantIndicationEffect(Transform t, NotificationIndicator.NOTIFICATION_INDICATION_TYPE indicationType) {

		// Temporary component, removed again right after firing the effect once on t.
		NotificationIndicator addedScript = t.gameObject.AddComponent<NotificationIndicator> ();

		addedScript.myNotificationType = indicationType;

		addedScript.objects = new Transform[1];
		//here the bumpScale object is t given as an argument
		addedScript.objects[0] = t;
		addedScript.TriggerIndicationEffect (string.Empty, string.Empty);
		Destroy (addedScript);

	}
}
