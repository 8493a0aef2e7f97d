/*
 * Keeps a struct value only in scrambled form. SetGetValue copies the value's marshaled bytes into
 * unmanaged memory, reverses their order, then swaps the nibbles and inverts the bits of each
 * byte. Doing both steps twice restores the original bytes, so the same routine encodes in the
 * constructor and decodes in ToString and in the implicit conversion to T.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace Protection
{
	[Serializable]
	public struct Protected<T> where T : struct
	{
		[SerializeField]
		private T encoded;

		private static void SetGetValue(ref T value, out T encoded)
		{
			int sizeOfObject = Marshal.SizeOf(typeof(T));
			var tempPtr = Marshal.AllocHGlobal(sizeOfObject);
			Marshal.StructureToPtr(value, tempPtr, false);
			//revert bytes order
			int i = 0, j = sizeOfObject - 1;
			while (i < j)
			{
				var b = Marshal.ReadByte(tempPtr, i);
				Marshal.WriteByte(tempPtr, i, Marshal.ReadByte(tempPtr, j));
				Marshal.WriteByte(tempPtr, j, b);
				i++;
				j--;
			}

			//swap the halves and invert the bits of every byte
			for (i = 0; i < sizeOfObject; i++)
			{
				uint b = Marshal.ReadByte(tempPtr, i);
				// Shifting a uint leaves bits above bit 7, and the byte cast drops them. For
				// example 0x12 gives 0x121, whose inverted low byte is 0xDE, and 0xDE maps back to
				// 0x12.
				Marshal.WriteByte(tempPtr, i, (byte) ~((b << 4) | ((b >> 4) & 0xF)));
			}

			encoded = Marshal.PtrToStructure<T>(tempPtr);
			Marshal.FreeHGlobal(tempPtr);
		}

		public Protected(T value)
		{
			SetGetValue(ref value, out encoded);
		}

		public override string ToString()
		{
			T value;
			SetGetValue(ref encoded, out value);
			return value.ToString();
		}

		public static implicit operator Protected<T>(T v)
		{
			return new Protected<T>(v);
		}

		public static implicit operator T(Protected<T> v)
		{
			T value;
			SetGetValue(ref v.encoded, out value);
			return value;
		}
	}
}
