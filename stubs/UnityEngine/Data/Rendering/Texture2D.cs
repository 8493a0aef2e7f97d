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

        public TextureFormat format => m_Format;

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

        public Color GetPixel(int x, int y)
        {
            return Read(Index(x, y));
        }

        public void SetPixel(int x, int y, Color color)
        {
            Write(Index(x, y), color);
        }

        public Color[] GetPixels()
        {
            var pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Read(i);
            }
            return pixels;
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                Write(i, colors[i]);
            }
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

        /// <summary>Wrap mode clamps coordinates outside the texture, else they repeat.</summary>
        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            else
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            return y * width + x;
        }

        private static int BytesPerPixel(TextureFormat format)
        {
            switch (format)
            {
                case TextureFormat.Alpha8: return 1;
                case TextureFormat.ARGB4444:
                case TextureFormat.RGB565: return 2;
                case TextureFormat.RGB24: return 3;
                default: return 4;
            }
        }

        private Color32 Read(int pixel)
        {
            byte[] data = Data;
            int i = pixel * BytesPerPixel(m_Format);
            switch (m_Format)
            {
                case TextureFormat.Alpha8:
                    return new Color32(255, 255, 255, data[i]);
                case TextureFormat.RGB565:
                {
                    int v = data[i] | (data[i + 1] << 8);
                    return new Color32(Expand((v >> 11) & 31, 31), Expand((v >> 5) & 63, 63), Expand(v & 31, 31), 255);
                }
                case TextureFormat.ARGB4444:
                {
                    int v = data[i] | (data[i + 1] << 8);
                    return new Color32(Expand((v >> 8) & 15, 15), Expand((v >> 4) & 15, 15), Expand(v & 15, 15), Expand((v >> 12) & 15, 15));
                }
                case TextureFormat.RGB24:
                    return new Color32(data[i], data[i + 1], data[i + 2], 255);
                case TextureFormat.ARGB32:
                    return new Color32(data[i + 1], data[i + 2], data[i + 3], data[i]);
                default:
                    return new Color32(data[i], data[i + 1], data[i + 2], data[i + 3]);
            }
        }

        private void Write(int pixel, Color32 c)
        {
            byte[] data = Data;
            int i = pixel * BytesPerPixel(m_Format);
            switch (m_Format)
            {
                case TextureFormat.Alpha8:
                    data[i] = c.a;
                    break;
                case TextureFormat.RGB565:
                {
                    int v = ((c.r >> 3) << 11) | ((c.g >> 2) << 5) | (c.b >> 3);
                    data[i] = (byte)v;
                    data[i + 1] = (byte)(v >> 8);
                    break;
                }
                case TextureFormat.ARGB4444:
                {
                    int v = ((c.a >> 4) << 12) | ((c.r >> 4) << 8) | ((c.g >> 4) << 4) | (c.b >> 4);
                    data[i] = (byte)v;
                    data[i + 1] = (byte)(v >> 8);
                    break;
                }
                case TextureFormat.RGB24:
                    data[i] = c.r;
                    data[i + 1] = c.g;
                    data[i + 2] = c.b;
                    break;
                case TextureFormat.ARGB32:
                    data[i] = c.a;
                    data[i + 1] = c.r;
                    data[i + 2] = c.g;
                    data[i + 3] = c.b;
                    break;
                default:
                    data[i] = c.r;
                    data[i + 1] = c.g;
                    data[i + 2] = c.b;
                    data[i + 3] = c.a;
                    break;
            }
        }

        /// <summary>Scales an n-bit channel (0..max) to 0..255.</summary>
        private static byte Expand(int value, int max)
        {
            return (byte)((value * 255 + max / 2) / max);
        }
    }
}
