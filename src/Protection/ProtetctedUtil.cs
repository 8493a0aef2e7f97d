using System;

namespace Protection
{
	/// <summary>
	/// The byte transform behind the protected values and the save data. Each byte is XORed with
	/// a key byte that depends only on its position in the array, so running the transform twice
	/// gives the input back: the same call encodes and decodes. No key byte is zero, so every
	/// stored byte differs from the plain one and neither keys nor values stay readable.
	/// SecureEncode and SecureDecode carry already transformed bytes as Base64 text.
	/// </summary>
	public static class ProtetctedUtil
	{
		/// <summary>
		/// Writes the transformed bytes to a new array and leaves src untouched.
		/// </summary>
		public static void EncodeDecode(ref byte[] src, out byte[] dst)
		{
			dst = new byte[src.Length];
			for (int i = 0; i < src.Length; i++)
			{
				dst[i] = (byte) (src[i] ^ KeyByte(i));
			}
		}

		public static void EncodeDecodeInplace(ref byte[] data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				data[i] ^= KeyByte(i);
			}
		}

		/// <summary>
		/// Base64 of the bytes as given; SecureDecode returns them unchanged.
		/// </summary>
		public static string SecureEncode(ref byte[] data)
		{
			return Convert.ToBase64String(data);
		}

		public static byte[] SecureDecode(string text)
		{
			return Convert.FromBase64String(text);
		}

		/// <summary>
		/// Key stream: the top byte of an integer mix of the position, with the lowest bit set so
		/// that it is never zero. Part of the save format: changing it makes old saves unreadable.
		/// </summary>
		private static byte KeyByte(int position)
		{
			unchecked
			{
				uint x = (uint) position * 0x9E3779B1u + 0x6A09E667u;
				x ^= x >> 16;
				x *= 0x85EBCA6Bu;
				x ^= x >> 13;
				return (byte) ((x >> 24) | 1u);
			}
		}
	}
}
