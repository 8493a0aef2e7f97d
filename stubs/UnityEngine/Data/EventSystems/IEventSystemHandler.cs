// Stand-in for the Unity engine: IEventSystemHandler, the base of the UI event interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
