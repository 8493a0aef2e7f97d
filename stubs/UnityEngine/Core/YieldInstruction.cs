// Stand-in for the Unity engine: UnityEngine.YieldInstruction, the base of what coroutines yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
