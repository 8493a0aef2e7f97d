/*
 * Holds a float only as an encoded copy of its four BitConverter bytes. The bytes pass through
 * ProtetctedUtil.EncodeDecode when stored and again on every read, and the struct converts
 * implicitly to and from float. The encoded bytes can also be exported and imported as a string
 * through ProtetctedUtil.SecureEncode and SecureDecode.
 */
using UnityEngine;
using System;

namespace Protection
{
	[Serializable]
	public struct ProtectedFloat
	{
		[SerializeField]
		private byte[] encodedValue;

		private float GetValue()
		{
			// A default struct has no array yet and reads as 0.
			if (encodedValue != null)
			{
				byte[] result = null;
				ProtetctedUtil.EncodeDecode(ref encodedValue, out result);
				return System.BitConverter.ToSingle(result, 0);
			}

			return 0;
		}

		private void SetValue(float v)
		{
			var localresult = System.BitConverter.GetBytes(v);
			ProtetctedUtil.EncodeDecode(ref localresult, out encodedValue);
		}

		public ProtectedFloat(float value)
		{
			var localresult = System.BitConverter.GetBytes(value);
			ProtetctedUtil.EncodeDecode(ref localresult, out encodedValue);
		}

		public static implicit operator ProtectedFloat(float v)
		{
			return new ProtectedFloat(v);
		}

		public static implicit operator float(ProtectedFloat v)
		{
			return v.GetValue();
		}

		public static ProtectedFloat operator ++(ProtectedFloat v)
		{
			var tmp = v.GetValue() + 1;
			v.SetValue(tmp);
			return v;
		}

		public static ProtectedFloat operator --(ProtectedFloat v)
		{
			var tmp = v.GetValue() - 1;
			v.SetValue(tmp);
			return v;
		}

		public override string ToString()
		{
			return GetValue().ToString();
		}

		public void DecodeFromString(string value)
		{
			var data = ProtetctedUtil.SecureDecode(value);
			// Decoded data of any length other than four bytes is ignored, so the previous value
			// stays.
			if (data.Length == 4)
				encodedValue = data;
		}

		public string EncodeToString()
		{
			return ProtetctedUtil.SecureEncode(ref encodedValue);
		}
	}
}
