// Stand-in for Unity's event system: the pointer click handler and its event data (no input module sends events).
namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
