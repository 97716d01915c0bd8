using System;
using UnityEngine;
using Xunit;

// J1: translations loaded from the shipped file.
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

		Loc.instantiate("id\tEnglish\tDeutsch\r\nbutton_ok\tOK\tJa\r\n");
		Loc.instance.loadLang(Loc.instance.getLangId("Deutsch"));
		Assert.Equal("Ja", Loc.getString(Loc.ID.button_ok));
		Assert.Equal("button_close", Loc.getString(Loc.ID.button_close));
	}
}
