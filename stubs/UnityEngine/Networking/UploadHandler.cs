// Stand-in for the Unity engine: UnityEngine.Networking.UploadHandler (the body a request sends).
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        private protected byte[] payload;

        internal UploadHandler()
        {
        }

        public byte[] data => payload;

        /// <summary>Content-Type sent with the body when the request sets none; application/octet-stream by default.</summary>
        public string contentType { get; set; } = "application/octet-stream";

        public void Dispose()
        {
        }
    }
}
