using System.Collections.Generic;

/// <summary>
/// The client events in play. The server fills registeredEvents and specialEvents (PacketHandlerEscape); after
/// a change of specialEvents, specialEventsLoaded is raised.
/// </summary>
public class ClientSideEvents : ClientSideEventsBase
{
	public delegate void DEventsLoaded();

	public static ClientSideEvents instance;

	public List<ClientSideEvent> registeredEvents = new List<ClientSideEvent>();
	public List<ClientSideEvent> specialEvents = new List<ClientSideEvent>();
	public DEventsLoaded specialEventsLoaded;

	void Awake()
	{
		instance = this;
	}

	// Grants the event's koins and diamonds, saves them and drops the event.
	public void eventCompleted(int eventId)
	{
		for (int i = registeredEvents.Count - 1; i >= 0; i--)
		{
			ClientSideEvent e = registeredEvents[i];
			if (e.eventId != eventId)
				continue;
			ScoreCounter.instance.playerCoins += e.reward_koins;
			ScoreCounter.instance.payWithDiamonds(-e.reward_diamonds);
			Settings.saveSettingsUserAsync();
			registeredEvents.RemoveAt(i);
		}
	}
}
