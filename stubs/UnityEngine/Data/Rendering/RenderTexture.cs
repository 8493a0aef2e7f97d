// Stand-in for the Unity engine: UnityEngine.RenderTexture (its size as data; nothing renders into
// it, so depth buffer and format are not kept).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
        }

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
