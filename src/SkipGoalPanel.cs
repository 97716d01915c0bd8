/*
 * Shows a panel for skipping one level goal by paying diamonds. The static goalToSkip must be set
 * before init, which copies that goal's text, icon, progress and fill into the template and stores
 * skipPrice for skipGoal to charge. show saves GoalUpdater's view and closeMe restores it, so the
 * two run as a pair.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkipGoalPanel : MenuPanelBase 
{
	[System.NonSerialized]
	public static int goalToSkip;
	public RectTransform goalTemplate;
	public RectTransform skipButton;
	int skipPrice;

	public override void init ()
	{
		// Template children are reached by index: child 3 holds the description with the icon as
		// its first child, and child 0 holds the fill image with the progress text as its first
		// child.
		goalTemplate.GetChild(3).GetComponent<LocalizationUIElement>().text = ResLoad.instance.levelAchievements.achievements[goalToSkip].getDescription_goal();
		goalTemplate.GetChild(0).GetComponent<RawImage>().material.SetFloat("_fillAmount", ResLoad.instance.levelAchievements.achievements[goalToSkip].getFillAmount_goal());
		goalTemplate.GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = ResLoad.instance.levelAchievements.achievements[goalToSkip].getProgress_goal();
		goalTemplate.GetChild(3).GetChild(0).GetComponent<Image>().sprite = GoalUpdater.instance.getCorrectGoalIcon(ResLoad.instance.levelAchievements.achievements[goalToSkip]);
		// The price scales with the unfinished share and is truncated: extra1 100 at fill 0.25
		// gives 75, and at fill 0.999 gives 0.
		skipPrice = (int) (ResLoad.instance.levelAchievements.achievements[goalToSkip].extra1 * (1f -ResLoad.instance.levelAchievements.achievements[goalToSkip].getFillAmount_goal()));
		skipButton.GetChild(0).GetComponent<LocalizationUIElement>().text = skipPrice.ToString();
		skipButton.GetComponent<MouseDownMethodCall>().arg1 = goalToSkip.ToString();
	}
		
	public override void show()
	{
		animatedMenuElement.showAnimated ();
		GoalUpdater.instance.savePreviousInfoView ();
	}

	protected override void closeMe()
	{
		animatedMenuElement.hideAnimated ();
		GoalUpdater.instance.restorePreviousLayoutAsActive ();
		GoalUpdater.instance.checkRestrictions ();
	}

	protected override void destroyed()
	{
		int completedGoals = 0;
		List<int> levelGoals = new List<int> ();
		ScoreCounter.instance.getLevelGoals (ThemeInfo.THEME.NONE, 0, (short)(ScoreCounter.instance.playerLevel.level), Gval.GLOBALTYPE.None, false, levelGoals);
		for (int i = 0; i < levelGoals.Count; i++) 
		{
			if (ResLoad.instance.levelAchievements.achievements [levelGoals [i]].isCompleted_goal)
				completedGoals++;
		}
		// With 30 achievements this is 10; an empty goal list also counts as all completed, since
		// 0 equals 0.
		int rewardSlotCounter = ResLoad.instance.levelAchievements.achievements.Length / 3;
		if (ScoreCounter.instance.playerLevel.level < rewardSlotCounter && completedGoals == levelGoals.Count)
		{
			//hide all goals
			ProgressPanelsV2.instance.menuScreens [(int)ProgressPanelsV2.MenuScreen.CharacterSelect].shownElements [2].hideImmediate ();
		}
	}

	public void skipGoal(int goalIndex)
	{
		// Nothing below runs unless payment succeeds, and the price charged is the one from the
		// latest init.
		if (ScoreCounter.instance.payWithDiamonds(skipPrice)) 
		{
			Settings.saveSettingsUserAsync();
			ProgressPanelsV2.instance.updateDiamondValue ();
			ScoreCounter.instance.markLevelGoalCompleted (goalIndex);
			ScoreCounter.instance.checkPossibleUnlocks (goalIndex, true);
			GoalUpdater.instance.checkRestrictions ();
			GoalUpdater.instance.checkGoalIcon (goalIndex);
			MenuPanels.instance.closeLastPanel ();
		}
	}
}
