// Stand-in for the Unity engine: the IPointerClickHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
