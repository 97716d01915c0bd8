using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A level's thumbnail in LevelPanel; a click selects its level.
/// </summary>
public class LevelThumbnail : MonoBehaviour, IPointerClickHandler
{
	LevelPanel levelPanel;
	int levelIndex;

	public void setup(RectTransform levelPanelRect, int levelIndex)
	{
		levelPanel = levelPanelRect.GetComponent<LevelPanel>();
		this.levelIndex = levelIndex;
	}

	// A click during a slide changes nothing; otherwise the goal view shows the chosen level's goals.
	public void OnPointerClick(PointerEventData eventData)
	{
		if (levelPanel.progressPanels.animating)
			return;
		thumbnailClicked();
		levelPanel.progressPanels.infoView.updateGoals();
	}

	public void thumbnailClicked()
	{
		levelPanel.progressPanels.selectedLevelIndex = levelIndex;
		levelPanel.levelChanged(levelIndex);
	}
}
