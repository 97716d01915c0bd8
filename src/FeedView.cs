using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The feed of client-event entries (NotificationObjects under FeedLayout) with its count badge.
/// </summary>
public class FeedView : MonoBehaviour
{
	public Transform FeedLayout;
	public Text countText;

	[System.NonSerialized]
	public NotificationObject openedNotificationObject;

	// Entries go at the end of a frame (destroyed), so the count follows them a frame later.
	void Update()
	{
		checkFeedCount();
	}

	public void checkFeedCount()
	{
		int count = FeedLayout.childCount;
		countText.text = count.ToString();
		countText.gameObject.SetActive(count > 0);
	}
}
