/*
 * Parses a tab-separated translation table once, keeps every row, and fills a dictionary for one
 * language at a time. instantiate replaces the static instance and has to run before getLangId or
 * loadLang. getString works at any time and falls back to the ID's name. Column 0 of each row is
 * an ID's enum name, and the index of a language in the header is the column loadLang reads.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Translations: a header line of language names, then one tab-separated line per ID.
/// </summary>
public class Loc
{
	public static Loc instance;

	string[] languages;
	List<string[]> rows = new List<string[]>();
	Dictionary<ID, string> strings = new Dictionary<ID, string>();

	public static void instantiate(string translationsText)
	{
		instance = new Loc();
		// Splitting on newline and then trimming a trailing carriage return accepts both line
		// endings. Empty lines, including the one after a final newline, are skipped.
		string[] lines = translationsText.Split('\n');
		instance.languages = lines[0].TrimEnd('\r').Split('\t');
		for (int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length > 0)
				instance.rows.Add(line.Split('\t'));
		}
	}

	public int getLangId(string langName)
	{
		// Returns the language's column index in the header, or -1 if it is not there.
		return Array.IndexOf(languages, langName);
	}

	/// <summary>
	/// Clears the previous language, then maps each row whose column 0 parses as an ID to its text
	/// in column langId. Rows too short for that column are skipped, so those IDs fall back to
	/// their names in getString. If two rows have the same ID, the later one wins. Example: with
	/// the header "id\ten\tfi", langId 2 takes each row's third column.
	/// </summary>
	public void loadLang(int langId)
	{
		strings.Clear();
		ID id;
		foreach (string[] row in rows)
		{
			if (row.Length > langId && Enum.TryParse(row[0], out id))
				strings[id] = row[langId];
		}
	}

	// The ID's name stands in for a missing translation.
	public static string getString(ID id)
	{
		string s;
		if (instance != null && instance.strings.TryGetValue(id, out s))
			return s;
		return id.ToString();
	}

	/// <summary>
	/// Member names must match column 0 of the table exactly, because loadLang parses them by name
	/// and the parse is case-sensitive.
	/// </summary>
	public enum ID
	{
		loc_none,
		button_close,
		button_ok,
		button_start_eventgamemode,
		button_free_upgrade,
		button_openchest,
		button_resume,
		button_start,
		button_unlock,
		button_upgrade,
		event_clientside,
		event_vault_explosion,
		goal_dailyevent_passed,
		goal_defence_desc,
		goal_hitEnemies,
		goal_timed,
		shop_energy_add_1,
		ui_boss,
		ui_challenge,
		ui_daily_event,
		ui_free_upgrade,
		ui_goalsinsinglerun,
		ui_goalstocomplete,
		ui_level_up,
		ui_max,
		ui_restricted_clicked,
		ui_text_available,
		ui_text_completed,
		ui_text_full_energy,
		ui_text_huntersvaulthit,
		ui_text_nointernetconnection,
		ui_text_not_enough_diamonds,
		ui_text_shop,
		ui_text_unlocked,
		ui_text_updateavailable,
		ui_upgrade_character,
		ui_watch_ad,
		ui_watchad_freeupgrade_desc,
		goal_collectKoin,
		goal_comboCount,
		goal_defeatForestBoss,
		goal_defeatDesertBoss,
		goal_defeatArcticBoss,
		goal_destroyHunterBase,
		goal_unlockCharacter,
		goal_unlockBoost,
		goal_upgradeBoost,
		char_forestfox,
		char_forestbadger,
		char_wildwestcoyote,
		char_wildwestarmadillo,
		char_arcticwolf,
		char_arcticpenguin,
		boost_effect_info,
		boost_foxdash,
		boost_foxdash_desc,
		boost_badgerdig,
		boost_badgerdig_desc,
		boost_coyotehowl,
		boost_coyotehowl_desc,
		boost_armadilloroll,
		boost_armadilloroll_desc,
		boost_wolfpack,
		boost_wolfpack_desc,
		boost_penguinslide,
		boost_penguinslide_desc,
		boost_magnet,
		boost_magnet_desc,
		boost_shield,
		boost_shield_desc,
		acc_hat,
		acc_scarf,
		button_buy,
		button_buy_pack,
		button_skip,
		button_boost,
		button_recharge,
		button_confirm,
		ui_goal_clicked,
		ui_starter_pack,
		ui_event_pack,
		ui_text_not_enough_coins,
		ui_text_level_needed
	}
}
