// Stand-in for Unity's UI event system: pointer and drag handler interfaces, PointerEventData and EventTrigger.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
    }

    // Its scene-wired entries are `call` commands of the host; here it is only a component to enable or disable.
    public class EventTrigger : MonoBehaviour
    {
    }
}
