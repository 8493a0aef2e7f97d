// Stand-in for the Unity engine: EventTriggerType, the events an EventTrigger entry answers (Unity's
// numbers; only the drag's begin and end here).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        BeginDrag = 13,
        EndDrag = 14
    }
}
