// Stand-in for the Unity engine: UnityEngine.Networking.DownloadHandler (receives a response body).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private volatile byte[] received;

        internal DownloadHandler()
        {
        }

        /// <summary>The body received so far (null before any arrived).</summary>
        public byte[] data => received;

        /// <summary>The body as UTF-8 text ("" when none arrived; a byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                byte[] d = received;
                if (d == null)
                {
                    return "";
                }
                int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(d, skip, d.Length - skip);
            }
        }

        public bool isDone { get; private set; }

        /// <summary>Called by UnityWebRequest when the whole body has arrived.</summary>
        internal void Receive(byte[] body)
        {
            received = body;
            isDone = true;
        }

        public void Dispose()
        {
        }
    }
}
