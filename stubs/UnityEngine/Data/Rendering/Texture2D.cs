// Stand-in for the Unity engine: UnityEngine.Texture2D. Pixels are really stored, in the texture's
// format (one mip level), so what is written can be read back; nothing is uploaded to a GPU.
using Unity.Collections;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private readonly TextureFormat m_Format;
        private byte[] m_Data;

        /// <summary>Blank placeholder (Resources.Load): 0 x 0, RGBA32.</summary>
        internal Texture2D() : this(0, 0)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width;
            base.height = height;
            m_Format = textureFormat;
        }

        /// <summary>The raw pixel bytes, rows bottom first, allocated (all 0) on first use.</summary>
        private byte[] Data
        {
            get { return m_Data ?? (m_Data = new byte[width * height * BytesPerPixel(m_Format)]); }
        }

        /// <summary>A view on the raw data: writes through it change the texture, as in Unity.</summary>
        public NativeArray<T> GetRawTextureData<T>() where T : struct
        {
            return new NativeArray<T>(Data);
        }

        public Color32[] GetPixels32()
        {
            var pixels = new Color32[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Read(i);
            }
            return pixels;
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                Write(i, colors[i]);
            }
        }

        /// <summary>Would upload the pixels to the GPU; here they are already where readers look.</summary>
        public void Apply()
        {
        }

        private static int BytesPerPixel(TextureFormat format) => format == TextureFormat.RGB565 ? 2 : 4;

        private Color32 Read(int pixel)
        {
            byte[] data = Data;
            int i = pixel * BytesPerPixel(m_Format);
            if (m_Format == TextureFormat.RGB565)
            {
                int v = data[i] | (data[i + 1] << 8);
                return new Color32(Expand((v >> 11) & 31, 31), Expand((v >> 5) & 63, 63), Expand(v & 31, 31), 255);
            }
            return new Color32(data[i], data[i + 1], data[i + 2], data[i + 3]);
        }

        private void Write(int pixel, Color32 c)
        {
            byte[] data = Data;
            int i = pixel * BytesPerPixel(m_Format);
            if (m_Format == TextureFormat.RGB565)
            {
                int v = ((c.r >> 3) << 11) | ((c.g >> 2) << 5) | (c.b >> 3);
                data[i] = (byte)v;
                data[i + 1] = (byte)(v >> 8);
                return;
            }
            data[i] = c.r;
            data[i + 1] = c.g;
            data[i + 2] = c.b;
            data[i + 3] = c.a;
        }

        /// <summary>Scales an n-bit channel (0..max) to 0..255.</summary>
        private static byte Expand(int value, int max)
        {
            return (byte)((value * 255 + max / 2) / max);
        }
    }
}
