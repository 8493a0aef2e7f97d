// Stand-in for the Unity engine: the IDragHandler event interface (the host's drag delivers it).
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
