/*
 * Per-character data: name, type, theme restriction, unlock cost, card, menu text color and the
 * character's own boost.
 */
using UnityEngine;

public class CharacterInfoAsset : ScriptableObject
{
	public Loc.ID charNameId;
	public Gval.GLOBALTYPE myType;
	public ThemeInfo.THEME themeRestriction;
	public RestrictionValues restrictionValues;
	public int costToUnlock;	// 0: free
	public Sprite card;
	public Color menuTextColor;
	public BoostInfo characterBoost;
	/// <summary>
	/// unlocked is runtime state only and is never saved with the asset.
	/// </summary>
	[System.NonSerialized]
	public bool unlocked;
}
