// Stand-in for the Unity engine: the IBeginDragHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
