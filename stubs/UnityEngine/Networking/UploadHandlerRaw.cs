// Stand-in for the Unity engine: UnityEngine.Networking.UploadHandlerRaw (sends a byte array as it is).
namespace UnityEngine.Networking
{
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }
}
