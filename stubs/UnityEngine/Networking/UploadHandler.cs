// Stand-in for the Unity engine: UnityEngine.Networking.UploadHandler (the body a request sends).
namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        private protected byte[] payload;

        internal UploadHandler()
        {
        }

        public byte[] data => payload;
    }
}
