using UnityEngine;

/// <summary>
/// An indication on objects[0] (else on this object): its Animation (the bump-scale clip), if it has one, plays.
/// </summary>
public class NotificationIndicator : MonoBehaviour
{
	public enum NOTIFICATION_INDICATION_TYPE { BUMP_SCALE }

	public NOTIFICATION_INDICATION_TYPE myNotificationType;
	public Transform[] objects;

	public void TriggerIndicationEffect(string arg, string arg2)
	{
		Transform target = objects != null && objects.Length > 0 && objects[0] != null ? objects[0] : transform;
		Animation bump = target.GetComponent<Animation>();
		if (bump != null)
			bump.Play();
	}
}
