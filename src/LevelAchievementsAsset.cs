using UnityEngine;

public class LevelAchievementsAsset : ScriptableObject
{
	public ThemeInfo.Challenge[] achievements;	// three per player level
}
