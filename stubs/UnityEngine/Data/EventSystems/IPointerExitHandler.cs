// Stand-in for the Unity engine: the IPointerExitHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
