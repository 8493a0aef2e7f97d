// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequestAsyncOperation (done when
// the request's response has arrived or it failed).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }
}
