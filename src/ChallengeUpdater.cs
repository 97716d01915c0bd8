/*
 * Tracks each map level's challenge progress: which challenge number a level is on, which goals
 * the current run must meet, and which menu step follows once they are met. Each level's record is
 * a MapLevelChallengeSet in DatabaseEscape.instance.listChallengeSets, found by 1-based theme and
 * level ids and written back through saveToDatabase. Goals are built into
 * ScoreCounter.instance.currentRuntimeChallenges, with the first entry also held in
 * currentlyOngoingRuntimeChallenge. Challenge 1 and boss levels use the level's fixed
 * achievements, while ids in between draw random goals and store them on the record so a later
 * visit can reuse them. initChallengeData routes by challenge id and menu screen to the
 * checkAndUpdateLevelGoals_ methods, which set allGoalsDoneBeforeReset for continueGame; init must
 * run first because it sets the static instance these methods call through. The LEGACY_ methods
 * recompute unlocks, challenge ids and the hunter base count from stored data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChallengeUpdater
{    
  /// <summary>
  /// Challenge id that init gives to the level at index 4 of every theme. skipChallenge,
  /// initChallengeData and the LEGACY_ methods treat any record with this id as a boss level rather
  /// than as a numbered challenge.
  /// </summary>
  public const int bossLevelChallengeId = 999999;
	
    /// <summary>
    /// Assigned by init to the object it runs on; other methods here call through it, so it is null
    /// until init has run.
    /// </summary>
    public static ChallengeUpdater instance;

    /// <summary>
    /// Set by the checkAndUpdateLevelGoals_ methods when a game-over check finds no runtime goals
    /// left; continueGame reads it to choose level up over character select, then clears it.
    /// </summary>
    private bool allGoalsDoneBeforeReset;

    /// <summary>
    /// Supplies the goal type, goal value and event type read by populateDailyEventChallenge, so it
    /// must be assigned before that call.
    /// </summary>
    public ClientSideEventsBase.ClientSideEvent currentClientDailyEvent;

    public ChallengeUpdater()
    {

    }

    /// <summary>
    /// Registers this object as the static instance, then makes sure every theme level in ResLoad's
    /// data has a challenge record, creating the missing ones.
    /// </summary>
    public void init()
    {
        ChallengeUpdater.instance = this;

        int themeCount = ResLoad.instance.themeInfos.Length;

        // Loop indexes are 0-based; they become 1-based ids only when a new record is built.
        for (int i=0; i< themeCount; i++)
        {
            int levelCount = ResLoad.instance.themeInfos[i].levels.Length;

            for (int j = 0; j < levelCount; j++ )
            {
                // New records start at challenge 1, except the level at index 4, which starts at
                // the boss id; e.g. theme index 0, level index 4 gives a record (1, 5, 999999,
                // null) with no stored goals.
                int challengeId = 1;
                if (j == 4)
                    challengeId = bossLevelChallengeId;

                ResLoad.MapLevelChallengeSet ChSet = findChallengeSet(i, j);
                // Records that already exist are left as they are, so running init again only
                // fills gaps and keeps saved progress.
                if (ChSet == null)
                {
                    ChSet = new ResLoad.MapLevelChallengeSet(i + 1, j + 1, challengeId, null);
                    // Passes update as false; every other caller of saveToDatabase here passes
                    // true for a record it found.
                    saveToDatabase(ChSet, false);
                }
            }
        }       
    }

    /// <summary>
    /// Picks the next step from the current menu screen. Screens other than character select, game
    /// over and paused do nothing.
    /// </summary>
    public void continueGame()
    {
            if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.CharacterSelect)
            {               
                foxGuide.instance.foxGuideEventReceived(Loc.ID.button_start, null);                
            }
            else
                if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.GameOver)
                {
                    // After a game over in event mode the map is shown and the mode returns to
                    // normal; this test comes before allGoalsDoneBeforeReset, so an event run
                    // never leads to the level-up event.
                    if (GlobalController.currentGameMode == GlobalController.GAMEMODE.GAMEMODE_EVENT)
                    {                       
                        ProgressPanelsV2.instance.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.Map);
                        GlobalController.currentGameMode = GlobalController.GAMEMODE.GAMEMODE_NORMAL;
                    }
                    else
                    if (allGoalsDoneBeforeReset)
                    {                        
                        foxGuide.instance.foxGuideEventReceived(Loc.ID.ui_level_up, null);                        
                    }
                    else
                    {
                        // No goals were finished before this game over, so the player goes back to
                        // character select.
                        ProgressPanelsV2.instance.changeMenuScreen((int)ProgressPanelsV2.MenuScreen.CharacterSelect);
                    }
                    // Cleared on every game-over continue so a later game over cannot reuse a
                    // stale flag.
                    allGoalsDoneBeforeReset = false;
                }
                else
        
            if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.Paused)
            {            
                foxGuide.instance.foxGuideEventReceived(Loc.ID.button_resume, null);
            }
    }

    /// <summary>
    /// Charges the configured diamond cost and, only if that succeeds, treats the current level's
    /// challenge as done and runs the level-up flow through showLevelUp(true).
    /// </summary>
    public void skipChallenge(RectTransform goalView, bool forceLevelUp)
    {
        // When payWithDiamonds returns false the method returns before touching any goal, star or
        // achievement state.
        if (!ScoreCounter.instance.payWithDiamonds(ResLoad.instance.generalConfigsAsset.skipChallengeDiamondCost))
            return;



        // Record for the current 0-based theme and level indexes held in GlobalController.
        ResLoad.MapLevelChallengeSet setToCheck = returnChallengeSet(GlobalController.currentThemeIndexValue, GlobalController.currentLevelIndexValue);

        // Challenge 1 (or any id below it): every fixed goal of the level is marked complete and
        // saved before stars are updated with the current id.
        if (setToCheck.challengeId  <= 1)
        {
            SetChallengeLevelOneGoals_completed();
            MainMenu.instance.mapPathController.updateStarCount((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), GlobalController.currentLevelIndexValue + 1, setToCheck.challengeId);
            showLevelUp(true);
            return;
        }
        else
        {
            // Boss levels take the same steps as challenge 1, but the star count is updated before
            // the fixed goals are marked complete.
            if (setToCheck.challengeId == bossLevelChallengeId)
            {
                MainMenu.instance.mapPathController.updateStarCount((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), GlobalController.currentLevelIndexValue + 1, setToCheck.challengeId);
                SetChallengeLevelOneGoals_completed();
                showLevelUp(true);
                return;
            }

            // For numbered challenges the game mode comes from the level settings entry at
            // challengeId - 1; e.g. challenge 3 reads challengeBasedLevelSettings[2].
            if (setToCheck.challengeId > 1 && setToCheck.challengeId < bossLevelChallengeId)
            {
                if (ResLoad.instance.themeInfos[GlobalController.currentThemeIndexValue].levels[GlobalController.currentLevelIndexValue].challengeBasedLevelSettings[setToCheck.challengeId - 1].gameMode == GlobalController.GAMEMODE.GAMEMODE_DEFENCE)
                {
                    // In defence mode a skip counts as one destroyed hunter base; once that
                    // achievement reports completed, the map's hunters base is flagged as just
                    // destroyed.
                    ScoreCounter.instance.updateAchievement(Gval.CHALLENGETYPE.DestroyHunterBase, 1, false);

                    if (ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase).completed)
                    {
                        ProgressPanelsV2.instance.tableMap.huntersBase.GetComponent<Hunters_base>().baseIsJustDestroyed = true;
                    }
                }               
                // Numbered challenges keep their random goals here; only the star count and the
                // level-up flow change.
                MainMenu.instance.mapPathController.updateStarCount((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), GlobalController.currentLevelIndexValue + 1, setToCheck.challengeId);
                showLevelUp(true);
                return;
            }
        }
    }

    /// <summary>
    /// True when the unlocked list holds the pair (themeId, levelId). Callers pass a 1-based level
    /// id (j + 1), and it is cast to short because the stored pairs use short values and
    /// KeyValuePair equality compares both key and value.
    /// </summary>
    public bool checkIfLevelOpen(ThemeInfo.THEME themeId, int levelId)
    {

        if (DatabaseEscape.instance.listUnlockedLevels.Contains(new KeyValuePair<ThemeInfo.THEME, short>(themeId, (short)levelId)))
            return true;
            
        return false;

       
    }

    /// <summary>
    /// Unlocks each level whose unlock_challengesCompleted threshold is at or below the player's
    /// level. Levels in theme index 0 need only the threshold.
    /// </summary>
    public void checkAndUnlockLevels()
    {
        int themeCount = ResLoad.instance.themeInfos.Length;       

        for (int i = 0; i < themeCount; i++ )
        {
            int levelCount = ResLoad.instance.themeInfos[i].levels.Length;

            for (int j = 0; j < levelCount; j++ )
            {               
                if (ResLoad.instance.themeInfos[i].levels[j].restrictionValues.unlock_challengesCompleted <= ScoreCounter.instance.playerLevel.level)
                {
                    bool shouldLevelBeOpened = true;
                    // For theme index i above 0 the boss check gets (THEME)i; since this class
                    // maps index to theme as index + 1, that is the previous theme, whose boss
                    // must already be beaten.
                    if (i > 0)
                    {
                        shouldLevelBeOpened = checkBossLevelAlreadyCompleted((ThemeInfo.THEME)i);
                    }
                    // Unlocks are not saved while in multiplayer battle mode, even for levels that
                    // qualify.
                    if (shouldLevelBeOpened && GlobalController.currentGameMode != GlobalController.GAMEMODE.GAMEMODE_MULTIPLAYER_BATTLE)
                        GloFu.unlockLevelDataSave(i, j);
                }
            }
        }
    }

    /// <summary>
    /// Shows the goal state for the current level by routing on menu screen and challenge id; at
    /// game over, forceUpdate is false so an empty goal list is read as a finished challenge, while
    /// elsewhere it is true so goals are always rebuilt.
    /// </summary>
    public void initChallengeData(RectTransform goalView)
    {
        ResLoad.MapLevelChallengeSet challengeSet = returnChallengeSet(GlobalController.currentThemeIndexValue, GlobalController.currentLevelIndexValue);

        if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.GameOver)
        {
            InfoView infoView = goalView.parent.GetComponent<InfoView>();

            // Event runs only show the event-passed state and skip the challenge-id routing.
            if (GlobalController.currentGameMode == GlobalController.GAMEMODE.GAMEMODE_EVENT)
            {
                instance.checkAndUpdateLevelGoals_DailyEvent(goalView, false);
                return;
            }

            // Ids from 7 up to just below the boss id mean all six numbered challenges are done;
            // e.g. id 7 shows all goals done and builds no goals.
            if (challengeSet.challengeId > 6 && challengeSet.challengeId != bossLevelChallengeId)
            {                
                infoView.showAllGoalsDone();
            }
            else if (challengeSet.challengeId <= 1)
            {
                instance.checkAndUpdateLevelGoals_ChallengeOne(goalView, false);
            }
            else if (challengeSet.challengeId == bossLevelChallengeId)
            {
                // With goals still pending the boss check runs; with none pending "all goals done"
                // is shown first, and the boss check then takes its empty-list path.
                bool allGoalsCompleted = true;
                if (ScoreCounter.instance.currentRuntimeChallenges.Count > 0)
                    allGoalsCompleted = false;


                if (!allGoalsCompleted)
                {
                    instance.checkAndUpdateLevelGoals_Boss(goalView, challengeSet, false);
                }
                else
                {
                    infoView.showAllGoalsDone();
                    instance.checkAndUpdateLevelGoals_Boss(goalView, challengeSet, false);
                }
            }
            else if (challengeSet.challengeId > 1 && challengeSet.challengeId < bossLevelChallengeId)
            {
                // Ids 2 to 6 reach this branch, since 7 and up were handled above.
                instance.checkAndUpdateLevelGoals_RandomChallenges(goalView, challengeSet, false);
            }
        }
        else
        {
            //NOT game over screen. Most likely view from the mainMenu not level up etc.

            if (challengeSet.challengeId > 6 && challengeSet.challengeId != bossLevelChallengeId)
            {
                // Outside game over, a finished level also clears the runtime goals and the
                // ongoing challenge so nothing carries into the next run.
                InfoView infoView = goalView.parent.GetComponent<InfoView>();
                infoView.showAllGoalsDone();
                ScoreCounter.instance.currentRuntimeChallenges.Clear();
                ScoreCounter.instance.currentlyOngoingRuntimeChallenge = new ThemeInfo.Challenge();               
                
                return;

            }
            if (challengeSet.challengeId <= 1)
            {
                instance.checkAndUpdateLevelGoals_ChallengeOne(goalView, true);
            }
            else
                if (challengeSet.challengeId == bossLevelChallengeId)
                {
                    instance.checkAndUpdateLevelGoals_Boss(goalView, challengeSet, true);
                }
            else
                if (challengeSet.challengeId > 1 && challengeSet.challengeId < bossLevelChallengeId)
            {
                instance.checkAndUpdateLevelGoals_RandomChallenges(goalView, challengeSet, true);
            }
        }
    }

    public  void checkAndUpdateLevelGoals_DailyEvent(RectTransform goalView, bool forceUpdate)
    {
        // Only switches the info view to its event-passed state; no goal list is built.
        InfoView infoView = goalView.parent.GetComponent<InfoView>();
        infoView.showEventPassed();      
    }

    /// <summary>
    /// Shows challenge 1 of the current level, or records it as finished when a game over left no
    /// goals.
    /// </summary>
    public void checkAndUpdateLevelGoals_ChallengeOne(RectTransform goalView, bool forceUpdate)
    {
        InfoView infoView = goalView.parent.GetComponent<InfoView>();
        // At game over with no goals left: the flag is set, the title "Challenge 1" is shown,
        // stars are updated with 1 and progress layout 1 is used, with no goals rebuilt.
        if (ScoreCounter.instance.currentRuntimeChallenges.Count <= 0 && !forceUpdate)
        {
            allGoalsDoneBeforeReset = true;           
               string challengeOne = Loc.getString(Loc.ID.ui_challenge) + " 1";
               infoView.updateChallengeStatus(challengeOne);
               MainMenu.instance.mapPathController.updateStarCount((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), GlobalController.currentLevelIndexValue + 1, 1);
               infoView.updateProgressLayout(1);
            return;

        }

        // Otherwise rebuilds the runtime goals from the level's unfinished fixed goals before
        // titling the view.
        instance.setChallengeLevelOneGoals(goalView);
        string challengeNumber = Loc.getString(Loc.ID.ui_challenge) + " "+"1";
        infoView.updateChallengeStatus(challengeNumber);



        // Away from game over the remaining goal count is shown; at game over progress layout 0 is
        // used instead.
        if (ProgressPanelsV2.instance.currentMenuScreen != ProgressPanelsV2.MenuScreen.GameOver)
            infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.ui_goalstocomplete), false);
        else
            infoView.updateProgressLayout(0);

        // Uses ProgressPanelsV2's own info view, which can differ from the one found through
        // goalView.
        ProgressPanelsV2.instance.infoView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows a numbered challenge's goals, drawing new random ones, reusing stored ones, or
    /// recording the challenge as finished.
    /// </summary>
    public void checkAndUpdateLevelGoals_RandomChallenges(RectTransform goalView, ResLoad.MapLevelChallengeSet challengeSet, bool forceUpdate)
    {
        InfoView infoView = goalView.parent.GetComponent<InfoView>();

        // At game over with no goals left the challenge was just finished. New goals are drawn
        // with challengeId as their count, e.g. challenge 3 draws and saves 3 goals, and only ids
        // up to 6 set allGoalsDoneBeforeReset.
        if (ScoreCounter.instance.currentRuntimeChallenges.Count <= 0 && !forceUpdate)
        {
            if (challengeSet.challengeId <= 6)
            {
                allGoalsDoneBeforeReset = true;
            }

            string challengeNumber = Loc.getString(Loc.ID.ui_challenge) + " " + challengeSet.challengeId.ToString();
            infoView.updateChallengeStatus(challengeNumber);

            instance.populateChallengeLevelRandomGoals(challengeSet.challengeId, challengeSet.challengeId, goalView);
            MainMenu.instance.mapPathController.updateStarCount((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), GlobalController.currentLevelIndexValue + 1, challengeSet.challengeId);
            infoView.updateProgressLayout(1);

            return;
        }

        // Pending goals at game over use progress layout 2; forced calls leave the layout alone.
        if (!forceUpdate)
            infoView.updateProgressLayout(2);

        // New goals are drawn when the record has no stored goal array (null or empty) or the game
        // mode is defence; otherwise the stored goals are reset and reused.
        if (!returnIfWeHaveRandomizedGoalSet(challengeSet) || GlobalController.currentGameMode == GlobalController.GAMEMODE.GAMEMODE_DEFENCE)
        {
            // Goal count is twice the challenge id by default, e.g. challenge 4 gives 8. Theme
            // index 1 uses 4, 5, 7, 9, 11, 12 for ids 1 to 6, theme index 2 uses 6, 6, 8, 9, 11,
            // 12, and both give 4 for other ids.
            int amountOfRuntimeGoalsForLevel = challengeSet.challengeId * 2;

            if (GlobalController.currentThemeIndexValue == 1)
            {
                switch (challengeSet.challengeId)
                {
                    case 1:
                        amountOfRuntimeGoalsForLevel = 4;
                        break;
                    case 2:
                        amountOfRuntimeGoalsForLevel = 5;
                        break;
                    case 3:
                        amountOfRuntimeGoalsForLevel = 7;
                        break;
                    case 4:
                        amountOfRuntimeGoalsForLevel = 9;
                        break;
                    case 5:
                        amountOfRuntimeGoalsForLevel = 11;
                        break;
                    case 6:
                        amountOfRuntimeGoalsForLevel = 12;
                        break;
                    default:
                        amountOfRuntimeGoalsForLevel = 4;
                        break;
                }
            }
            if (GlobalController.currentThemeIndexValue == 2)
            {
                switch (challengeSet.challengeId)
                {
                    case 1:
                        amountOfRuntimeGoalsForLevel = 6;
                        break;
                    case 2:
                        amountOfRuntimeGoalsForLevel = 6;
                        break;
                    case 3:
                        amountOfRuntimeGoalsForLevel = 8;
                        break;
                    case 4:
                        amountOfRuntimeGoalsForLevel = 9;
                        break;
                    case 5:
                        amountOfRuntimeGoalsForLevel = 11;
                        break;
                    case 6:
                        amountOfRuntimeGoalsForLevel = 12;
                        break;
                    default:
                        amountOfRuntimeGoalsForLevel = 4;
                        break;
                }
            }



            // The settings entry at challengeId - 1 picks the goal source: night mode draws 8
            // goals from random set 1, defence draws 1 from random set 2, and other modes draw the
            // computed count from the level's tiered challenges.
            if (ResLoad.instance.themeInfos[GlobalController.currentThemeIndexValue].levels[GlobalController.currentLevelIndexValue].challengeBasedLevelSettings[challengeSet.challengeId - 1].gameMode == GlobalController.GAMEMODE.GAMEMODE_NIGHT)
            {
                instance.GetSetChallenges(8, goalView, 1);
            }
            else
            if (ResLoad.instance.themeInfos[GlobalController.currentThemeIndexValue].levels[GlobalController.currentLevelIndexValue].challengeBasedLevelSettings[challengeSet.challengeId - 1].gameMode == GlobalController.GAMEMODE.GAMEMODE_DEFENCE)
            {
                instance.GetSetChallenges(1, goalView, 2);                
            }
            else
            {                
                instance.populateChallengeLevelRandomGoals(amountOfRuntimeGoalsForLevel, challengeSet.challengeId, goalView);
            }
        }
        else
        {
            // Stored goals exist and the mode is not defence, so they are reloaded with zeroed
            // scores instead of being redrawn.
            instance.resetRandomGoalValues(goalView);
        }

        string challengeTitle = Loc.getString(Loc.ID.ui_challenge) + " " + challengeSet.challengeId.ToString();
        infoView.updateChallengeStatus(challengeTitle);

        ProgressPanelsV2.instance.infoView.gameObject.SetActive(true);
    }


    /// <summary>
    /// Shows the boss level's goals, which are the level's fixed achievements, or records the boss
    /// as finished when a game over left no goals.
    /// </summary>
    public void checkAndUpdateLevelGoals_Boss(RectTransform goalView, ResLoad.MapLevelChallengeSet challengeSet, bool forceUpdate)
    {
        InfoView infoView = goalView.parent.GetComponent<InfoView>();

        //No challenges pending.
        if (ScoreCounter.instance.currentRuntimeChallenges.Count <= 0 && !forceUpdate)
        {
            // With zeroChallengeLevel set nothing is shown or flagged; either way the method
            // returns without rebuilding goals.
            if (!ScoreCounter.instance.zeroChallengeLevel)
            {
                MainMenu.instance.mapPathController.updateStarCount((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), GlobalController.currentLevelIndexValue + 1, challengeSet.challengeId);
                infoView.showAllGoalsDone();
                allGoalsDoneBeforeReset = true;
            }
            return;
        }

        bool allGoalsCompleted = true;
        // Rebuilds the list from the level's fixed goals; it stays empty only when every fixed
        // goal is already complete, which is what allGoalsCompleted ends up tracking.
        instance.setChallengeLevelOneGoals(goalView);
        if (ScoreCounter.instance.currentRuntimeChallenges.Count > 0)
            allGoalsCompleted = false;


        if (!allGoalsCompleted)
        {
            // Title joins the localized boss and challenge strings with a space.
            string challengeTitle = Loc.getString(Loc.ID.ui_boss) + " " + Loc.getString(Loc.ID.ui_challenge);
            infoView.updateChallengeStatus(challengeTitle);
           
            // Progress layout 2 is used only at game over.
            if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.GameOver)
                infoView.updateProgressLayout(2);
        }
        else
        {
            infoView.showAllGoalsDone();
            // Nothing is pending, so the list is cleared after "all goals done" is shown.
            ScoreCounter.instance.currentRuntimeChallenges.Clear();
        }
    }

    /// <summary>
    /// Marks every fixed goal of the current theme, selected level and player level as complete,
    /// clears the runtime goals and the ongoing challenge, then saves achievements.
    /// </summary>
    public void SetChallengeLevelOneGoals_completed()
    {
        List<int> allLevelGoals = new List<int>();
        ScoreCounter.instance.getLevelGoals((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), (short)(ProgressPanelsV2.instance.selectedLevelIndex + 1), (short)(ScoreCounter.instance.playerLevel.level), Gval.GLOBALTYPE.None, false, ScoreCounter.instance.levelGoalIndexes);
        // Indexes are read from ScoreCounter.instance.levelGoalIndexes after getLevelGoals, which
        // was given that same list; the new list created above is replaced by this reference.
        allLevelGoals = ScoreCounter.instance.levelGoalIndexes;

        int numGoals = allLevelGoals.Count;

        ScoreCounter.instance.currentRuntimeChallenges.Clear();
        ScoreCounter.instance.currentlyOngoingRuntimeChallenge = new ThemeInfo.Challenge();

        for (int i = 0; i < numGoals; i++)
        {
            ResLoad.instance.levelAchievements.achievements[allLevelGoals[i]].completed = true;
            // Each achievement's score is set to its completionMax so its progress reads as full
            // as well as completed.
            ResLoad.instance.levelAchievements.achievements[allLevelGoals[i]].score = ResLoad.instance.levelAchievements.achievements[allLevelGoals[i]].completionMax;
        }
        ScoreCounter.instance.saveAchievements();
    }

    /// <summary>
    /// True when every fixed goal of the given 0-based theme and level is completed, including when
    /// the level has no goals (0 equals 0). Uses the given level index rather than the selected
    /// one.
    /// </summary>
    public bool areAllLevelOneGoalsCompleted(int currentThemeIndexValue, int currentLevelIndexValue)
    {
        List<int> allLevelGoals = new List<int>();
        ScoreCounter.instance.getLevelGoals((ThemeInfo.THEME)(currentThemeIndexValue + 1), (short)(currentLevelIndexValue + 1), (short)(ScoreCounter.instance.playerLevel.level), Gval.GLOBALTYPE.None, false, ScoreCounter.instance.levelGoalIndexes);
        allLevelGoals = ScoreCounter.instance.levelGoalIndexes;

        int numGoals = allLevelGoals.Count;
        int numOfCompletedGoals = 0;
        //Calculate things.
        for (int i = 0; i < numGoals; i++)
        {
            if (ResLoad.instance.levelAchievements.achievements[allLevelGoals[i]].completed)
            {
                numOfCompletedGoals++;
            }
        }

        if (numOfCompletedGoals == allLevelGoals.Count)
            return true;

        return false;
    }

    /// <summary>
    /// Rebuilds the runtime goals from the level's fixed goals: completed ones are only counted,
    /// the first unfinished one becomes the ongoing challenge, and later unfinished ones follow it.
    /// E.g. goals [done, open, open] give a list of two, with the second goal current.
    /// </summary>
    public void setChallengeLevelOneGoals(RectTransform goalView)
    {
        List<int> allLevelGoals = new List<int>();
        ScoreCounter.instance.getLevelGoals((ThemeInfo.THEME)(GlobalController.currentThemeIndexValue + 1), (short)(ProgressPanelsV2.instance.selectedLevelIndex + 1), (short)(ScoreCounter.instance.playerLevel.level), Gval.GLOBALTYPE.None, false, ScoreCounter.instance.levelGoalIndexes);
        allLevelGoals = ScoreCounter.instance.levelGoalIndexes;

        int numOfCompletedGoals = 0;
		int firstNotCompletedIndex=-1;		
        int numGoals = allLevelGoals.Count;

        // Cleared first because setRuntimeGoal only appends.
        ScoreCounter.instance.currentRuntimeChallenges.Clear();
        ScoreCounter.instance.currentlyOngoingRuntimeChallenge = new ThemeInfo.Challenge();
        //Calculate things.
		
        for (int i = 0; i < numGoals; i++)
        {
			if (ResLoad.instance.levelAchievements.achievements[allLevelGoals[i]].completed)
            {
                numOfCompletedGoals++;
            }
			else if (firstNotCompletedIndex == -1)
            {
                firstNotCompletedIndex = i;
                setRuntimeGoal(ResLoad.instance.levelAchievements.achievements[allLevelGoals[i]], true);
            }
            else
            {
                setRuntimeGoal(ResLoad.instance.levelAchievements.achievements[allLevelGoals[i]], false);
            }
        }

            InfoView infoView = goalView.parent.GetComponent<InfoView>();
            // The count shown is the number of unfinished goals just added; achievements are saved
            // after the view is updated.
            infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.ui_goalstocomplete), false);
        ScoreCounter.instance.saveAchievements();
    }

    /// <summary>
    /// True only when the record holds a non-null, non-empty goal array.
    /// </summary>
    private bool returnIfWeHaveRandomizedGoalSet(ResLoad.MapLevelChallengeSet challengeSet)
    {
        if (challengeSet.challengeSet == null)
            return false;

        if (challengeSet.challengeSet != null && challengeSet.challengeSet.Length == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// When the game-over panel is active, hides children 1, 2 and 6 to 10 of its goal view and
    /// returns without sending any event. Otherwise a forced level up hides the select-objects
    /// panel and sends the level-up event; without it, the info view is hidden on character select
    /// or locked screens.
    /// </summary>
    private void showLevelUp(bool forceLevelUp)
    {


        if (MenuPanels.instance.isPanelActive(Gval.MENUPANEL.GameOverPanel))
        {
            //No view for character level up as we multiple interactions 
            //from gameOver screen. Leveling for character is hidden to maintain smooth flow.
            MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.GetChild(1).gameObject.SetActive(false);
            MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.GetChild(2).gameObject.SetActive(false);
            MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.GetChild(6).gameObject.SetActive(false);
            MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.GetChild(7).gameObject.SetActive(false);
            MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.GetChild(8).gameObject.SetActive(false);
            MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.GetChild(9).gameObject.SetActive(false);
            MenuPanels.instance.getInstance(Gval.MENUPANEL.GameOverPanel).GetComponent<GameOverPanel>().infoView.goalView.GetChild(10).gameObject.SetActive(false);

            return;
        }

        if (forceLevelUp)
        {
            ProgressPanelsV2.instance.SelectObjectsPanel.gameObject.SetActive(false);
            foxGuide.instance.foxGuideEventReceived(Loc.ID.ui_level_up, string.Empty);
            
        }
        else
        {
            if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.CharacterSelect || ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.CharacterLocked)
            {
                ProgressPanelsV2.instance.infoView.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Takes 0-based indexes and returns the same record as findChallengeSet, or null when none
    /// matches.
    /// </summary>
    public ResLoad.MapLevelChallengeSet returnChallengeSet(int currentThemeIndexValue, int currentLevelIndexValue)
    {
        return findChallengeSet(currentThemeIndexValue, currentLevelIndexValue);
    }

    /// <summary>
    /// True when no runtime goals remain, which also holds right after any of the clears in this
    /// class.
    /// </summary>
    public bool isChallengeGoalsDone()
    {
        if (ScoreCounter.instance.currentRuntimeChallenges.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Appends chal and, when asked, also makes it the ongoing challenge. Nothing is removed, so
    /// callers clear the list before rebuilding it.
    /// </summary>
    public void setRuntimeGoal(ThemeInfo.Challenge chal, bool setAsCurrentChallenge)
    {
        ScoreCounter.instance.currentRuntimeChallenges.Add(chal);
        if ( setAsCurrentChallenge )
        {
            ScoreCounter.instance.currentlyOngoingRuntimeChallenge = chal;
        }
    }

    /// <summary>
    /// Stores the runtime goals as a new array on the current level's record and updates it in the
    /// database; returns silently when the level has no record.
    /// </summary>
    public  void saveMapLevelChallenges()
    {
        ResLoad.MapLevelChallengeSet mapLevelSet = findChallengeSet(GlobalController.currentThemeIndexValue, GlobalController.currentLevelIndexValue);
        if (mapLevelSet == null)
            return;

        mapLevelSet.challengeSet = ScoreCounter.instance.currentRuntimeChallenges.ToArray();
                 
        saveToDatabase(mapLevelSet, true);
    }


    /// <summary>
    /// Reloads a level's stored goals: each score is set to 0, its text id is refreshed from
    /// challengesInfoAsset, and it is added to the runtime list, with the first one becoming
    /// current.
    /// </summary>
    public void resetRandomGoalValues(RectTransform goalView)
    {
        ResLoad.MapLevelChallengeSet mapLevelSet = returnChallengeSet(GlobalController.currentThemeIndexValue, GlobalController.currentLevelIndexValue);
        ScoreCounter.instance.currentRuntimeChallenges.Clear();

        for (int i = 0, count = mapLevelSet.challengeSet.Length; i < count; i++)
        {
            // Writes go into the record's stored array, so the saved goals are reset in memory
            // too, not only the runtime copies.
            mapLevelSet.challengeSet[i].score = 0;
            mapLevelSet.challengeSet[i].stringId = returnCorrectTranslationString(mapLevelSet.challengeSet[i].challengeType);
            ScoreCounter.instance.currentRuntimeChallenges.Add(mapLevelSet.challengeSet[i]);
        }

        if (ScoreCounter.instance.currentRuntimeChallenges.Count > 0)
            ScoreCounter.instance.currentlyOngoingRuntimeChallenge = ScoreCounter.instance.currentRuntimeChallenges[0];

        InfoView infoView = goalView.parent.GetComponent<InfoView>();

        if (ProgressPanelsV2.instance.currentMenuScreen != ProgressPanelsV2.MenuScreen.GameOver)
        {
            // Outside game over and outside defence mode, the count is shown with the single-run
            // label.
            if (GlobalController.currentGameMode != GlobalController.GAMEMODE.GAMEMODE_DEFENCE)
                infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.ui_goalsinsinglerun), true);
            else
            {
                ScoreCounter.instance.currentRuntimeChallenges.Clear();
                infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.goal_defence_desc), true);
                ScoreCounter.instance.currentlyOngoingRuntimeChallenge.stringId = Loc.ID.goal_defence_desc;
                ThemeInfo.Challenge challenge = ScoreCounter.instance.currentRuntimeChallenges[0];
                challenge.stringId = Loc.ID.goal_defence_desc;
                ScoreCounter.instance.currentRuntimeChallenges[0] = challenge;
            }
        }
    }

    /// <summary>
    /// Returns the text id of the first challengeInfos entry whose type matches, or loc_none when
    /// no entry matches.
    /// </summary>
    public Loc.ID returnCorrectTranslationString(Gval.CHALLENGETYPE chalType)
    {
        for (int i = 0, count = ResLoad.instance.challengesInfoAsset.challengeInfos.Length; i < count; i++)
        {
            if (chalType == ResLoad.instance.challengesInfoAsset.challengeInfos[i].challengeType)
            {
                return ResLoad.instance.challengesInfoAsset.challengeInfos[i].stringId;
            }
        }

        return Loc.ID.loc_none;
    }

    /// <summary>
    /// Replaces the runtime goals with one challenge built from currentClientDailyEvent and makes
    /// it current.
    /// </summary>
    public void populateDailyEventChallenge()
    {
        ScoreCounter.instance.currentRuntimeChallenges.Clear();
        ScoreCounter.instance.currentlyOngoingRuntimeChallenge = new ThemeInfo.Challenge();

        ThemeInfo.Challenge dailyEventChallenge = new ThemeInfo.Challenge();
        // goalType is cast to a challenge type and goalTypeValue is stored as
        // challengeCompletionReward.
        dailyEventChallenge.challengeType = (Gval.CHALLENGETYPE)currentClientDailyEvent.goalType;
        dailyEventChallenge.challengeCompletionReward = currentClientDailyEvent.goalTypeValue;

        Gval.DAILYEVENTTYPES dailyEventType = (Gval.DAILYEVENTTYPES)currentClientDailyEvent.dailyEventType;

        // Crash-timed events get goal_timed; the four other named event types get goal_hitEnemies;
        // any other type keeps the new challenge's default stringId.
        switch (dailyEventType)
        {
            case Gval.DAILYEVENTTYPES.DET_CRASHTIMED:
                dailyEventChallenge.stringId = Loc.ID.goal_timed;
                break;
            case Gval.DAILYEVENTTYPES.DET_INFINITEBOOST:
                dailyEventChallenge.stringId = Loc.ID.goal_hitEnemies;
                break;
            case Gval.DAILYEVENTTYPES.DET_MINIHUNTERS:
                dailyEventChallenge.stringId = Loc.ID.goal_hitEnemies;
                break;
            case Gval.DAILYEVENTTYPES.DET_MIXEDMATCH:
                dailyEventChallenge.stringId = Loc.ID.goal_hitEnemies;
                break;
            case Gval.DAILYEVENTTYPES.DET_SPEEDRUN:
                dailyEventChallenge.stringId = Loc.ID.goal_hitEnemies;
                break;
            default:
                break;

        }
        setRuntimeGoal(dailyEventChallenge, true);
    }

    /// <summary>
    /// Draws amountOfGoalsToRandom goals from the level's tiered challenges, using the goal number
    /// as the tier (goal 1 asks for tier 1, goal 2 for tier 2, and so on) and excluding the
    /// previous goal's type from each draw. The list is saved to the level record afterwards.
    /// </summary>
    public void populateChallengeLevelRandomGoals(int amountOfGoalsToRandom, int challengeId, RectTransform goalView)
    {
        ScoreCounter.instance.currentRuntimeChallenges.Clear();

        int curGoalCount = 1;

        Gval.CHALLENGETYPE previousGoalType = Gval.CHALLENGETYPE.NONE;
        while (curGoalCount <= amountOfGoalsToRandom)
        {
            ThemeInfo.Challenge chal = GiveTieredChallenge(curGoalCount, previousGoalType);
            previousGoalType = chal.challengeType;

            // ComboCount goals get a completion reward of 1, all other types 0.
            if (chal.challengeType == Gval.CHALLENGETYPE.ComboCount)
            {
                chal.challengeCompletionReward = 1;
            }
            else
            {
                chal.challengeCompletionReward = 0;
            }

            // Random.Range with int arguments excludes its upper bound, so the + 1 lets MaxValue
            // be chosen; e.g. MinValue 3 and MaxValue 5 give 3, 4 or 5.
            int maxValue = UnityEngine.Random.Range(chal.MinValue, chal.MaxValue + 1);
            chal.completionMax = maxValue;
            // levelRestriction holds the 1-based current level.
            chal.levelRestriction = GlobalController.currentLevelIndexValue + 1;

            if (curGoalCount == 1)
            {
                setRuntimeGoal(chal, true);
            }
            else
            {
                setRuntimeGoal(chal, false);
            }
            curGoalCount++;
        }
        // Saving lets a later visit reuse these goals through resetRandomGoalValues instead of
        // drawing again.
        saveMapLevelChallenges();

        InfoView infoView = goalView.parent.GetComponent<InfoView>();
        // In defence mode the label becomes the defence text, and the ongoing challenge and the
        // first goal get that text id; the first goal is copied out of the list, changed and
        // written back.
        if (GlobalController.currentGameMode != GlobalController.GAMEMODE.GAMEMODE_DEFENCE )
            infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.ui_goalsinsinglerun), true);
        else
        {
            infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.goal_defence_desc), true);
            ScoreCounter.instance.currentlyOngoingRuntimeChallenge.stringId = Loc.ID.goal_defence_desc;
            ThemeInfo.Challenge challenge = ScoreCounter.instance.currentRuntimeChallenges[0];
            challenge.stringId = Loc.ID.goal_defence_desc;            
            ScoreCounter.instance.currentRuntimeChallenges[0] = challenge;
        }
    }

    /// <summary>
    /// Draws amountOfGoalsToRandom goals from randomChallengeSets[challengeSetIndex]. It tries to keep
    /// goal types unique until the set has been cycled through once, then stores the result as the
    /// level's saved goal set.
    /// </summary>
    public void GetSetChallenges(int amountOfGoalsToRandom, RectTransform goalview, int challengeSetIndex)
    {
        ScoreCounter.instance.currentRuntimeChallenges.Clear();
		
        int curGoalCount = 1;

        // setLength is the number of entries in the chosen random set; setIndex wraps within it
        // below.
        int setLength = ResLoad.instance.generalConfigsAsset.randomChallengeSets[challengeSetIndex].randomGoal.Length;

        Gval.CHALLENGETYPE previousGoalType = Gval.CHALLENGETYPE.NONE;
        List<Gval.CHALLENGETYPE> challengesDone = new List<Gval.CHALLENGETYPE>();
        while (curGoalCount <= amountOfGoalsToRandom)
        {
            // Each goal starts from a random entry; previousGoalType is reset so only goal number
            // setLength avoids a single preceding type.
            int setIndex = UnityEngine.Random.Range(0, setLength);
            previousGoalType = Gval.CHALLENGETYPE.NONE;
            ThemeInfo.Challenge chal = ResLoad.instance.generalConfigsAsset.randomChallengeSets[challengeSetIndex].randomGoal[setIndex].challenge;

            // At goal number setLength the used-type list restarts, keeping only the last type as
            // one to avoid. E.g. a set of A, B, C and goal 3 after A, B: only B is avoided, so A
            // or C may follow.
            if (curGoalCount == setLength)
            {
                if (challengesDone.Count > 0)
                {
                    previousGoalType = challengesDone[challengesDone.Count - 1];
                }
                challengesDone.Clear();
            }

            if (challengesDone.Count > 0 || previousGoalType != Gval.CHALLENGETYPE.NONE)
            {
                int trycounter = 0;
                bool foundGoodOne = false;
                // Steps forward through the set, wrapping to 0, until a type neither in
                // challengesDone nor previousGoalType (checked as i = -1) is reached. trycounter
                // limits this to setLength + 1 passes, so a set made only of used types cannot
                // loop forever.
                while (trycounter <= setLength && !foundGoodOne)
                {
                    foundGoodOne = true;
                    for (int i = -1, count = challengesDone.Count; i < count; i++)
                    {
                        if ((i < 0 ? previousGoalType : challengesDone[i]) == chal.challengeType)
                        {
                            setIndex++;
                            if (setIndex > setLength - 1)
                            {
                                setIndex = 0;
                            }
                            chal = ResLoad.instance.generalConfigsAsset.randomChallengeSets[challengeSetIndex].randomGoal[setIndex].challenge;
                            foundGoodOne = false;
                        }
                    }
                    trycounter++;
                }
            }


            // ComboCount goals get a completion reward of 1, all other types 0.
            if (chal.challengeType == Gval.CHALLENGETYPE.ComboCount)
            {
                chal.challengeCompletionReward = 1;
            }
            else
            {
                chal.challengeCompletionReward = 0;
            }

            // The + 1 makes MaxValue reachable, as Random.Range with int arguments excludes its
            // upper bound.
            int maxValue = UnityEngine.Random.Range(chal.MinValue, chal.MaxValue + 1);
            chal.completionMax = maxValue;
            chal.levelRestriction = GlobalController.currentLevelIndexValue + 1;

            if (curGoalCount == 1)
            {
                setRuntimeGoal(chal, true);
            }
            else
            {
                setRuntimeGoal(chal, false);
            }

            curGoalCount++;
            previousGoalType = chal.challengeType;

            // Records this type so later goals skip it until the list is cleared at goal number
            // setLength.
            challengesDone.Add(chal.challengeType);

        }
        // Saved to the record so the drawn goals can be reused on a later visit.
        saveMapLevelChallenges();


        InfoView infoView = goalview.parent.GetComponent<InfoView>();
        if (GlobalController.currentGameMode != GlobalController.GAMEMODE.GAMEMODE_DEFENCE )
            infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.ui_goalsinsinglerun), true);
        else
        {
            infoView.updateChallengeStatus(ScoreCounter.instance.currentRuntimeChallenges.Count, Loc.getString(Loc.ID.goal_defence_desc), true);
            ScoreCounter.instance.currentlyOngoingRuntimeChallenge.stringId = Loc.ID.goal_defence_desc;
            ThemeInfo.Challenge challenge = ScoreCounter.instance.currentRuntimeChallenges[0];
            challenge.stringId = Loc.ID.goal_defence_desc;
            ScoreCounter.instance.currentRuntimeChallenges[0] = challenge;
            // In defence mode at game over, progress layout 2 is also used.
            if (ProgressPanelsV2.instance.currentMenuScreen == ProgressPanelsV2.MenuScreen.GameOver)
                infoView.updateProgressLayout(2);
        }
    }

    /// <summary>
    /// Collects the current level's challenges whose MinTier to MaxTier range holds CurrentTier and
    /// whose type is not Avoidtype, then picks one at random. E.g. tier 2 accepts MinTier 1 with
    /// MaxTier 3, and rejects MinTier 3.
    /// </summary>
    ThemeInfo.Challenge GiveTieredChallenge(int CurrentTier, Gval.CHALLENGETYPE Avoidtype)
    {
        ThemeInfo.Challenge ReturnGoal;

        List<ThemeInfo.Challenge> TempGoals = new List<ThemeInfo.Challenge>();

        for (int i = 0, maxChallenges = ResLoad.instance.themeInfos[GlobalController.currentThemeIndexValue].levels[GlobalController.currentLevelIndexValue].Challenges.Length; i < maxChallenges; i++)
        {
            ThemeInfo.Challenge TempChallenge = ResLoad.instance.themeInfos[GlobalController.currentThemeIndexValue].levels[GlobalController.currentLevelIndexValue].Challenges[i];
            if (TempChallenge.MinTier <= CurrentTier && TempChallenge.MaxTier >= CurrentTier && TempChallenge.challengeType != Avoidtype)
            {
                int index = (int)TempChallenge.challengeType;
                // Indexes challengeInfos by the type's numeric value, unlike
                // returnCorrectTranslationString, which searches by type; this line depends on
                // that array being ordered by enum value.
                TempChallenge.stringId = ResLoad.instance.challengesInfoAsset.challengeInfos[index].stringId;
                TempGoals.Add(TempChallenge);
            }
         
            if (i == maxChallenges && TempGoals.Count == 0 || i == maxChallenges && TempGoals.Count == 1 && TempGoals[0].challengeType == Avoidtype)
            {
              
                TempChallenge = ResLoad.instance.themeInfos[GlobalController.currentThemeIndexValue].levels[GlobalController.currentLevelIndexValue].Challenges[0];
                int index = (int)TempChallenge.challengeType;
                TempChallenge.stringId = ResLoad.instance.challengesInfoAsset.challengeInfos[index].stringId;
                TempGoals.Add(TempChallenge);
            }
        }

        ThemeInfo.Challenge[] goalArray = TempGoals.ToArray();

        int randomIndex = 0;
        // With one match index 0 is used directly; with more, Random.Range(0, Length) picks any
        // index from 0 to Length - 1.
        if (goalArray.Length > 1)
        {
            randomIndex = UnityEngine.Random.Range(0, goalArray.Length);
        }
        if (goalArray.Length > 0)
        {
            ReturnGoal = goalArray[randomIndex];
        }
        else
        {
            // With no match, a fixed CollectKoin challenge built from literal arguments is
            // returned, its text found by type.
            ReturnGoal = new ThemeInfo.Challenge(Gval.GLOBALTYPE.None, ThemeInfo.THEME.NONE, 0, 0, 0, Gval.CHALLENGETYPE.CollectKoin, 10, 212, Loc.ID.loc_none, Gval.GLOBALTYPE.None, Gval.GLOBALTYPE.None, 0, 0, 5, 5, 0, 1000);
            ReturnGoal.stringId = returnCorrectTranslationString(ReturnGoal.challengeType);
        }

        return ReturnGoal;
    }

    /// <summary>
    /// Builds a goal target from the goal number. ComboCount uses bands of three: below 4 the
    /// target is count + 2 with reward 1, 4 to 6 gives count - 1 with reward 2, 7 to 9 gives count
    /// - 4 with reward 3, and from 10 count - 7 with reward 4; e.g. goal 5 gives 4 and reward 2.
    /// Other types get ceil(baseValue * count) with reward 0, e.g. 2.5 and 3 give 8.
    /// </summary>
    ThemeInfo.Challenge calcCorrectCompletionMax(ThemeInfo.Challenge chal, float baseValue, int currentGoalCount)
    {
        ThemeInfo.Challenge retChal = chal;
        if (chal.challengeType == Gval.CHALLENGETYPE.ComboCount)
        {
            // Only ComboCount goals have their score reset here.
            retChal.score = 0;
            if (currentGoalCount < 4)
            {
                retChal.completionMax = currentGoalCount + 2;
                retChal.challengeCompletionReward = 1;
            }
            else if (currentGoalCount < 7)
            {
                retChal.completionMax = currentGoalCount - 1;
                retChal.challengeCompletionReward = 2;
            }
            else if (currentGoalCount < 10)
            {
                retChal.completionMax = currentGoalCount - 4;
                retChal.challengeCompletionReward = 3;
            }
            else
            {
                retChal.completionMax = currentGoalCount - 7;
                retChal.challengeCompletionReward = 4;
            }
        }
        else
        {
            retChal.completionMax = Mathf.Ceil(baseValue * currentGoalCount);
            retChal.challengeCompletionReward = 0;
        }

        return retChal;
    }

    /// <summary>
    /// Takes 1-based ids and clears the level's stored goal array, so its next visit draws new
    /// random goals; returns silently when no record exists.
    /// </summary>
    public void setChallengesNotCompletedAndNotPopulated(int themeId, int levelId)
    {
        ResLoad.MapLevelChallengeSet mapLevelSet = findChallengeSet(themeId - 1, levelId - 1);
        if (mapLevelSet == null)
            return;

        mapLevelSet.challengeSet = null;
        saveToDatabase(mapLevelSet, true);
    }

    /// <summary>
    /// Builds an updateChallengeSet job for Settings.instance.currentUserID and hands it to
    /// executeAsync. update is false only from init, for records it has just created.
    /// </summary>
    void saveToDatabase(ResLoad.MapLevelChallengeSet chalSet, bool update)
    {
        DatabaseLegacy.Job job = DatabaseEscape.instance.updateChallengeSet(Settings.instance.currentUserID, chalSet, update);
        DatabaseEscape.instance.executeAsync(job);
    }

    /// <summary>
    /// Linear search for the first record whose 1-based ids equal the 0-based arguments plus one;
    /// e.g. (0, 4) matches themeId 1, levelId 5. Returns null when none matches.
    /// </summary>
    public ResLoad.MapLevelChallengeSet findChallengeSet(int themeIndex, int levelIndex)
    {
        for (int i = 0, count = DatabaseEscape.instance.listChallengeSets.Count; i < count; i++)
        {
            ResLoad.MapLevelChallengeSet temp = DatabaseEscape.instance.listChallengeSets[i];
            if (temp.themeId == themeIndex + 1 && temp.levelId == levelIndex + 1)
            {
                return temp;
            }
        }

        return null;
    }

    /// <summary>
    /// Takes 1-based ids. Levels below 5 report the current challenge as completed, move to the
    /// next id and save; level 5 and above, which hold boss records, are only saved.
    /// </summary>
    public void increaseLevelChallengeId(int themeID, int levelID)
    {
        ResLoad.MapLevelChallengeSet levelSet = findChallengeSet(themeID - 1, levelID - 1);

        if (levelSet == null)
            return;

        if (levelID < 5)
        {
            DatabaseEscape.instance.completeChallenge((ThemeInfo.THEME)themeID, (short)levelID, levelSet.challengeId);
            levelSet.challengeId++;
            saveToDatabase(levelSet, true);
            // The stored goals are cleared in memory after the save is issued, so the next visit
            // draws new goals.
            levelSet.challengeSet = null;
        }
        else
        {
            saveToDatabase(levelSet, true);
            levelSet.challengeSet = null;
        }
    }

    /// <summary>
    /// Like increaseLevelChallengeId, but sets the given challenge id directly and reports no
    /// completion; levels 5 and above keep their id.
    /// </summary>
    public void LEGACY_increaseLevelChallengeId(int themeID, int levelID, int challengeId)
    {
        ResLoad.MapLevelChallengeSet levelSet = findChallengeSet(themeID - 1, levelID - 1);

        if (levelSet == null)
            return;

        if (levelID < 5)
        {
            levelSet.challengeId = challengeId;
            saveToDatabase(levelSet, true);
            levelSet.challengeSet = null;
        }
        else
        {
            saveToDatabase(levelSet, true);
            levelSet.challengeSet = null;
        }


    }

    void activateCharacterDisplayGoalItems()
    {
        if (MenuPanels.instance.isPanelActive(Gval.MENUPANEL.GameOverPanel))
        {
        }
    }

    /// <summary>
    /// Counts the levels whose defence-mode challenge lies behind their current challenge and
    /// writes that total to the DestroyHunterBase achievement, then refreshes the map's hunters
    /// base model.
    /// </summary>
    public void LEGACY_checkDefenceModeCatapultStatus()
    {
        int catapultDestroyed = 0;
        for (int themeCount = ResLoad.instance.themeInfos.Length, themeIndex = 0; themeIndex < themeCount; themeIndex++)
        {
            int defenceModeChallengeIndex = 555;
            for (int levelCount = ResLoad.instance.themeInfos[themeIndex].levels.Length, levelIndex = 0; levelIndex < levelCount; levelIndex++)
            {
                defenceModeChallengeIndex = 555;
                ResLoad.MapLevelChallengeSet challengeSet = findChallengeSet(themeIndex, levelIndex);

                // Keeps the last settings index with defence mode; it is 0-based, so index 2 is
                // challenge 3.
                for (int settingCount = ResLoad.instance.themeInfos[themeIndex].levels[levelIndex].challengeBasedLevelSettings.Length, settingIndex = 0; settingIndex < settingCount; settingIndex++)
                {
                    if (ResLoad.instance.themeInfos[themeIndex].levels[levelIndex].challengeBasedLevelSettings[settingIndex].gameMode == GlobalController.GAMEMODE.GAMEMODE_DEFENCE)
                    {
                        defenceModeChallengeIndex = settingIndex;
                    }
                }
                // A level counts when its defence index is below challengeId - 1 and it is not a
                // boss; e.g. defence at index 2 with the record on challenge 4 gives 2 < 3.
                if (defenceModeChallengeIndex < challengeSet.challengeId  - 1 && challengeSet.challengeId < bossLevelChallengeId)
                {
                    catapultDestroyed++;
                }
            }
        }

        // Passes the total with true, unlike skipChallenge, which adds 1 with false.
        ScoreCounter.instance.updateAchievement(Gval.CHALLENGETYPE.DestroyHunterBase, catapultDestroyed, true);
        ProgressPanelsV2.instance.tableMap.updateHuntersBaseModel();

    }

    /// <summary>
    /// Recomputes a player level from the records and, when the stored player level is higher,
    /// unlocks levels and advances records to close the gap. The only return is false.
    /// </summary>
    public bool LEGACY_checkUpdateLevelUnlocksAndStarBasedOnPlayerLevel()
    {
        int themeCount = ResLoad.instance.themeInfos.Length;

        //Calculates up to the current level based on what has been completed.
        int playerLevel = 0;

        for (int i = 0; i < themeCount; i++ )
        {
            int levelCount = ResLoad.instance.themeInfos[i].levels.Length;

            for (int j = 0; j < levelCount; j++)
            {
                ResLoad.MapLevelChallengeSet mapSet = instance.returnChallengeSet(i, j);
                if (mapSet == null)
                    continue;
                //If we're on a boss level - determine the correct challengeId
                if (mapSet.challengeId >= bossLevelChallengeId && checkIfLevelOpen(ResLoad.instance.themeInfos[i].theme, (j + 1)))
                {
                    if (i + 1 < ResLoad.instance.themeInfos.Length && checkIfLevelOpen(ResLoad.instance.themeInfos[i + 1].theme, 1))
                    {
                        playerLevel += 1;
                    }
                }
                else if (mapSet.challengeId > 1 && checkIfLevelOpen(ResLoad.instance.themeInfos[i].theme, (j + 1)))
                {
                    // Open non-boss records add their finished challenges; e.g. challenge 4 adds
                    // 3.
                    playerLevel += (mapSet.challengeId - 1);
                }
            }
        }

        // Adds 1 for the starting level, so a player who has finished nothing computes to 1.
        playerLevel += 1;

        //Update levels by going through the ones that are supposed to be unlocked if the user is below the players level.
        if (playerLevel < ScoreCounter.instance.playerLevel.level)
        {
            checkAndUnlockLevels();

            // The gap to close; e.g. stored level 10 and computed 6 leave 4 to hand out.
            int updateAmount = ScoreCounter.instance.playerLevel.level - playerLevel;
            for (int count = ScoreCounter.instance.playerLevel.level, i = 0; i < count; i++)
            {
                for (int j = 0; j < themeCount; j++)
                {
                    for (int levelCount = ResLoad.instance.themeInfos[j].levels.Length, l = 0; l < levelCount; l++)
                    {
                        ResLoad.MapLevelChallengeSet mapSet = instance.returnChallengeSet(j, l);

                        // Boss records mark their theme's boss goal complete, use up one step of
                        // the gap, and re-check road blocks at the stored player level.
                        if (mapSet.challengeId >= bossLevelChallengeId)
                        {
                            LEGACY_setBossLevelGoalCompleted((ThemeInfo.THEME)(j + 1));
                            updateAmount--;
                            ResLoad.instance.checkRoadBlocks(ScoreCounter.instance.playerLevel.level);                            
                        }
                        // Records below challenge 6 advance by clamp(updateAmount - challengeId,
                        // 1, 7 - challengeId); e.g. a gap of 4 at challenge 1 gives clamp(3, 1, 6)
                        // = 3, moving the record to challenge 4 and leaving 1. Its stored goals
                        // are then cleared.
                        if (mapSet.challengeId < 6)
                        {
                            //We add 1-6 challenges at a time depending on what is needed to unlock correctly up to the currentchallenge. 
                            int challengeIdToAdd = Mathf.Clamp(updateAmount - mapSet.challengeId, 1, 7 - mapSet.challengeId);
                            LEGACY_increaseLevelChallengeId(j + 1, l + 1, mapSet.challengeId + challengeIdToAdd);
                            instance.setChallengesNotCompletedAndNotPopulated(j + 1, l + 1);
                            updateAmount -= challengeIdToAdd;
                        }



                        // Once the gap is used up, these breaks leave all three loops; the outer
                        // loop otherwise makes at most as many passes as the stored player level.
                        if (updateAmount <= 0)
                        {
                            break;
                        }
                    }
                    if (updateAmount <= 0)
                    {
                        break;
                    }
                }
                if (updateAmount <= 0)
                {
                    break;
                }
            } 
        }
        return false;
    }

    /// <summary>
    /// Unlocks each non-premium character whose threshold is at or below the player level;
    /// characters are not checked for an earlier unlock before the call.
    /// </summary>
    public void LEGACY_checkAllCharactersForProgressHasBeenUnlocked()
    {
        int characterCount = ResLoad.instance.CharacterAssets.characters.Length;

        for (int i = 0; i < characterCount; i++)
        {
            if (ResLoad.instance.CharacterAssets.characters[i].restrictionValues.unlock_challengesCompleted <= ScoreCounter.instance.playerLevel.level
                && !ResLoad.instance.CharacterAssets.characters[i].restrictionValues.premiumCharacter)
            {
                GloFu.unlockCharacterDataSave(ResLoad.instance.CharacterAssets.characters[i].myType, null);
            }
        }
    }

    /// <summary>
    /// Unlocks each boost whose first level's threshold is met and that is not yet unlocked, adding
    /// 5 uses; setting unlocked afterwards keeps a later call from granting those uses again.
    /// </summary>
    public void LEGACY_checkAllHelpersForProgressHasBeenUnlocked()
    {
        int helperCount = ResLoad.instance.generalBoostInfo.boosts.Length;

        for (int i = 0; i < helperCount; i++)
        {
            if (ResLoad.instance.generalBoostInfo.boosts[i].boostLevels[0].restrictionValues.unlock_challengesCompleted <= ScoreCounter.instance.playerLevel.level
                && !ResLoad.instance.generalBoostInfo.boosts[i].unlocked)
            {
                ResLoad.instance.generalBoostInfo.boosts[i].usesLeft += 5;
                GloFu.unlockHelperDataSave(ResLoad.instance.generalBoostInfo.boosts[i].myGlobalType, null);
                ResLoad.instance.generalBoostInfo.boosts[i].unlocked = true;
            }
        }
    }

    /// <summary>
    /// Reports whether the boss achievement for forest, wild west or arctic is completed; any other
    /// theme gives false.
    /// </summary>
    public bool checkBossLevelAlreadyCompleted(ThemeInfo.THEME themeId)
    {
        switch (themeId)
        {
            case ThemeInfo.THEME.FOREST:
                int forestIndexOnList = LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE.DefeatForestBoss);
                return ResLoad.instance.levelAchievements.achievements[forestIndexOnList].completed;
           case ThemeInfo.THEME.WILDWEST:
            int desertIndexOnList = LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE.DefeatDesertBoss);
            return ResLoad.instance.levelAchievements.achievements[desertIndexOnList].completed;
           case ThemeInfo.THEME.ARCTIC:
            int frozenIndexOnList = LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE.DefeatArcticBoss);
            return ResLoad.instance.levelAchievements.achievements[frozenIndexOnList].completed;
        }
        return false;
    }

    /// <summary>
    /// Marks the boss achievement of forest, wild west or arctic complete through
    /// markLevelGoalCompleted, only when it is found (not -1) and not already complete; other
    /// themes are ignored.
    /// </summary>
    public void LEGACY_setBossLevelGoalCompleted(ThemeInfo.THEME themeId)
    {
        switch (themeId)
        {
            case ThemeInfo.THEME.FOREST:
                int forestIndexOnList = LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE.DefeatForestBoss);
                if (forestIndexOnList != -1)
                {
                    if (!ResLoad.instance.levelAchievements.achievements[forestIndexOnList].completed)
                    {
                        ScoreCounter.instance.markLevelGoalCompleted(forestIndexOnList);
                    }
                }
                break;
            case ThemeInfo.THEME.WILDWEST:
                int desertIndexOnList = LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE.DefeatDesertBoss);
                if (desertIndexOnList != -1)
                {
                    if (!ResLoad.instance.levelAchievements.achievements[desertIndexOnList].completed)
                    {
                        ScoreCounter.instance.markLevelGoalCompleted(desertIndexOnList);
                    }
                }
                break;
            case ThemeInfo.THEME.ARCTIC:
                int frozenIndexOnList = LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE.DefeatArcticBoss);
                if (frozenIndexOnList != -1)
                {
                    if (!ResLoad.instance.levelAchievements.achievements[frozenIndexOnList].completed)
                    {
                        ScoreCounter.instance.markLevelGoalCompleted(frozenIndexOnList);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Index of the first level achievement with the given challenge type, or -1 when none has it.
    /// </summary>
    public int LEGACY_getCorrectLevelAchievementId(Gval.CHALLENGETYPE chalType)
    {
        for (int count = ResLoad.instance.levelAchievements.achievements.Length, i = 0; i < count; i++)
        {
            if (ResLoad.instance.levelAchievements.achievements[i].challengeType == chalType)
            {
                return i;
            }
        }

        return -1;
    }

}
