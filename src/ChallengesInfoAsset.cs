/*
 * An asset that pairs each challenge type with the localization ID of its text.
 */
using System;
using UnityEngine;

public class ChallengesInfoAsset : ScriptableObject
{
	[Serializable]
	public class ChallengeInfo
	{
		public Gval.CHALLENGETYPE challengeType;
		public Loc.ID stringId;
	}

	public ChallengeInfo[] challengeInfos;	// ordered by CHALLENGETYPE
}
