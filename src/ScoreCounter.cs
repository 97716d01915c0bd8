using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's currencies, level and play count (kept in the Settings user values), the goal
/// state of ResLoad.levelAchievements.achievements, and the running level's runtime challenges.
/// </summary>
public class ScoreCounter : MonoBehaviour {

	[System.Serializable]
	public class PlayerLevel {
		public int level;	// level-ups done: 0 at the start
	}

	public static ScoreCounter instance;

	[System.NonSerialized] public PlayerLevel playerLevel = new PlayerLevel();
	[System.NonSerialized] public float playerCoins;
	[System.NonSerialized] public float playerDiamonds;
	[System.NonSerialized] public float playerEnergy;
	[System.NonSerialized] public int numPlays;

	[System.NonSerialized] public List<int> levelGoalIndexes = new List<int>();
	[System.NonSerialized] public List<ThemeInfo.Challenge> currentRuntimeChallenges = new List<ThemeInfo.Challenge>();
	[System.NonSerialized] public ThemeInfo.Challenge currentlyOngoingRuntimeChallenge;
	[System.NonSerialized] public bool zeroChallengeLevel;

	/// <summary>The running level's score, and the part of it a defeated boss added.</summary>
	[System.NonSerialized] public float currentScore;
	[System.NonSerialized] public float bossBonus;

	/// <summary>Kills count again only after the player moved this far from the last counted kill.</summary>
	public float campingDistance = 3f;
	private float lastKillTime = -1f;
	private Vector3 lastKillPosition;
	private Gval.GLOBALTYPE lastKillSource;

	void Awake(){
		instance = this;
	}

	public void clearInstance(){
		instance = null;
	}

	/// <summary>Reads the values from Settings (after Settings.loadSettings) and the stored goal and boost state.</summary>
	public void loadValues(){
		playerCoins = readValue(DatabaseEscape.KeyValueUser.koins, 0f);
		playerDiamonds = readValue(DatabaseEscape.KeyValueUser.diamonds, 0f);
		playerEnergy = readValue(DatabaseEscape.KeyValueUser.energy, 100f);
		playerLevel.level = (int)readValue(DatabaseEscape.KeyValueUser.playerLevel, 0f);
		numPlays = (int)readValue(DatabaseEscape.KeyValueUser.numPlays, 0f);

		ThemeInfo.Challenge[] achievements = ResLoad.instance.levelAchievements.achievements;
		foreach(DatabaseEscape.ChallengeValues stored in DatabaseEscape.instance.listAchievements){
			if(stored.challengeId < achievements.Length){
				achievements[stored.challengeId].completed = stored.completed;
				achievements[stored.challengeId].score = stored.score;
			}
		}
		foreach(KeyValuePair<KeyValuePair<Gval.GLOBALTYPE, int>, int[]> stored in DatabaseEscape.instance.dictBoosts){
			BoostInfo asset = ResLoad.instance.findBoostInfoAsset(stored.Key.Key);
			int i = stored.Key.Value;
			if(asset != null && i < asset.boosts.Length){
				asset.boosts[i].unlocked = stored.Value[0] != 0;
				asset.boosts[i].usesLeft = stored.Value[1];
				asset.boosts[i].currLevel = stored.Value[2];
			}
		}
	}

	/// <summary>Puts the values into the Settings user values (saveSettingsUserAsync calls it).</summary>
	public void storeValues(){
		Settings.setSettingUser(DatabaseEscape.KeyValueUser.koins, playerCoins.ToString(CultureInfo.InvariantCulture));
		Settings.setSettingUser(DatabaseEscape.KeyValueUser.diamonds, playerDiamonds.ToString(CultureInfo.InvariantCulture));
		Settings.setSettingUser(DatabaseEscape.KeyValueUser.energy, playerEnergy.ToString("#.000"));
		Settings.setSettingUser(DatabaseEscape.KeyValueUser.playerLevel, playerLevel.level.ToString(CultureInfo.InvariantCulture));
		Settings.setSettingUser(DatabaseEscape.KeyValueUser.numPlays, numPlays.ToString(CultureInfo.InvariantCulture));
	}

	// "123", "123.5" or energy's "#.000" in the current culture (".000" for 0).
	private static float readValue(DatabaseEscape.KeyValueUser key, float unset){
		string s = Settings.getSettingUser(key);
		float value;
		if(float.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
			|| float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value)){
			return value;
		}
		return unset;
	}

	/// <summary>false, and nothing paid, when diamonds are short; a negative amount grants diamonds.</summary>
	public bool payWithDiamonds(float amount){
		if(amount > playerDiamonds){
			return false;
		}
		playerDiamonds -= amount;
		ProgressPanelsV2.instance.updateDiamondValue();
		return true;
	}

	public float getCurrentScoreAlwaysWithoutBossBonus(){
		return currentScore - bossBonus;
	}

	/// <summary>
	/// Fills result with the goals (indexes into the achievements) of a player level. A theme, level
	/// (1-based) or character restricts them to goals without that restriction or with the same
	/// one; NONE, 0 and None don't restrict.
	/// </summary>
	public void getLevelGoals(ThemeInfo.THEME theme, short levelNumber, short playerLevel, Gval.GLOBALTYPE character, bool onlyNotCompleted, List<int> result){
		result.Clear();
		ThemeInfo.Challenge[] achievements = ResLoad.instance.levelAchievements.achievements;
		for(int i = 0; i < achievements.Length; i++){
			ThemeInfo.Challenge goal = achievements[i];
			if(goal.playerLevel == playerLevel
				&& (theme == ThemeInfo.THEME.NONE || goal.themeRestriction == ThemeInfo.THEME.NONE || goal.themeRestriction == theme)
				&& (levelNumber == 0 || goal.levelRestriction == 0 || goal.levelRestriction == levelNumber)
				&& (character == Gval.GLOBALTYPE.None || goal.charRestriction == Gval.GLOBALTYPE.None || goal.charRestriction == character)
				&& !(onlyNotCompleted && goal.completed)){
				result.Add(i);
			}
		}
	}

	/// <summary>The first achievement of that type, or an empty one.</summary>
	public ThemeInfo.Challenge getAchievement(Gval.CHALLENGETYPE type){
		int i = achievementIndex(type);
		return i < 0 ? new ThemeInfo.Challenge() : ResLoad.instance.levelAchievements.achievements[i];
	}

	/// <summary>Adds value to the score (or sets it); completed once the score reaches completionMax. Saved.</summary>
	public void updateAchievement(Gval.CHALLENGETYPE type, float value, bool setAbsolute){
		int i = achievementIndex(type);
		if(i < 0){
			return;
		}
		ThemeInfo.Challenge[] achievements = ResLoad.instance.levelAchievements.achievements;
		achievements[i].score = setAbsolute ? value : achievements[i].score + value;
		achievements[i].completed = achievements[i].score >= achievements[i].completionMax;
		saveAchievements();
	}

	public void markLevelGoalCompleted(int achievementIndex){
		ThemeInfo.Challenge[] achievements = ResLoad.instance.levelAchievements.achievements;
		achievements[achievementIndex].completed = true;
		achievements[achievementIndex].score = achievements[achievementIndex].completionMax;
		saveAchievements();
	}

	/// <summary>A completed goal to unlock a character or boost, or to upgrade a boost, does it.</summary>
	public void checkPossibleUnlocks(int achievementIndex, bool skipped){
		ThemeInfo.Challenge goal = ResLoad.instance.levelAchievements.achievements[achievementIndex];
		if(!goal.completed){
			return;
		}
		if(goal.challengeType == Gval.CHALLENGETYPE.UnlockCharacter){
			GloFu.unlockCharacterDataSave(goal.targetID, null);
		}else if(goal.challengeType == Gval.CHALLENGETYPE.UnlockBoost || goal.challengeType == Gval.CHALLENGETYPE.UpgradeBoost){
			Gval.GLOBALTYPE owner = goal.challengeType == Gval.CHALLENGETYPE.UnlockBoost ? Gval.GLOBALTYPE.None : goal.charRestriction;
			BoostInfo asset = ResLoad.instance.findBoostInfoAsset(owner);
			int i = asset.globalTypeToIndex(goal.targetID);
			if(goal.challengeType == Gval.CHALLENGETYPE.UnlockBoost){
				asset.boosts[i].unlocked = true;
			}else if(asset.boosts[i].hasNextLvl){
				asset.boosts[i].currLevel++;
			}
			DatabaseEscape.instance.saveBoost(owner, i, asset.boosts[i]);
		}
	}

	/// <summary>Writes every achievement's completed and score in one transaction.</summary>
	public void saveAchievements(){
		ThemeInfo.Challenge[] achievements = ResLoad.instance.levelAchievements.achievements;
		List<List<object>> rows = new List<List<object>>(achievements.Length);
		for(int i = 0; i < achievements.Length; i++){
			rows.Add(new List<object> { i, achievements[i].completed, achievements[i].score });
		}
		DatabaseEscape.instance.executeAsync(DatabaseEscape.instance.saveRows("INSERT OR REPLACE INTO achievements(id, completed, score) VALUES(?, ?, ?)", rows));
	}

	/// <summary>
	/// A kill of victim by the player counts for the runtime challenges of that type whose target
	/// (victim) and character restrictions fit. Camping: while the player stays within
	/// campingDistance of the last counted kill, later kills from the same source don't count;
	/// kills of the same moment (one explosion) all do.
	/// </summary>
	public void updateChallengeScoresCheckNoCamping(Gval.CHALLENGETYPE type, Gval.GLOBALTYPE player, Gval.GLOBALTYPE victim, Gval.GLOBALTYPE source){
		if(Gval.player != null){
			if(lastKillTime >= 0f && Time.time != lastKillTime && source == lastKillSource
				&& Vector3.Distance(Gval.player.position, lastKillPosition) < campingDistance){
				return;
			}
			lastKillTime = Time.time;
			lastKillPosition = Gval.player.position;
			lastKillSource = source;
		}
		for(int i = 0; i < currentRuntimeChallenges.Count; i++){
			ThemeInfo.Challenge challenge = currentRuntimeChallenges[i];
			if(challenge.challengeType != type || challenge.completed
				|| (challenge.targetID != Gval.GLOBALTYPE.None && challenge.targetID != victim)
				|| (challenge.charRestriction != Gval.GLOBALTYPE.None && challenge.charRestriction != player)){
				continue;
			}
			challenge.score += 1f;
			challenge.completed = challenge.score >= challenge.completionMax;
			currentRuntimeChallenges[i] = challenge;
			if(currentlyOngoingRuntimeChallenge.challengeType == type && currentlyOngoingRuntimeChallenge.stringId == challenge.stringId){
				currentlyOngoingRuntimeChallenge = challenge;
			}
		}
	}

	private int achievementIndex(Gval.CHALLENGETYPE type){
		ThemeInfo.Challenge[] achievements = ResLoad.instance.levelAchievements.achievements;
		for(int i = 0; i < achievements.Length; i++){
			if(achievements[i].challengeType == type){
				return i;
			}
		}
		return -1;
	}
}
