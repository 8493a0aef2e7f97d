// Stand-in for the Unity engine: Unity.Collections.NativeArray<T>, here a typed view on a managed
// byte buffer (e.g. a texture's raw data): writes through it change the buffer.
using System;
using System.Runtime.InteropServices;

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        private readonly byte[] m_Buffer;

        internal NativeArray(byte[] buffer)
        {
            m_Buffer = buffer;
        }

        public T this[int index] { get => MemoryMarshal.Cast<byte, T>(m_Buffer.AsSpan())[index]; set => MemoryMarshal.Cast<byte, T>(m_Buffer.AsSpan())[index] = value; }
    }
}
