// Stand-in for the Unity engine: the IDragHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
