// Stand-in for the Unity engine: a minimal PNG encoder (8-bit RGBA, no filtering, zlib
// compressed) used by ImageConversion.EncodeToPNG and ScreenCapture.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Encodes Color32 pixels, given bottom row first, as an 8-bit RGBA PNG. It reads the rows
    /// backwards so the image is written top row first, with filter byte zero on each row. The rows
    /// are zlib-compressed into one IDAT chunk placed between IHDR and IEND. Each chunk ends with a
    /// CRC-32 over its type and data. pixels must hold at least width times height entries.
    /// </summary>
    internal static class PngWriter
    {
        private static readonly uint[] crcTable = MakeCrcTable();

        /// <summary>PNG of width x height pixels given bottom row first (Unity's pixel order).</summary>
        public static byte[] Encode(Color32[] pixels, int width, int height)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    row[0] = 0; // filter type: none
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        int o = 1 + x * 4;
                        row[o] = c.r;
                        row[o + 1] = c.g;
                        row[o + 2] = c.b;
                        row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = 6; // colour type: RGBA
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBigEndian(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, data);
            byte[] crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc ^ 0xFFFFFFFFu);
            s.Write(crcBytes, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
