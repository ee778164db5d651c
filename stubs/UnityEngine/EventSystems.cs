// Stand-in for UnityEngine.EventSystems (Unity engine): pointer handlers, event data, event system and input modules.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    /// <summary>
    /// Empty here: unlike Unity, nothing raises pointer events for the handler interfaces.
    /// </summary>
    public class EventSystem : MonoBehaviour { }
    public class StandaloneInputModule : MonoBehaviour { }
    public class TouchInputModule : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }
}
