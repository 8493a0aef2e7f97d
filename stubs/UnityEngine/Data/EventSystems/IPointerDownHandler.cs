// Stand-in for the Unity engine: the IPointerDownHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
