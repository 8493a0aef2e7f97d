// Stand-in for the Unity engine: the IEndDragHandler event interface (the host's drag delivers it).
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
