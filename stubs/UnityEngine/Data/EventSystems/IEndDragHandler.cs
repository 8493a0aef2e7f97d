// Stand-in for the Unity engine: the IEndDragHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
