using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The goal entries (Prefabs/Menu/Templates/GoalTemplate: 0 progress, 1 done mark, 2 description with 0 its icon) of the
/// running challenge in an InfoView's goal slots. A level goal's entry opens the SkipGoalPanel for it (arg1: its achievement index).
/// </summary>
public class GoalUpdater : MonoBehaviour
{
	public static GoalUpdater instance;

	List<Transform> goals = new List<Transform>();
	RectTransform shownGoalView;
	bool previousInfoViewActive;

	void Awake()
	{
		instance = this;
	}

	// One entry per runtime goal in the goal view's slots (children 3 to 5).
	public void showGoals(RectTransform goalView)
	{
		delete();
		shownGoalView = goalView;
		List<ThemeInfo.Challenge> challenges = ScoreCounter.instance.currentRuntimeChallenges;
		for (int i = 0; i < 3 && i < challenges.Count; i++)
		{
			Transform goal = Instantiate(Resources.Load<RectTransform>("Prefabs/Menu/Templates/GoalTemplate"));
			goal.SetParent(goalView.GetChild(3 + i), false);
			goal.GetComponent<MouseDownMethodCall>().arg1 = Array.IndexOf(ResLoad.instance.levelAchievements.achievements, challenges[i]).ToString();
			setGoal(goal, challenges[i]);
			goals.Add(goal);
		}
		checkRestrictions();
	}

	void setGoal(Transform goal, ThemeInfo.Challenge challenge)
	{
		goal.GetChild(0).GetComponent<Text>().text = challenge.getProgress_goal();
		goal.GetChild(1).gameObject.SetActive(challenge.completed);
		goal.GetChild(2).GetComponent<Text>().text = challenge.getDescription_goal();
		goal.GetChild(2).GetChild(0).GetComponent<Image>().sprite = getCorrectGoalIcon(challenge);
	}

	public Sprite getCorrectGoalIcon(ThemeInfo.Challenge challenge)
	{
		return Resources.Load<Sprite>("Sprites/Goals/Goal_Icon_" + challenge.challengeType);
	}

	public Sprite getCorrectGoalIconCompleteAvailable(ThemeInfo.Challenge challenge)
	{
		return Resources.Load<Sprite>("Sprites/Goals/Goal_Icon_" + challenge.challengeType + "_Available");
	}

	// The goal view is hidden while the skip panel shows its goal.
	public void savePreviousInfoView()
	{
		previousInfoViewActive = shownGoalView.parent.gameObject.activeSelf;
		shownGoalView.parent.gameObject.SetActive(false);
	}

	public void restorePreviousLayoutAsActive()
	{
		shownGoalView.parent.gameObject.SetActive(previousInfoViewActive);
	}

	// Only a level goal not yet completed can be skipped.
	public void checkRestrictions()
	{
		goals.RemoveAll(goal => goal == null);
		foreach (Transform goal in goals)
		{
			MouseDownMethodCall click = goal.GetComponent<MouseDownMethodCall>();
			int index = int.Parse(click.arg1);
			click.enabled = index >= 0 && !ResLoad.instance.levelAchievements.achievements[index].completed;
		}
	}

	public void checkGoalIcon(int goalIndex)
	{
		foreach (Transform goal in goals)
			if (goal.GetComponent<MouseDownMethodCall>().arg1 == goalIndex.ToString())
				setGoal(goal, ResLoad.instance.levelAchievements.achievements[goalIndex]);
	}

	public void changeToSkipImage(Transform goalIcon)
	{
		goalIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Goals/Goal_Icon_Skip");
	}

	public void changeToGoalImage(Transform goalIcon, Sprite saved)
	{
		goalIcon.GetComponent<Image>().sprite = saved;
	}

	public void delete()
	{
		foreach (Transform goal in goals)
			if (goal != null)
				Destroy(goal.gameObject);
		goals.Clear();
	}
}
