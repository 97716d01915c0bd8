/*
 * Asset data for one theme: the theme itself, its levels and its characters. Each level holds a
 * menu name, restrictions, one game-mode setting per challenge id, and its challenges. Challenge
 * keeps a goal's target in completionMax and the progress toward it in score. Its _goal members
 * turn those two numbers into a description, a fill fraction and a counter.
 */
using System;
using UnityEngine;

public class ThemeInfo : ScriptableObject
{
	// theme index i is THEME i + 1
	public enum THEME { NONE = 0, FOREST, WILDWEST, ARCTIC }

	[Serializable]
	public class LevelInfo
	{
		public string menuName;
		public RestrictionValues restrictionValues;
		public ChallengeBasedLevelSetting[] challengeBasedLevelSettings;	// [challengeId - 1]
		public Challenge[] Challenges;
	}

	[Serializable]
	public class ChallengeBasedLevelSetting
	{
		public GlobalController.GAMEMODE gameMode;
	}

	[Serializable]
	public struct Challenge
	{
		public Gval.GLOBALTYPE charRestriction;
		public THEME themeRestriction;
		public int levelRestriction;
		public int playerLevel;
		public float score;
		public Gval.CHALLENGETYPE challengeType;
		public float completionMax;
		public float extra1;		// base skip price
		public Loc.ID stringId;
		public Gval.GLOBALTYPE targetID;
		public Gval.GLOBALTYPE objectID;
		public int challengeCompletionReward;
		public float extra2;
		public int MinValue, MaxValue;
		public int MinTier, MaxTier;
		public bool completed;

		public Challenge(Gval.GLOBALTYPE charRestriction, THEME themeRestriction, int levelRestriction, int playerLevel, float score,
			Gval.CHALLENGETYPE challengeType, float completionMax, float extra1, Loc.ID stringId, Gval.GLOBALTYPE targetID, Gval.GLOBALTYPE objectID,
			int challengeCompletionReward, float extra2, int MinValue, int MaxValue, int MinTier, int MaxTier)
		{
			this.charRestriction = charRestriction; this.themeRestriction = themeRestriction; this.levelRestriction = levelRestriction;
			this.playerLevel = playerLevel; this.score = score; this.challengeType = challengeType; this.completionMax = completionMax;
			this.extra1 = extra1; this.stringId = stringId; this.targetID = targetID; this.objectID = objectID;
			this.challengeCompletionReward = challengeCompletionReward; this.extra2 = extra2;
			this.MinValue = MinValue; this.MaxValue = MaxValue; this.MinTier = MinTier; this.MaxTier = MaxTier;
			// Every constructed challenge starts not completed.
			this.completed = false;
		}

		public bool isCompleted_goal { get { return completed; } }

		public string getDescription_goal()
		{
			// The string for stringId is used as a format string, with {0} replaced by
			// completionMax.
			return string.Format(Loc.getString(stringId), completionMax);
		}

		public float getFillAmount_goal()
		{
			// Example: score 30 and completionMax 40 give 0.75; score 50 clamps to 1; a
			// completionMax of 0 or less gives 0 instead of dividing.
			return completionMax > 0f ? Mathf.Clamp01(score / completionMax) : 0f;
		}

		public string getProgress_goal()
		{
			// Both parts are truncated to int and progress is capped at the target: score 12.9 of
			// 40 shows "12/40", and score 45 shows "40/40".
			return (int)Mathf.Min(score, completionMax) + "/" + (int)completionMax;
		}
	}

	public THEME theme;
	public LevelInfo[] levels;	// index 4 is the boss level
	public CharacterInfoAsset[] characters;
}
