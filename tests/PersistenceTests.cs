/*
 * Checks that player data written through DatabaseEscape's background job queue survives a restart
 * in the same data folder. It also checks ScoreCounter's rules for diamonds, achievements and
 * level goals. start() builds the GlobCont object, waits for the database thread's startup and
 * only then loads settings and values. Loading earlier would read an unopened store. newGame()
 * points the engine at a fresh temporary folder first, so each test begins without saved data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The player's data in DatabaseEscape's file, read back by the next start; ScoreCounter's rules.
public class PersistenceTests
{
	// What the game's startup does: the objects, then the loads once the DB thread is done.
	static void start()
	{
		GameObject go = new GameObject("GlobCont");
		go.AddComponent<ResLoad>();
		go.AddComponent<Settings>();
		go.AddComponent<ScoreCounter>();
		go.AddComponent<DatabaseEscape>();
		// The loads below read the database; they may run only after startupDone is set by the
		// worker thread.
		Assert.True(waitFor(() => DatabaseEscape.instance.startupDone));
		Settings.instance.loadSettings();
		ScoreCounter.instance.loadValues();
	}

	/// <summary>
	/// Polls up to 500 times with a 10 ms sleep per frame, about five seconds in all, then returns
	/// the condition's final value.
	/// </summary>
	static bool waitFor(Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition(); i++)
		{
			Engine.Frame();
			Thread.Sleep(10);
		}
		return condition();
	}

	static void newGame()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		start();
	}

	[Fact]
	public void ThePlayersDataIsReadBackOnTheNextStart()
	{
		newGame();
		ScoreCounter score = ScoreCounter.instance;
		Assert.Equal(0f, score.playerCoins);
		score.playerCoins = 123.5f;
		score.playerDiamonds = 7f;
		score.playerEnergy = 42.5f;
		Settings.setSettingUser(DatabaseEscape.KeyValueUser.cartoonWatched, "1");
		// The user setting goes through the async save, while the device setting is only set; both
		// must still read back as "1" after the restart.
		Settings.saveSettingsUserAsync();
		Settings.setSettingDevice(DatabaseEscape.KeyValueDevice.quality, "1");
		DatabaseEscape db = DatabaseEscape.instance;
		db.unlockCharacter(Gval.GLOBALTYPE.ForestFox);
		db.unlockLevel(ThemeInfo.THEME.FOREST, 2);
		ThemeInfo.Challenge goal = new ThemeInfo.Challenge { challengeType = Gval.CHALLENGETYPE.HitEnemies, score = 2f, completionMax = 5f };
		ResLoad.MapLevelChallengeSet set = new ResLoad.MapLevelChallengeSet(1, 2, 3, new[] { goal });
		DatabaseLegacy.Job setJob = db.updateChallengeSet(Settings.instance.currentUserID, set, false);
		db.executeAsync(setJob);
		// The challenge set is in the in-memory list at once, before the queued job writes it to
		// the file.
		Assert.Contains(set, db.listChallengeSets);
		score.markLevelGoalCompleted(1);
		db.saveBoost(Gval.GLOBALTYPE.None, 1, new BoostInfo.Boost { unlocked = true, usesLeft = 3, currLevel = 2 });
		// All queued writes must be done before OnApplicationQuit, or the second start could miss
		// some of them.
		Assert.True(waitFor(() => db.allJobsDone));
		Assert.Equal(1, setJob.done);	// else its finalizer runs it again
		db.OnApplicationQuit();

		// The data path is kept while Reset clears the objects, so the new start reads the file
		// written above.
		Engine.Reset();
		start();
		Assert.Equal(123.5f, ScoreCounter.instance.playerCoins);
		Assert.Equal(7f, ScoreCounter.instance.playerDiamonds);
		Assert.Equal(42.5f, ScoreCounter.instance.playerEnergy);
		Assert.Equal("1", Settings.getSettingUser(DatabaseEscape.KeyValueUser.cartoonWatched));
		Assert.Equal("1", Settings.getSettingDevice(DatabaseEscape.KeyValueDevice.quality));
		db = DatabaseEscape.instance;
		Assert.Equal(new[] { Gval.GLOBALTYPE.ForestFox }, db.listUnlockedCharacters);
		Assert.Contains(new KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.FOREST, 2), db.listUnlockedLevels);
		ResLoad.MapLevelChallengeSet read = Assert.Single(db.listChallengeSets);
		Assert.Equal((1, 2, 3), (read.themeId, read.levelId, read.challengeId));
		Assert.Equal(goal, Assert.Single(read.challengeSet));
		// Only goal 1, marked complete before the restart, is complete; goal 0 checks that marking
		// one goal touched no other.
		Assert.True(ResLoad.instance.levelAchievements.achievements[1].completed);
		Assert.False(ResLoad.instance.levelAchievements.achievements[0].completed);
		BoostInfo.Boost boost = ResLoad.instance.findBoostInfoAsset(Gval.GLOBALTYPE.None).boosts[1];
		Assert.Equal((true, 3, 2), (boost.unlocked, boost.usesLeft, boost.currLevel));
		db.OnApplicationQuit();
	}

	class HeldQueue : DatabaseEscape
	{
		// the worker counts the queue, then waits for the lock while a second job goes in
		public void queueTwo(Job a, Job b) { lock (listJobsWaiting) { executeAsync(a); Thread.Sleep(700); executeAsync(b); } }
	}

	[Fact]
	public void AJobQueuedWhileTheWorkerTakesTheQueueStillRuns()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		HeldQueue db = new GameObject("db").AddComponent<HeldQueue>();
		Assert.True(waitFor(() => db.startupDone));
		DatabaseLegacy.Job a = new DatabaseLegacy.Job { statement = "SELECT 1", results = new List<object[]>() };
		DatabaseLegacy.Job b = new DatabaseLegacy.Job { statement = "SELECT 2", results = new List<object[]>() };
		// The 700 ms sleep holds the queue lock long enough for the worker to be waiting on it.
		// Job b must still run afterwards, and b.done == 1 shows it ran exactly once.
		db.queueTwo(a, b);
		Assert.True(waitFor(() => db.allJobsDone));
		Assert.Equal(1, b.done);
		db.OnApplicationQuit();
	}

	[Fact]
	public void DiamondsArePaidOnlyWhenThereAreEnough()
	{
		// build() supplies the menu and the database instance that this test quits at the end.
		MenuTests.build();	// payWithDiamonds refreshes the menu's HUD
		ScoreCounter score = ScoreCounter.instance;
		score.playerDiamonds = 10f;
		Assert.False(score.payWithDiamonds(11f));
		Assert.Equal(10f, score.playerDiamonds);
		Assert.True(score.payWithDiamonds(4f));
		// A negative amount is accepted and adds diamonds: 10 − 4 = 6, then 6 − (−5) = 11.
		Assert.True(score.payWithDiamonds(-5f));
		Assert.Equal(11f, score.playerDiamonds);
		DatabaseEscape.instance.OnApplicationQuit();
	}

	[Fact]
	public void AchievementsAddOrSetAndCompleteAtTheirMax()
	{
		newGame();
		ScoreCounter score = ScoreCounter.instance;
		Assert.Equal(Gval.CHALLENGETYPE.NONE, score.getAchievement(Gval.CHALLENGETYPE.NONE).challengeType);
		ThemeInfo.Challenge baseGoal = score.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase);
		Assert.Equal(4f, baseGoal.completionMax);
		// With false the value is added, 1 + 2 = 3, which is below the max of 4.
		score.updateAchievement(Gval.CHALLENGETYPE.DestroyHunterBase, 1f, false);
		score.updateAchievement(Gval.CHALLENGETYPE.DestroyHunterBase, 2f, false);
		Assert.Equal(3f, score.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase).score);
		Assert.False(score.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase).completed);
		// With true the value is set rather than added, so the score becomes 4 and not 7. Reaching
		// completionMax marks the goal completed.
		score.updateAchievement(Gval.CHALLENGETYPE.DestroyHunterBase, 4f, true);
		Assert.Equal(4f, score.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase).score);
		Assert.True(score.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase).completed);
		DatabaseEscape.instance.OnApplicationQuit();
	}

	[Fact]
	public void LevelGoalsAreThoseOfThePlayerLevelThatFit()
	{
		newGame();
		ThemeInfo.Challenge[] goals = ResLoad.instance.levelAchievements.achievements;
		goals[1].themeRestriction = ThemeInfo.THEME.ARCTIC;
		goals[2].levelRestriction = 3;
		// The 99 must be gone from every result, so the list is cleared before it is filled.
		List<int> result = new List<int> { 99 };
		ScoreCounter.instance.getLevelGoals(ThemeInfo.THEME.NONE, 0, 0, Gval.GLOBALTYPE.None, false, result);
		Assert.Equal(new[] { 0, 1, 2 }, result);
		// For FOREST level 2, goal 1 is excluded by its ARCTIC theme and goal 2 by its level 3.
		// With the third argument 0 only goal 0 fits; with 1 the goals are 3, 4 and 5.
		ScoreCounter.instance.getLevelGoals(ThemeInfo.THEME.FOREST, 2, 0, Gval.GLOBALTYPE.None, false, result);
		Assert.Equal(new[] { 0 }, result);
		ScoreCounter.instance.getLevelGoals(ThemeInfo.THEME.FOREST, 2, 1, Gval.GLOBALTYPE.None, false, result);
		Assert.Equal(new[] { 3, 4, 5 }, result);
		DatabaseEscape.instance.OnApplicationQuit();
	}
}
