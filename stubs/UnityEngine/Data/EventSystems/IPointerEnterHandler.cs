// Stand-in for the Unity engine: the IPointerEnterHandler event interface (called directly by tests and by UI code).
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
