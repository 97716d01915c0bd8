using System;
using UnityEngine;

public class ClientSideEventsBase : MonoBehaviour
{
	/// <summary>
	/// An event the server announces: a pack, a daily event, a free upgrade or a special season.
	/// eventType holds a Gval.CLIENTSIDEEVENTS value or a TYPE constant.
	/// </summary>
	public class ClientSideEvent
	{
		public static class TYPE
		{
			public const int EASTER_TYPE = 9;
			public const int SledEvent = 10;
		}

		public int eventType;
		public int eventId;
		public int eventDescId;
		public int reward_koins;
		public int reward_diamonds;
		public int reward_freeupgrades;
		public int globalType;
		public int goalType;
		public int goalTypeValue;
		public int dailyEventType;
		public DateTime startDate;
		public DateTime endDate;

		// False once the event has ended, or when it has no end date.
		public bool timeToEnd(out int days, out int hours, out int mins)
		{
			TimeSpan left = endDate - DateTime.Now;
			days = left.Days;
			hours = left.Hours;
			mins = left.Minutes;
			return endDate != DateTime.MinValue && left > TimeSpan.Zero;
		}

		public bool isCurrentDateInRange()
		{
			DateTime now = DateTime.Now;
			return now >= startDate && now < endDate;
		}
	}
}
