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

	public void OnPointerClick(PointerEventData eventData)
	{
		thumbnailClicked();
	}

	public void thumbnailClicked()
	{
		levelPanel.progressPanels.selectedLevelIndex = levelIndex;
		levelPanel.levelChanged(levelIndex);
	}
}
