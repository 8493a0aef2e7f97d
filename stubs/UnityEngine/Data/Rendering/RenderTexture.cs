// Stand-in for the Unity engine: UnityEngine.RenderTexture (size and format as data; nothing renders into it).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private readonly int m_Depth;
        private readonly RenderTextureFormat m_Format;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            m_Depth = depth;
            m_Format = format;
        }

        public int depth => m_Depth;
        public RenderTextureFormat format => m_Format;

        /// <summary>A new render texture (no pool is kept here).</summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        /// <summary>Gives the texture back; without a pool it is simply destroyed.</summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                Destroy(temp);
            }
        }
    }
}
