/*
 * Tracks the hunter-base destruction challenge by showing, hiding and destroying an ordered array
 * of target objects, using the challenge score from ScoreCounter as the index of the next target.
 * hitBase destroys that target, adds one to the score and flags the base held by
 * ProgressPanelsV2's table map once the challenge completes. baseCurrentModelState matches target
 * visibility to the score once per enable cycle. When re-enabled in the menu,
 * checkIfBaseIsDestroyed consumes the flag, sends a guide event and disables the component.
 */
using System;
using UnityEngine;

public class Hunters_base : MonoBehaviour
{
	[System.NonSerialized]
	public bool statusUpdated;


	[System.NonSerialized]
	public bool baseIsJustDestroyed;


	[Tooltip("Top one gets taken out first")]
	public Transform[] targets;

	public GameObject groundQuad;

	private void Start()
	{
		baseCurrentModelState();
	}

	private void OnDisable()
	{
		// Clearing the guard lets the next OnEnable resync target visibility to the score.
		statusUpdated = false;
	}

	private void OnEnable()
	{
		if (GloFu.inMenu)
		{
			if (ScoreCounter.instance != null)
			{
				baseCurrentModelState();
				if (groundQuad != null)
				{
					Destroy(groundQuad);
				}
				checkIfBaseIsDestroyed();
			}
		}
	}

	public void checkIfBaseIsDestroyed()
	{
		ThemeInfo.Challenge achievement = ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase);
		// The flag is read from the base held by the table map, which is also the one hitBase
		// sets, not necessarily this component.
		if (achievement.completed && ProgressPanelsV2.instance.tableMap.huntersBase.GetComponent<Hunters_base>().baseIsJustDestroyed)
		{
			ProgressPanelsV2.instance.tableMap.huntersBase.GetComponent<Hunters_base>().baseIsJustDestroyed = false;
			foxGuide.instance.foxGuideEventReceivedTarget(Loc.ID.event_vault_explosion, string.Empty, null);
			enabled = false;
		}
	}

	public void baseCurrentModelState()
	{
		if (statusUpdated)
		{
			return;
		}
		ThemeInfo.Challenge achievement = ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase);
		// Targets up to score minus one are hidden and the rest shown; a score of 2 gives 1,
		// hiding targets 0 and 1, and a score of 0 gives -1, showing every target.
		var lastHiddenIndex = (int)achievement.score - 1;
		if (achievement.challengeType == Gval.CHALLENGETYPE.DestroyHunterBase)
		{
			for (int i = 0; i < targets.Length; i++)
			{
				if (i > lastHiddenIndex)
				{
					targets[i].gameObject.SetActive(true);
				}
				else
				{
					targets[i].gameObject.SetActive(false);
				}
			}
		}
		statusUpdated = true;
	}

	public void hitBase()
	{
		ThemeInfo.Challenge achievement = ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase);
		var targetIndex = (int)achievement.score;
		// The score is clamped into the array bounds, so a score of 5 with three targets still
		// picks index 2.
		if (targetIndex < 0)
		{
			targetIndex = 0;
		}
		if (targetIndex > targets.Length - 1)
		{
			targetIndex = targets.Length - 1;
		}
		ScoreCounter.instance.updateAchievement(Gval.CHALLENGETYPE.DestroyHunterBase, 1f, false);
		achievement = ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase);
		Instantiate(ResLoad.instance.effAssets.BigboomEffect, targets[targetIndex].position, Quaternion.Euler(-90f, 0f, 0f));
		GloFu.playAudioInSpot(targets[targetIndex].position, ResLoad.instance.returnAudioFile(ResLoad.SOUNDEFFCLIPS.game_effect_exprockhit), 1f);
		Destroy(targets[targetIndex].gameObject);
		NotificationEventDispatcher.instance.AddEventToNotificationEventList(Loc.ID.event_clientside, transform, "6", "-555");
		if (achievement.completed)
		{
			ProgressPanelsV2.instance.tableMap.huntersBase.GetComponent<Hunters_base>().baseIsJustDestroyed = true;
		}
		baseCurrentModelState();
	}

	public Vector3 getNextTargetPosition()
	{
		ThemeInfo.Challenge achievement = ScoreCounter.instance.getAchievement(Gval.CHALLENGETYPE.DestroyHunterBase);
		var targetIndex = (int)achievement.score;
		if (targetIndex < 0)
		{
			targetIndex = 0;
		}
		if (targetIndex > targets.Length - 1)
		{
			targetIndex = targets.Length - 1;
		}
		return targets[targetIndex].position;
	}
}
