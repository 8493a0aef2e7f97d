/*
 * Keeps typed preference values in a static in-memory dictionary. Each setter turns the value into
 * bytes, encodes both the UTF-8 key and those bytes with ProtetctedUtil.EncodeDecodeInplace, and
 * stores them with a type tag. Getters encode the key the same way and look it up, returning the
 * default when the key is absent or was stored under a different type. SaveToByteArray and
 * LoadFromByteArray move the whole dictionary to and from a flat byte array, and loading first
 * clears everything stored.
 */
using System.Collections.Generic;


namespace Protection
{
	public sealed class ProtectedPlayerPrefs
	{
		private enum DataTypes
		{
			Bool,
			Int,
			Long,
			Float,
			Double,
			String,
			UNKNOWN
		}

		private struct ObjectData
		{
			public DataTypes type;
			public byte[] values;
		}

		/// <summary>
		/// Every call builds a new key array, so lookups can find existing entries only through the
		/// element comparer passed here.
		/// </summary>
		private static Dictionary<byte[], ObjectData> datas = new Dictionary<byte[], ObjectData>(new ArrayEqualityComparer<byte>());

		/// <summary>
		/// Shared buffer reused by SaveToByteArray and cleared at the start of each save.
		/// </summary>
		private static List<byte> stream = new List<byte>(65535);

		/// <summary>
		/// Maps a CLR type to the tag stored with each entry. GetValue compares tags, so an entry
		/// set with SetInt is not returned by GetFloat.
		/// </summary>
		private static DataTypes GetDataType(System.Type type)
		{
			if (typeof(bool) == type)
			{
				return DataTypes.Bool;
			}

			if (typeof(int) == type)
			{
				return DataTypes.Int;
			}

			if (typeof(long) == type)
			{
				return DataTypes.Long;
			}

			if (typeof(float) == type)
			{
				return DataTypes.Float;
			}

			if (typeof(double) == type)
			{
				return DataTypes.Double;
			}

			if (typeof(string) == type)
			{
				return DataTypes.String;
			}

			return DataTypes.UNKNOWN;
		}

		private static void SetValue(ref string key, DataTypes type, byte[] source)
		{
			byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			// The key is encoded before use, so the dictionary holds encoded forms rather than the
			// caller's strings.
			ProtetctedUtil.EncodeDecodeInplace(ref keyBytes);
			ProtetctedUtil.EncodeDecodeInplace(ref source);

			ObjectData data = new ObjectData() {type = type, values = source};

			// An existing key is overwritten, so a key keeps only its latest value and type.
			if (datas.ContainsKey(keyBytes))
			{
				datas[keyBytes] = data;
			}
			else
			{
				datas.Add(keyBytes, data);
			}
		}

		private static T GetValue<T>(string key, T defValue)
		{
			ObjectData data;
			byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			ProtetctedUtil.EncodeDecodeInplace(ref keyBytes);
			if (datas.TryGetValue(keyBytes, out data) && data.type == GetDataType(typeof(T)))
			{
				byte[] value;
				ProtetctedUtil.EncodeDecode(ref data.values, out value);
				object o = null;
				// String entries are read through GetString, and this chain covers only the
				// fixed-size types.
				if (DataTypes.Bool == data.type)
				{
					o = System.BitConverter.ToBoolean(value, 0);
				}
				else if (DataTypes.Int == data.type)
				{
					o = System.BitConverter.ToInt32(value, 0);
				}
				else if (DataTypes.Long == data.type)
				{
					o = System.BitConverter.ToInt64(value, 0);
				}
				else if (DataTypes.Float == data.type)
				{
					o = System.BitConverter.ToSingle(value, 0);
				}
				else if (DataTypes.Double == data.type)
				{
					o = System.BitConverter.ToDouble(value, 0);
				}

				return (T) o;
			}
			else
			{
				return defValue;
			}
		}

		public static void LoadFromByteArray(byte[] array)
		{
			datas.Clear();
			if (array != null)
			{
				int position = 0;
				while (position < array.Length)
				{
					// Each record is read as key size, key bytes, type tag and data size, with
					// each number read as an Int32 through BitConverter, followed by the data
					// bytes. The loop runs until position reaches the end of the array. For
					// example, a 3-byte key with a 4-byte int value takes 4+3+4+4+4 = 19 bytes.
					int keySize = System.BitConverter.ToInt32(array, position);
					position += 4;
					byte[] key = new byte[keySize];
					System.Array.Copy(array, position, key, 0, keySize);
					position += keySize;
					int type = System.BitConverter.ToInt32(array, position);
					position += 4;
					int dataSize = System.BitConverter.ToInt32(array, position);
					position += 4;
					byte[] value = new byte[dataSize];
					System.Array.Copy(array, position, value, 0, dataSize);
					position += dataSize;
					// Keys and values are taken as stored, already encoded, and Add throws if the
					// array holds the same key twice.
					datas.Add(key, new ObjectData() {type = (DataTypes) type, values = value});
				}
			}
		}

		public static byte[] SaveToByteArray()
		{
			stream.Clear();
			// Records are written in the order LoadFromByteArray reads them: key size, key, type
			// tag, data size, data, with each size and tag split into four bytes.
			foreach (var data in datas)
			{
				var bytes = data.Key;
				int keySize = bytes.Length;
				stream.Add((byte) keySize);
				stream.Add((byte) (keySize >> 8));
				stream.Add((byte) (keySize >> 16));
				stream.Add((byte) (keySize << 24));
				stream.AddRange(bytes);
				int type = (int) data.Value.type;
				stream.Add((byte) type);
				stream.Add((byte) (type >> 8));
				stream.Add((byte) (type >> 16));
				stream.Add((byte) (type << 24));
				int dataSize = data.Value.values.Length;
				stream.Add((byte) dataSize);
				stream.Add((byte) (dataSize >> 8));
				stream.Add((byte) (dataSize >> 16));
				stream.Add((byte) (dataSize << 24));
				stream.AddRange(data.Value.values);
			}

			return stream.ToArray();
		}

		public static void DeleteAll()
		{
			datas.Clear();
		}

		public static void DeleteKey(string key)
		{
			byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			ProtetctedUtil.EncodeDecodeInplace(ref keyBytes);
			datas.Remove(keyBytes);
		}

		public static bool HasKey(string key)
		{
			byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			ProtetctedUtil.EncodeDecodeInplace(ref keyBytes);
			return (datas.ContainsKey(keyBytes));
		}

		public static void SetBool(string key, bool value)
		{
			SetValue(ref key, DataTypes.Bool, System.BitConverter.GetBytes(value));
		}

		public static void SetInt(string key, int value)
		{
			SetValue(ref key, DataTypes.Int, System.BitConverter.GetBytes(value));
		}

		public static void SetLong(string key, long value)
		{
			SetValue(ref key, DataTypes.Long, System.BitConverter.GetBytes(value));
		}

		public static void SetFloat(string key, float value)
		{
			SetValue(ref key, DataTypes.Float, System.BitConverter.GetBytes(value));
		}

		public static void SetDouble(string key, double value)
		{
			SetValue(ref key, DataTypes.Double, System.BitConverter.GetBytes(value));
		}

		public static void SetString(string key, string value)
		{
			SetValue(ref key, DataTypes.String, System.Text.Encoding.UTF8.GetBytes(value));
		}

		public static bool GetBool(string key, bool defValue = false)
		{
			return GetValue(key, defValue);
		}

		public static int GetInt(string key, int defValue = 0)
		{
			return GetValue(key, defValue);
		}

		public static long GetLong(string key, long defValue)
		{
			return GetValue(key, defValue);
		}

		public static float GetFloat(string key, float defValue)
		{
			return GetValue(key, defValue);
		}

		public static double GetDouble(string key, double defValue)
		{
			return GetValue(key, defValue);
		}

		public static string GetString(string key, string defValue)
		{
			ObjectData data;
			// Works like GetValue but decodes the bytes as UTF-8. It returns defValue when the key
			// is missing or holds a non-string type.
			byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			ProtetctedUtil.EncodeDecodeInplace(ref keyBytes);
			if (datas.TryGetValue(keyBytes, out data) && data.type == DataTypes.String)
			{
				byte[] value;
				ProtetctedUtil.EncodeDecode(ref data.values, out value);
				return System.Text.Encoding.UTF8.GetString(value);
			}
			else
			{
				return defValue;
			}
		}
	}
}
