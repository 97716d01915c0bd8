using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The game's click component: hands (arg2, arg1) and its transform to the fox guide on target, else to foxGuide.instance.
/// </summary>
public class MouseDownMethodCall : MonoBehaviour, IPointerClickHandler
{
	public string arg1;
	public Loc.ID arg2;
	public GameObject target;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!enabled)
			return;
		foxGuide guide = target != null ? target.GetComponent<foxGuide>() : null;
		(guide != null ? guide : foxGuide.instance).foxGuideEventReceivedTarget(arg2, arg1, transform);
	}
}
