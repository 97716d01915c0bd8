using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge's goal view, filled by ChallengeUpdater and GoalUpdater. goalView's children: 0 title and 1 status (Text),
/// 2 progress, 3-5 goal slots, 6 level up, 7 reward, 8 stars, 9 skip (Button: the challenge for diamonds), 10 continue (Button).
/// </summary>
public class InfoView : MonoBehaviour
{
	public RectTransform goalView;

	void Start()
	{
		goalView.GetChild(9).GetComponent<Button>().onClick.AddListener(skipClicked);
		goalView.GetChild(10).GetComponent<Button>().onClick.AddListener(() => ChallengeUpdater.instance.continueGame());
	}

	void skipClicked()
	{
		ChallengeUpdater.instance.skipChallenge(goalView, true);
		Settings.saveSettingsUserAsync();
		ProgressPanelsV2.instance.updateDiamondValue();
		if (ProgressPanelsV2.instance.currentMenuScreen != ProgressPanelsV2.MenuScreen.GameOver)
			updateGoals();
	}

	// The selected level's challenge: title, status and goals.
	public void updateGoals()
	{
		GlobalController.currentThemeIndexValue = ProgressPanelsV2.instance.selectedThemeIndex;
		GlobalController.currentLevelIndexValue = ProgressPanelsV2.instance.selectedLevelIndex;
		goalView.GetChild(9).gameObject.SetActive(true);
		ChallengeUpdater.instance.initChallengeData(goalView);
		GoalUpdater.instance.showGoals(goalView);
	}

	Text text(int child)
	{
		return goalView.GetChild(child).GetComponent<Text>();
	}

	public void updateChallengeStatus(string challengeTitle)
	{
		text(0).text = challengeTitle;
	}

	public void updateChallengeStatus(int goalCount, string label, bool singleRun)
	{
		text(1).text = goalCount + " " + label;
	}

	public void showAllGoalsDone()
	{
		showResult(Loc.ID.ui_text_completed);
	}

	public void showEventPassed()
	{
		showResult(Loc.ID.goal_dailyevent_passed);
	}

	// No challenge left: its title replaces the last one shown, nothing to skip.
	void showResult(Loc.ID title)
	{
		text(0).text = Loc.getString(title);
		text(1).text = string.Empty;
		goalView.GetChild(9).gameObject.SetActive(false);
	}

	// 0: challenge one still in progress after a run, 1: all goals done (level up next), 2: goals left after a run.
	public void updateProgressLayout(int state)
	{
		goalView.GetChild(2).gameObject.SetActive(state == 0);
		goalView.GetChild(6).gameObject.SetActive(state == 1);
		goalView.GetChild(9).gameObject.SetActive(state != 1);
		goalView.GetChild(10).gameObject.SetActive(true);
	}
}
