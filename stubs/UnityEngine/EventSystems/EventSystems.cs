// Stand-in for Unity's event system: the pointer click and drag handlers and their event data (no input module sends events).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>How far the pointer moved since the last event, in pixels.</summary>
        public Vector2 delta;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
