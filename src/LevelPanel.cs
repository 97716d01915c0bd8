/*
 * Builds and updates the level-selection panel for the theme chosen in the shared ProgressPanelsV2
 * object. loadLevelThumbnails rebuilds one thumbnail per level of that theme and then clicks the
 * thumbnail at the stored level index. levelChanged enlarges the chosen thumbnail, shows its menu
 * name and fills the star images from DatabaseEscape's challenge list, but does nothing while the
 * progress panels are animating.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelPanel : MonoBehaviour 
{
	public ProgressPanelsV2 progressPanels;

	public RectTransform levelThumbnailLayoutter;

	public RectTransform levelThumbnailPrefab;

	public Text levelText;

	public RectTransform starsLayouter;

	//**********************************************************************************************
	
    private Transform _transform;
	//**********************************************************************************************
	
    void Awake ()
	{
		this._transform = transform;
	}

	void Start()
    {

	}

	//**********************************************************************************************

	public void loadLevelThumbnails()
	{
		ThemeInfo selectedTheme = ResLoad.instance.themeInfos[this.progressPanels.selectedThemeIndex];
		//Destroy any exsiting
		for(int thumbChild = this.levelThumbnailLayoutter.childCount - 1; thumbChild >= 0; thumbChild--)
		{
			Transform child = this.levelThumbnailLayoutter.GetChild(thumbChild);
			// Detaching first removes the child from childCount at once, because Destroy only
			// takes effect at the end of the frame; without it the old thumbnails would still hold
			// the indexes read below.
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		for (int level = 0; level < selectedTheme.levels.Length; level++)
		{
			Transform newLevelThumbnailTransform = Instantiate(this.levelThumbnailPrefab);
			LevelThumbnail levelThumbnail = newLevelThumbnailTransform.GetComponent<LevelThumbnail>();
			// Each thumbnail gets this panel's RectTransform and its zero-based level index.
			levelThumbnail.setup(this._transform.GetComponent<RectTransform>(), level);


			// worldPositionStays is false, so the prefab keeps its local layout values under the
			// layout container.
			newLevelThumbnailTransform.SetParent(this.levelThumbnailLayoutter, false);
		}

		// selectedLevelIndex must be below the theme's level count, or GetChild throws.
		this.levelThumbnailLayoutter.GetChild(this.progressPanels.selectedLevelIndex).GetComponent<LevelThumbnail>().thumbnailClicked();
	} // loadLevelThumbnails

	//**********************************************************************************************
	/// <summary>
	/// Call when a new level is chosen.  Enlarges its thumbnail, shows its name and fills the stars 
	/// from the completed challenges
	/// </summary>
	/// <param name="levelIndex"></param>
	public void levelChanged(int levelIndex)
	{
		if (this.progressPanels.animating)
		{
			return;
		}

		for (int i = 0; i < this.levelThumbnailLayoutter.childCount; i++)
		{
			if (i == levelIndex)
			{
				this.levelThumbnailLayoutter.GetChild(i).localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				this.levelThumbnailLayoutter.GetChild(i).localScale = new Vector3(0.7f, 0.7f, 0.7f);
			}
		}

		this.levelText.text = ResLoad.instance.themeInfos[this.progressPanels.selectedThemeIndex].levels[levelIndex].menuName;

		List<DatabaseEscape.ChallengeValues> challengeValues = new List<DatabaseEscape.ChallengeValues>(0);
		// The key pairs the theme with selectedLevelIndex plus one, not with levelIndex.
		DatabaseEscape.instance.dictChallenges.TryGetValue(new KeyValuePair<ThemeInfo.THEME, short>(ResLoad.instance.themeInfos[this.progressPanels.selectedThemeIndex].theme, (short)(this.progressPanels.selectedLevelIndex + 1)), out challengeValues);
		// TryGetValue leaves challengeValues null when the key is missing, so that case counts as
		// zero stars.
		int stars = challengeValues != null ? challengeValues.Count : 0;
		for (int i = 0; i <= this.starsLayouter.childCount - 1; i++)
		{
			// Each star stands for five challenges: with 12 challenges and three stars, the first
			// two get full sprites (12 to 7 to 2), the third gets Part2 and any later star gets
			// Part0.
			if (stars >= 5)
			{
				this.starsLayouter.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Menu/UI_Award_GoldenStar2");
				stars -= 5;
			}
			else
			{ 
				this.starsLayouter.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Format("Sprites/Menu/UI_Award_GoldenStar2_Part{0}", stars));
				stars = 0;
			}
		}
	} // levelChanged	
}
