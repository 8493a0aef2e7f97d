// Stand-in for the Unity engine: UnityEngine.WaitForSeconds (scaled game time). The instance only
// holds the duration, so one cached instance can be yielded again and again.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
