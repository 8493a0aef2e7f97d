// Stand-in for the Unity engine: AbstractEventData, the root of the UI event data classes.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }
}
