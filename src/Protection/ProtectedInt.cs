/*
 * Wraps an int the same way: its four BitConverter bytes are kept only after
 * ProtetctedUtil.EncodeDecode and are decoded on every read. The ++ and -- operators decode,
 * adjust by one and store a newly encoded array.
 */
using UnityEngine;
using System;

namespace Protection
{
	[Serializable]
	public struct ProtectedInt
	{
		[SerializeField]
		private byte[] encodedValue;

		private int GetValue()
		{
			if (encodedValue != null)
			{
				byte[] result;
				ProtetctedUtil.EncodeDecode(ref encodedValue, out result);
				return System.BitConverter.ToInt32(result, 0);
			}

			return 0;
		}

		private void SetValue(int v)
		{
			var localresult = System.BitConverter.GetBytes(v);
			ProtetctedUtil.EncodeDecode(ref localresult, out encodedValue);
		}

		public ProtectedInt(int value)
		{
			var localresult = System.BitConverter.GetBytes(value);
			ProtetctedUtil.EncodeDecode(ref localresult, out encodedValue);
		}

		public static implicit operator ProtectedInt(int v)
		{
			return new ProtectedInt(v);
		}

		public static implicit operator int(ProtectedInt v)
		{
			return v.GetValue();
		}

		public static ProtectedInt operator ++(ProtectedInt v)
		{
			var tmp = v.GetValue() + 1;
			// v is the operand's copy, so SetValue replaces that copy's array and the returned
			// struct carries the new value.
			v.SetValue(tmp);
			return v;
		}

		public static ProtectedInt operator --(ProtectedInt v)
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
			// Only a four-byte result, the size of an Int32, replaces the stored bytes.
			if (data.Length == 4)
				encodedValue = data;
		}

		public string EncodeToString()
		{
			return ProtetctedUtil.SecureEncode(ref encodedValue);
		}
	}
}
