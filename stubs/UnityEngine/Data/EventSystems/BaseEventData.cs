// Stand-in for the Unity engine: BaseEventData (an event of an EventSystem, which nothing here asks about).
namespace UnityEngine.EventSystems
{
    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
