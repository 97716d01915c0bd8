using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A feed entry or badge. A click makes it the feed's opened entry (before its MouseDownMethodCall acts); a selfDestruct one then goes.
/// </summary>
public class NotificationObject : MonoBehaviour, IPointerClickHandler
{
	public Image indicationImage;
	public Text indicationText;
	public int eventId;
	public bool selfDestruct;

	public void OnPointerClick(PointerEventData eventData)
	{
		ProgressPanelsV2.instance.FeedView.openedNotificationObject = this;
		if (selfDestruct)
			Destroy(gameObject);
	}
}
