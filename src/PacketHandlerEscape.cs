using System;
using System.IO;
using Network;

/// <summary>
/// Handles the gateway's answers on the main thread. A new account: Login asks, the gateway answers
/// with a SHA-512 puzzle (Login), the solved counter goes back (Login) and the gateway answers with the
/// new user id, 0 when refused (SessionToken). On connecting, the gateway sends the client events (ConfigList).
/// </summary>
public class PacketHandlerEscape
{
	public class GatewayServerInfo
	{
		public int version;
		public string host;
		public int port;
	}

	public static PacketHandlerEscape instance { get; set; }

	public DataUtils.AsyncPuzzleSolver solver;

	public void requestAccount()
	{
		NetworkClient.instance.send(PacketID.Login, new byte[0]);
	}

	public void handle(PacketID id, BinaryReader data)
	{
		if (id == PacketID.Login) {
			solver = new DataUtils.AsyncPuzzleSolver(data.ReadString(), data.ReadString(), data.ReadString(), data.ReadInt32());
			solver.Start();
		} else if (id == PacketID.SessionToken) {
			int userID = data.ReadInt32();
			if (userID != 0) {
				Settings.instance.currentUserID = userID;
				Settings.saveSettingsUserAsync();
				if (Init.instance != null) {
					Init.instance.loadDone(Init.LoadProgress.AccountCreated);
				}
			}
		} else if (id == PacketID.ConfigList) {
			readClientEvents(data);
		}
	}

	// Special events (Easter, sled) go to specialEvents; each other one to registeredEvents with a feed notification.
	void readClientEvents(BinaryReader data)
	{
		ClientSideEvents events = ClientSideEvents.instance;
		for (int i = data.ReadInt32(); i > 0; i--) {
			ClientSideEventsBase.ClientSideEvent e = new ClientSideEventsBase.ClientSideEvent();
			e.eventType = data.ReadInt32();
			e.eventId = data.ReadInt32();
			e.eventDescId = data.ReadInt32();
			e.reward_koins = data.ReadInt32();
			e.reward_diamonds = data.ReadInt32();
			e.reward_freeupgrades = data.ReadInt32();
			e.globalType = data.ReadInt32();
			e.goalType = data.ReadInt32();
			e.goalTypeValue = data.ReadInt32();
			e.dailyEventType = data.ReadInt32();
			e.startDate = DateTime.FromBinary(data.ReadInt64());
			e.endDate = DateTime.FromBinary(data.ReadInt64());
			if (e.eventType == ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE || e.eventType == ClientSideEventsBase.ClientSideEvent.TYPE.SledEvent) {
				events.specialEvents.Add(e);
			} else {
				events.registeredEvents.Add(e);
				NotificationEventDispatcher.instance.AddEventToNotificationEventList(Loc.ID.event_clientside, null, e.eventType.ToString(), e.eventId.ToString(), true);
			}
		}
		if (events.specialEventsLoaded != null) {
			events.specialEventsLoaded();
		}
	}

	public void Update()
	{
		if (solver != null && solver.IsDone) {
			NetworkClient.instance.send(PacketID.Login, BitConverter.GetBytes(solver.iters));
			solver = null;
		}
	}
}
