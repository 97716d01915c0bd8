/*
 * Drives the main menu's level, challenge and goal views and checks both what they show and the
 * progress they store. Each fact starts a fresh game with build from MenuTests, changes the
 * singletons that hold progress (ChallengeUpdater, ScoreCounter, DatabaseEscape, ResLoad), then
 * clicks the view or calls it directly and asserts on the stored values and the texts shown. Goal
 * rows and buttons are found by child index under InfoView.goalView, so the assertions depend on
 * that fixed child order. restart rebuilds on the same data folder, which lets a fact check what a
 * new start reads back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuTests;
using static Scenes;

// Levels, challenges and goals in the main menu's views.
public class GoalsTests
{
	/// <summary>
	/// Reads the Text at that child index of the goal view; the facts use child 0 as the title and
	/// child 1 as the subtitle.
	/// </summary>
	static string text(InfoView info, int child)
	{
		return info.goalView.GetChild(child).GetComponent<Text>().text;
	}

	/// <summary>
	/// The fixed goals the first challenge shows; skipping the whole challenge marks indices 0 to 2
	/// completed.
	/// </summary>
	static ThemeInfo.Challenge[] achievements { get { return ResLoad.instance.levelAchievements.achievements; } }

	// The host quits, and the game starts again on the same data.
	static void restart()
	{
		// Quitting tears the running game down first; build must be given the current data path,
		// because with no argument it creates a new, empty temporary folder.
		Engine.Quit();
		build(Engine.DataPath);
	}

	[Fact]
	public void ChooseALevelShowsItsNameAndStars()
	{
		build();
		// Seven entries with challengeId 1 to 7, stored as the completed challenges of WILDWEST 2;
		// after thumbnail 1 is selected they make up the seven counted in the star row.
		var completed = new System.Collections.Generic.List<DatabaseEscape.ChallengeValues>();
		for (int i = 0; i < 7; i++)
			completed.Add(new DatabaseEscape.ChallengeValues { challengeId = i + 1 });
		DatabaseEscape.instance.dictChallenges[new System.Collections.Generic.KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.WILDWEST, 2)] = completed;
		chooseFox();
		panels.showThemeLevel(1, 0);
		Transform thumbnails = panels.levelPanel.levelThumbnailLayoutter;
		// Before any click the theme lists five thumbnails, and the text names the first level.
		Assert.Equal(5, thumbnails.childCount);
		Assert.Equal("Dusty Road", panels.levelPanel.levelText.text);

		// Selecting a thumbnail updates the selected index and the level name, and scales that
		// thumbnail to 1 while the others stay at 0.7.
		click(thumbnails.GetChild(1));
		Assert.Equal(1, panels.selectedLevelIndex);
		Assert.Equal("Canyon", panels.levelPanel.levelText.text);
		Assert.Equal((1f, 0.7f), (thumbnails.GetChild(1).localScale.x, thumbnails.GetChild(0).localScale.x));
		string stars = "";
		// Sprite names are joined in child order, each followed by a space, so the expected string
		// ends with a space.
		foreach (Transform star in panels.levelPanel.starsLayouter)
			stars += star.GetComponent<Image>().sprite.name + " ";
		Assert.Equal("UI_Award_GoldenStar2 UI_Award_GoldenStar2_Part2 UI_Award_GoldenStar2_Part0 ", stars);	// 7 = 5 + 2
	}

	[Fact]
	public void ChallengeSetsGoalViewsSkipAndLevelUp()
	{
		build();
		ChallengeUpdater challenges = ChallengeUpdater.instance;
		// Set (2, 3) holds challenge 1, and (2, 4), the same level index as the boss level shown
		// for theme 0 in another fact, holds the boss challenge id.
		Assert.Equal(15, DatabaseEscape.instance.listChallengeSets.Count);
		Assert.Equal((1, ChallengeUpdater.bossLevelChallengeId), (challenges.findChallengeSet(2, 3).challengeId, challenges.findChallengeSet(2, 4).challengeId));

		chooseFox();	// challenge 1: the player level's three fixed goals
		InfoView info = panels.infoView;
		Assert.Equal(("Challenge 1", "3 Goals to complete"), (text(info, 0), text(info, 1)));
		// Child 3 is the first goal row; its description text sits at GetChild(0).GetChild(2).
		Assert.Equal("Collect 50 coins", info.goalView.GetChild(3).GetChild(0).GetChild(2).GetComponent<Text>().text);

		// 25 diamonds less the 20 the skip costs leaves 5, and the new count reaches the
		// ScoreCounter, the saved user setting (as text) and the counter on screen.
		ScoreCounter.instance.playerDiamonds = 25f;
		click(info.goalView.GetChild(9));	// skip the challenge for 20 diamonds: goals done, level up
		Assert.Equal((5f, "5", "5"), (ScoreCounter.instance.playerDiamonds, Settings.getSettingUser(DatabaseEscape.KeyValueUser.diamonds), panels.diamondText.text));
		Assert.True(achievements[0].completed && achievements[1].completed && achievements[2].completed);
		// The skip levels up as well: theme 0 level 0 moves to challenge 2, the player reaches
		// level 1, the first map path marker shows that level and FOREST 2 becomes unlocked.
		Assert.Equal((2, 1), (challenges.findChallengeSet(0, 0).challengeId, ScoreCounter.instance.playerLevel.level));
		Assert.Equal("1", MainMenu.instance.mapPathController.path.GetChild(0).GetChild(0).GetComponent<Text>().text);
		Assert.Contains(new KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.FOREST, 2), DatabaseEscape.instance.listUnlockedLevels);
		// the view shows challenge 2: four random goals, saved as the level's set
		Assert.Equal(("Challenge 2", "4 Goals in a single run"), (text(info, 0), text(info, 1)));
		// Saving the four drawn goals in the set is what lets a later view of the level reuse them
		// instead of drawing new ones.
		Assert.Equal(4, challenges.findChallengeSet(0, 0).challengeSet.Length);

		click(info.goalView.GetChild(9));	// 5 diamonds are too few: nothing changes
		// Diamonds, challenge id and player level all keep their values from before the click.
		Assert.Equal((5f, 2, 1), (ScoreCounter.instance.playerDiamonds, challenges.findChallengeSet(0, 0).challengeId, ScoreCounter.instance.playerLevel.level));

		foxGuide.instance.foxGuideEventReceived(Loc.ID.ui_level_up, null);	// challenge 2 done: its goals dropped, none built yet
		restart();	// the next start has what the session had: challenge 3 without goals, challenges 1 and 2 completed
		// After the restart the set for (0, 0) is read back as challenge 3 with a null goal array,
		// and the completed list is stored under the key (FOREST, 1).
		Assert.Equal(3, ChallengeUpdater.instance.findChallengeSet(0, 0).challengeId);
		Assert.Null(ChallengeUpdater.instance.findChallengeSet(0, 0).challengeSet);
		Assert.Equal(new[] { 1, 2 }, DatabaseEscape.instance.dictChallenges[new KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.FOREST, 1)].ConvertAll(c => c.challengeId));
	}

	[Fact]
	public void SkipAGoalForItsShareOfThePrice()
	{
		build();
		achievements[1].score = 4f;	// hit 4 of 10 enemies: 10 x 0.6 = 6 diamonds
		chooseFox();
		InfoView info = panels.infoView;
		// Child 4 is the second goal row; its marker's arg1 "1" is the achievement index the skip
		// panel acts on, matching achievements[1] set above.
		Transform goal = info.goalView.GetChild(4).GetChild(0);
		Assert.Equal("1", goal.GetComponent<MouseDownMethodCall>().arg1);

		click(goal);
		// The skip panel shows the goal's name, its progress as score/max and the price worked out
		// in the comment above.
		SkipGoalPanel skip = MenuPanels.instance.getInstance(Gval.MENUPANEL.SkipGoalPanel).GetComponent<SkipGoalPanel>();
		Assert.Equal(("Hit enemies", "4/10", "6"), (skip.goalTemplate.GetChild(3).GetComponent<Text>().text,
			skip.goalTemplate.GetChild(0).GetChild(0).GetComponent<Text>().text, skip.skipButton.GetChild(0).GetComponent<Text>().text));
		Assert.Equal("Goal_Icon_HitEnemies", skip.goalTemplate.GetChild(3).GetChild(0).GetComponent<Image>().sprite.name);
		Assert.False(info.gameObject.activeSelf);	// the goal view waits behind the panel

		// 5 diamonds are below the price of 6, so the goal stays open and the panel stays up.
		ScoreCounter.instance.playerDiamonds = 5f;
		click(skip.skipButton);
		Assert.False(achievements[1].completed);
		Assert.True(MenuPanels.instance.isPanelActive(Gval.MENUPANEL.SkipGoalPanel));

		// 10 less 6 leaves 4; the goal's progress becomes 10/10, its row shows child 1 and the
		// marker is disabled, so the goal can't be skipped again.
		ScoreCounter.instance.playerDiamonds = 10f;
		click(skip.skipButton);
		Assert.True(achievements[1].completed);
		Assert.Equal((4f, "4", "4"), (ScoreCounter.instance.playerDiamonds, Settings.getSettingUser(DatabaseEscape.KeyValueUser.diamonds), panels.diamondText.text));
		Assert.Equal(("10/10", true, false), (goal.GetChild(0).GetComponent<Text>().text, goal.GetChild(1).gameObject.activeSelf, goal.GetComponent<MouseDownMethodCall>().enabled));
		Assert.True(info.gameObject.activeSelf);
		// The panel closes over several frames, so waitFor runs frames until it is no longer
		// active.
		Assert.True(waitFor(() => !MenuPanels.instance.isPanelActive(Gval.MENUPANEL.SkipGoalPanel)));
	}

	[Fact]
	public void RandomGoalsFollowTheTiersAndASavedSetIsReusedWithScoresReset()
	{
		build();
		ChallengeUpdater.instance.findChallengeSet(0, 1).challengeId = 4;	// normal mode: 4 x 2 goals
		panels.showThemeLevel(0, 1);
		panels.infoView.updateGoals();
		List<ThemeInfo.Challenge> goals = ScoreCounter.instance.currentRuntimeChallenges;
		Assert.Equal(8, goals.Count);
		Assert.NotEqual(Gval.CHALLENGETYPE.ComboCount, goals[0].challengeType);	// combos start at tier 2
		ThemeInfo.Challenge[] level = ResLoad.instance.themeInfos[0].levels[1].Challenges;
		// Each goal's completionMax must lie between the MinValue and MaxValue of the level's
		// challenge of the same type, every goal carries levelRestriction 2, and no two
		// neighbouring goals have the same type.
		for (int i = 0; i < goals.Count; i++)
		{
			ThemeInfo.Challenge source = System.Array.Find(level, c => c.challengeType == goals[i].challengeType);
			Assert.InRange(goals[i].completionMax, (float)source.MinValue, (float)source.MaxValue);
			Assert.Equal(2, goals[i].levelRestriction);
			Assert.True(i == 0 || goals[i].challengeType != goals[i - 1].challengeType);
		}
		Assert.Equal(goals[0], ScoreCounter.instance.currentlyOngoingRuntimeChallenge);

		// A score written into the saved set must not reach the run: the refresh reuses the saved
		// maxima in the same order, but the runtime goal's score reads 0.
		ThemeInfo.Challenge[] saved = ChallengeUpdater.instance.findChallengeSet(0, 1).challengeSet;
		saved[0].score = 3f;
		panels.infoView.updateGoals();
		Assert.Equal(System.Array.ConvertAll(saved, c => c.completionMax), ScoreCounter.instance.currentRuntimeChallenges.ConvertAll(c => c.completionMax).ToArray());
		Assert.Equal(0f, ScoreCounter.instance.currentRuntimeChallenges[0].score);

		// a night challenge (3): eight goals from random set 1, whose values reach MaxValue too
		ChallengeUpdater.instance.findChallengeSet(0, 2).challengeId = 3;
		panels.showThemeLevel(0, 2);
		GeneralConfigsAsset.RandomGoal[] night = ResLoad.instance.generalConfigsAsset.randomChallengeSets[1].randomGoal;
		bool maxDrawn = false;
		// The loop's step clears the saved set after every pass, so each updateGoals draws eight
		// new goals; goals still refers to the list taken earlier, so the count check relies on
		// updateGoals refilling that same list.
		for (int n = 0; n < 8; n++, ChallengeUpdater.instance.findChallengeSet(0, 2).challengeSet = null)
		{
			panels.infoView.updateGoals();
			Assert.Equal(8, goals.Count);
			// Over the eight draws, at least one goal must equal its type's MaxValue in random set
			// 1, so the upper bound can be drawn.
			maxDrawn |= goals.Exists(g => g.completionMax == System.Array.Find(night, r => r.challenge.challengeType == g.challengeType).challenge.MaxValue);
		}
		Assert.True(maxDrawn);
	}

	[Fact]
	public void GoalViewsOfTheBossAFinishedLevelAndADailyEvent()
	{
		build();
		ChallengeUpdater challenges = ChallengeUpdater.instance;
		InfoView info = panels.infoView;
		panels.showThemeLevel(0, 4);
		info.updateGoals();	// the boss level: the player level's fixed goals
		Assert.Equal(("Boss Challenge", "3 Goals to complete"), (text(info, 0), text(info, 1)));

		challenges.findChallengeSet(0, 1).challengeId = 7;	// past challenge 6: all done, nothing to skip
		panels.showThemeLevel(0, 1);
		info.updateGoals();
		// Child 9, the skip button in the first fact, is hidden, and no runtime goals are loaded
		// for the finished level.
		Assert.Equal(("Completed", "", false), (text(info, 0), text(info, 1), info.goalView.GetChild(9).gameObject.activeSelf));
		Assert.Empty(ScoreCounter.instance.currentRuntimeChallenges);

		// A HitEnemies event of the timed crash type with value 3 becomes the ongoing goal, with
		// the timed string and the value 3 as its completion reward.
		challenges.currentClientDailyEvent = new ClientSideEventsBase.ClientSideEvent { goalType = (int)Gval.CHALLENGETYPE.HitEnemies, goalTypeValue = 3, dailyEventType = (int)Gval.DAILYEVENTTYPES.DET_CRASHTIMED };
		challenges.populateDailyEventChallenge();
		ThemeInfo.Challenge goal = ScoreCounter.instance.currentlyOngoingRuntimeChallenge;
		Assert.Equal((Gval.CHALLENGETYPE.HitEnemies, Loc.ID.goal_timed, 3), (goal.challengeType, goal.stringId, goal.challengeCompletionReward));
		// In event mode on the game-over screen, the goal view reports the event passed and leaves
		// the subtitle empty.
		GlobalController.currentGameMode = GlobalController.GAMEMODE.GAMEMODE_EVENT;
		panels.currentMenuScreen = ProgressPanelsV2.MenuScreen.GameOver;
		info.updateGoals();
		Assert.Equal(("Daily event passed", ""), (text(info, 0), text(info, 1)));
	}

	// A player level saved without the challenges behind it: challenges, characters, helpers and hunter bases follow it.
	[Fact]
	public void LegacyRepairsRebuildProgressFromThePlayerLevel()
	{
		build();
		ChallengeUpdater challenges = ChallengeUpdater.instance;
		// Player level 8 with no challenge progress stored: the repair moves theme 0 level 0 to
		// challenge 7, level 1 to challenge 2 and leaves level 2 at challenge 1.
		ScoreCounter.instance.playerLevel.level = 8;
		challenges.LEGACY_checkUpdateLevelUnlocksAndStarBasedOnPlayerLevel();
		Assert.Equal((7, 2, 1), (challenges.findChallengeSet(0, 0).challengeId, challenges.findChallengeSet(0, 1).challengeId, challenges.findChallengeSet(0, 2).challengeId));
		// With the set (2, 0) also at challenge 7, the catapult check counts two levels past their
		// defence challenge and sets the DestroyHunterBase score to 2.
		challenges.findChallengeSet(2, 0).challengeId = 7;
		challenges.LEGACY_checkDefenceModeCatapultStatus();	// forest and arctic level 1 are past their defence challenge
		Assert.Equal(2f, ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase).score);

		// At player level 20 the character repair unlocks WildWestArmadillo but leaves
		// ArcticPenguin locked, and the helper repair unlocks every general boost.
		ScoreCounter.instance.playerLevel.level = 20;
		challenges.LEGACY_checkAllCharactersForProgressHasBeenUnlocked();
		challenges.LEGACY_checkAllHelpersForProgressHasBeenUnlocked();
		challenges.LEGACY_checkAllHelpersForProgressHasBeenUnlocked();	// once only
		Assert.Contains(Gval.GLOBALTYPE.WildWestArmadillo, DatabaseEscape.instance.listUnlockedCharacters);
		Assert.DoesNotContain(Gval.GLOBALTYPE.ArcticPenguin, DatabaseEscape.instance.listUnlockedCharacters);	// premium
		// Each boost has 5 uses, not 10, after the two helper calls.
		Assert.All(ResLoad.instance.generalBoostInfo.boosts, b => Assert.Equal((true, 5), (b.unlocked, b.usesLeft)));
		restart();	// the uses came with the unlock and are kept
		Assert.All(ResLoad.instance.generalBoostInfo.boosts, b => Assert.Equal((true, 5), (b.unlocked, b.usesLeft)));
	}

	[Fact]
	public void ContinueRoutesByScreen()
	{
		build();
		ChallengeUpdater challenges = ChallengeUpdater.instance;
		// continueGame routes by currentMenuScreen: from Paused it goes back to InGame and sets
		// timeScale from 0 back to 1.
		panels.currentMenuScreen = ProgressPanelsV2.MenuScreen.Paused;
		Time.timeScale = 0f;
		challenges.continueGame();
		Assert.Equal((ProgressPanelsV2.MenuScreen.InGame, 1f), (panels.currentMenuScreen, Time.timeScale));

		// From GameOver in event mode it returns to the map and resets the game mode to normal.
		panels.currentMenuScreen = ProgressPanelsV2.MenuScreen.GameOver;
		GlobalController.currentGameMode = GlobalController.GAMEMODE.GAMEMODE_EVENT;
		challenges.continueGame();
		Assert.Equal((ProgressPanelsV2.MenuScreen.Map, GlobalController.GAMEMODE.GAMEMODE_NORMAL), (panels.currentMenuScreen, GlobalController.currentGameMode));

		// after a run with the first challenge's goals all done, the game-over view's continue levels up
		panels.showThemeLevel(0, 0);
		panels.infoView.updateGoals();
		// The game-over panel has its own InfoView, updated while the screen is GameOver so it can
		// offer the level-up.
		MenuPanels.instance.showPanel(Gval.MENUPANEL.GameOverPanel);
		InfoView over = MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView;
		panels.currentMenuScreen = ProgressPanelsV2.MenuScreen.GameOver;
		over.updateGoals();
		Assert.False(over.goalView.GetChild(6).gameObject.activeSelf);	// goals left: no level up
		// Once the runtime goal list is empty, every goal counts as done, and child 6 of the
		// game-over view is shown.
		ScoreCounter.instance.currentRuntimeChallenges.Clear();
		over.updateGoals();
		Assert.True(over.goalView.GetChild(6).gameObject.activeSelf);
		// A frame runs before child 10 is clicked; that click advances the challenge to 2 and the
		// player level to 1.
		Engine.Frame();
		click(over.goalView.GetChild(10));
		Assert.Equal((2, 1), (challenges.findChallengeSet(0, 0).challengeId, ScoreCounter.instance.playerLevel.level));
		panels.currentMenuScreen = ProgressPanelsV2.MenuScreen.GameOver;
		challenges.continueGame();	// the level-up happens once
		Assert.Equal((ProgressPanelsV2.MenuScreen.CharacterSelect, 1), (panels.currentMenuScreen, ScoreCounter.instance.playerLevel.level));

		// Scene 1 is registered as FOREST1 so that continuing from CharacterSelect can load the
		// level; the fact then waits, with a limit of 10, for that scene to become active.
		Engine.RegisterScene(1, "FOREST1", () => new GameObject("Level"));
		challenges.continueGame();
		Assert.True(MainMenu.instance.isLoadingLevel);
		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "FOREST1", 10));
	}

	[Fact]
	public void ThemesOpenOnlyAfterThePreviousThemesBoss()
	{
		build();
		// Level 99 unlocks everything up to FOREST 5 but not WILDWEST 1; only after the forest
		// boss goal is marked completed, through its legacy achievement id, does a second check
		// unlock it.
		ScoreCounter.instance.playerLevel.level = 99;
		ChallengeUpdater.instance.checkAndUnlockLevels();
		KeyValuePair<ThemeInfo.THEME, short> desert = new KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.WILDWEST, 1);
		Assert.Contains(new KeyValuePair<ThemeInfo.THEME, short>(ThemeInfo.THEME.FOREST, 5), DatabaseEscape.instance.listUnlockedLevels);
		Assert.DoesNotContain(desert, DatabaseEscape.instance.listUnlockedLevels);
		ScoreCounter.instance.markLevelGoalCompleted(ChallengeUpdater.instance.LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE.DefeatForestBoss));
		ChallengeUpdater.instance.checkAndUnlockLevels();
		Assert.Contains(desert, DatabaseEscape.instance.listUnlockedLevels);
	}
}
