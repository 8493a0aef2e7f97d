// Stand-in for the Unity engine: the IBeginDragHandler event interface (the host's drag delivers it).
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
