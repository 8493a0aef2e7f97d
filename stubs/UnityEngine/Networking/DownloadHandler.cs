// Stand-in for the Unity engine: UnityEngine.Networking.DownloadHandler (receives a response body).
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private volatile byte[] received;

        internal DownloadHandler()
        {
        }

        /// <summary>The body as UTF-8 text ("" when none arrived; a byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                byte[] d = received;
                return d == null ? "" : TextAsset.Decode(d);
            }
        }

        /// <summary>Called by UnityWebRequest when the whole body has arrived.</summary>
        internal void Receive(byte[] body)
        {
            received = body;
        }
    }
}
