using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A feed entry or badge. A click on a feed entry makes it the feed's opened one (before its MouseDownMethodCall acts); a selfDestruct one then goes.
/// </summary>
public class NotificationObject : MonoBehaviour, IPointerClickHandler
{
	public Image indicationImage;
	public Text indicationText;
	public int eventId;
	public bool selfDestruct;

	public void OnPointerClick(PointerEventData eventData)
	{
		FeedView feed = ProgressPanelsV2.instance.FeedView;
		if (transform.parent == feed.FeedLayout)
			feed.openedNotificationObject = this;
		if (selfDestruct)
			Destroy(gameObject);
	}
}
