/*
 * Exercises Loc's tab-separated translation tables and a client event's date checks. The shipped
 * table must resolve every Loc.ID but loc_none to text other than its own name. A small inline
 * table then shows that an ID it lacks falls back to that name.
 */
using System;
using UnityEngine;
using Xunit;

// Translations loaded from the shipped file; the time left of a client event and its dates.
public class ModelStaticsTests
{
	[Fact]
	public void TranslationsLoadAndMissingLinesFallBack()
	{
		Engine.Reset();
		Loc.instantiate(Resources.Load<TextAsset>("XFiles/translations").text);
		Assert.Equal(1, Loc.instance.getLangId("English"));
		Loc.instance.loadLang(Loc.instance.getLangId("English"));
		Assert.Equal("Not enough diamonds", Loc.getString(Loc.ID.ui_text_not_enough_diamonds));
		foreach (Loc.ID id in Enum.GetValues(typeof(Loc.ID)))
			Assert.True(id == Loc.ID.loc_none || Loc.getString(id) != id.ToString(), "no translation: " + id);

		// The header row names the language columns after "id", so getLangId("Deutsch") picks the
		// third column; button_close has no row here.
		Loc.instantiate("id\tEnglish\tDeutsch\r\nbutton_ok\tOK\tJa\r\n");
		Loc.instance.loadLang(Loc.instance.getLangId("Deutsch"));
		Assert.Equal("Ja", Loc.getString(Loc.ID.button_ok));
		Assert.Equal("button_close", Loc.getString(Loc.ID.button_close));
	}

	[Fact]
	public void ClientEventTimeLeftAndDateRange()
	{
		ClientSideEventsBase.ClientSideEvent e = new ClientSideEventsBase.ClientSideEvent();
		e.startDate = DateTime.Now.AddDays(-1);
		// Since timeToEnd reads the clock a moment later, the time left is just under 2 d 3 h 30.5
		// min, so the minutes come out as 30.
		e.endDate = DateTime.Now.AddDays(2).AddHours(3).AddMinutes(30.5);
		int days, hours, mins;
		Assert.True(e.isCurrentDateInRange());
		Assert.True(e.timeToEnd(out days, out hours, out mins));
		Assert.Equal(new[] { 2, 3, 30 }, new[] { days, hours, mins });

		e.endDate = DateTime.Now.AddMinutes(-1);
		Assert.False(e.isCurrentDateInRange());
		Assert.False(e.timeToEnd(out days, out hours, out mins));
		// The default DateTime lies far in the past, so it counts as ended, just like an end one
		// minute ago.
		e.endDate = default(DateTime);
		Assert.False(e.timeToEnd(out days, out hours, out mins));
		e.startDate = DateTime.Now.AddDays(1);
		e.endDate = DateTime.Now.AddDays(2);
		Assert.False(e.isCurrentDateInRange());
	}
}
