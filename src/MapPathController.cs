using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map path: under path, child i is theme index i and its child j level j, with a Text of the level's stars.
/// </summary>
public class MapPathController : MonoBehaviour
{
	public Transform path;

	// A completed challenge id counts as that many stars; the boss as one.
	public void updateStarCount(ThemeInfo.THEME theme, int levelNumber, int challengeId)
	{
		int stars = challengeId == ChallengeUpdater.bossLevelChallengeId ? 1 : challengeId;
		path.GetChild((int)theme - 1).GetChild(levelNumber - 1).GetComponent<Text>().text = stars.ToString();
	}
}
