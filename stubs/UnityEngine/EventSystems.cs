// Stand-in for UnityEngine.EventSystems: the UI base behaviour and the click handler interface (the host delivers clicks, see Engine.Click).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class PointerEventData
	{
	}
}
