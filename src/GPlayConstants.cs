/*
 * Holds compile-time string constants naming 33 achievements and one leaderboard. The achievements
 * come in eleven families, each with an I, II and III tier, and the declarations are not grouped
 * by family or tier. Each value is its constant's name in upper case with an "_ID" suffix.
 */
using UnityEngine;

/// <summary>
/// Callers get these values copied in at compile time, because they are const. Changing a value
/// only reaches code that is recompiled.
/// </summary>
public static class GPlayConstants
{
	public const string achievement_piggy_bank_iii = "ACHIEVEMENT_PIGGY_BANK_III_ID";
	public const string achievement_bear_grylls_ii = "ACHIEVEMENT_BEAR_GRYLLS_II_ID";
	public const string achievement_here_catch_iii = "ACHIEVEMENT_HERE_CATCH_III_ID";
	public const string achievement_hulk_smash_iii = "ACHIEVEMENT_HULK_SMASH_III_ID";
	public const string achievement_bear_grylls_i = "ACHIEVEMENT_BEAR_GRYLLS_I_ID";
	public const string achievement_here_catch_i = "ACHIEVEMENT_HERE_CATCH_I_ID";
	public const string achievement_whos_there_i = "ACHIEVEMENT_WHOS_THERE_I_ID";
	public const string achievement_me_and_my_little_friends_iii = "ACHIEVEMENT_ME_AND_MY_LITTLE_FRIENDS_III_ID";
	public const string achievement_try_hard_ii = "ACHIEVEMENT_TRY_HARD_II_ID";
	public const string achievement_try_hard_iii = "ACHIEVEMENT_TRY_HARD_III_ID";
	public const string achievement_piggy_bank_ii = "ACHIEVEMENT_PIGGY_BANK_II_ID";
	public const string achievement_juggler_iii = "ACHIEVEMENT_JUGGLER_III_ID";
	public const string achievement_wrecking_ball_i = "ACHIEVEMENT_WRECKING_BALL_I_ID";
	public const string achievement_hulk_smash_ii = "ACHIEVEMENT_HULK_SMASH_II_ID";
	public const string achievement_here_catch_ii = "ACHIEVEMENT_HERE_CATCH_II_ID";
	/// <summary>
	/// This is the only constant here whose name does not begin with achievement_.
	/// </summary>
	public const string leaderboard_multiplayer_leaderboards = "LEADERBOARD_MULTIPLAYER_LEADERBOARDS_ID";
	public const string achievement_sweet_tooth_ii = "ACHIEVEMENT_SWEET_TOOTH_II_ID";
	public const string achievement_me_and_my_little_friends_ii = "ACHIEVEMENT_ME_AND_MY_LITTLE_FRIENDS_II_ID";
	public const string achievement_wrecking_ball_iii = "ACHIEVEMENT_WRECKING_BALL_III_ID";
	public const string achievement_juggler_ii = "ACHIEVEMENT_JUGGLER_II_ID";
	public const string achievement_rampage_iii = "ACHIEVEMENT_RAMPAGE_III_ID";
	public const string achievement_whos_there_iii = "ACHIEVEMENT_WHOS_THERE_III_ID";
	public const string achievement_whos_there_ii = "ACHIEVEMENT_WHOS_THERE_II_ID";
	public const string achievement_me_and_my_little_friends_i = "ACHIEVEMENT_ME_AND_MY_LITTLE_FRIENDS_I_ID";
	public const string achievement_piggy_bank_i = "ACHIEVEMENT_PIGGY_BANK_I_ID";
	public const string achievement_rampage_ii = "ACHIEVEMENT_RAMPAGE_II_ID";
	public const string achievement_rampage_i = "ACHIEVEMENT_RAMPAGE_I_ID";
	public const string achievement_sweet_tooth_iii = "ACHIEVEMENT_SWEET_TOOTH_III_ID";
	public const string achievement_hulk_smash_i = "ACHIEVEMENT_HULK_SMASH_I_ID";
	public const string achievement_bear_grylls_iii = "ACHIEVEMENT_BEAR_GRYLLS_III_ID";
	public const string achievement_sweet_tooth_i = "ACHIEVEMENT_SWEET_TOOTH_I_ID";
	public const string achievement_try_hard_i = "ACHIEVEMENT_TRY_HARD_I_ID";
	public const string achievement_juggler_i = "ACHIEVEMENT_JUGGLER_I_ID";
	public const string achievement_wrecking_ball_ii = "ACHIEVEMENT_WRECKING_BALL_II_ID";
}
