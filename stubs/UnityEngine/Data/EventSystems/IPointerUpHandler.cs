// Stand-in for the Unity engine: the IPointerUpHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
