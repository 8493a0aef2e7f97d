// MurmurHash3 x64 128-bit (Austin Appleby's public-domain hash), written from its description.
// For seeds below 2^32 the result equals the reference MurmurHash3_x64_128.
// Text form of a hash (LongPair.ToString(), the level id in the share code and on the level
// server): the 16 bytes of Hash as 32 lower-case hex digits, e.g.
// "6c1b07bc7bbc4be347939ac4a93c437a" for "The quick brown fox jumps over the lazy dog", seed 0.
using System;
using System.Buffers.Binary;
using System.Numerics;

public static class MurmurHash
{
    /// <summary>
    /// The two 64-bit halves of a hash: val1 is h1 and val2 is h2 of the reference algorithm.
    /// </summary>
    public struct LongPair
    {
        public ulong val1;
        public ulong val2;

        /// <summary>
        /// The 16-byte digest: val1 then val2, each little-endian (the reference byte order).
        /// </summary>
        public byte[] Hash
        {
            get
            {
                byte[] hash = new byte[16];
                BinaryPrimitives.WriteUInt64LittleEndian(new Span<byte>(hash, 0, 8), val1);
                BinaryPrimitives.WriteUInt64LittleEndian(new Span<byte>(hash, 8, 8), val2);
                return hash;
            }
        }

        public override string ToString()
        {
            return Convert.ToHexStringLower(Hash);
        }
    }

    private const ulong C1 = 0x87c37b91114253d5UL;
    private const ulong C2 = 0x4cf5ad432745937fUL;

    /// <summary>
    /// Hashes len bytes of key starting at offset.
    /// </summary>
    public static void Murmurhash3_x64_128(byte[] key, int offset, int len, ulong seed, out LongPair result)
    {
        unchecked
        {
            ulong h1 = seed;
            ulong h2 = seed;
            int blockEnd = offset + (len & ~15);

            for (int i = offset; i < blockEnd; i += 16)
            {
                ulong k1 = BinaryPrimitives.ReadUInt64LittleEndian(new ReadOnlySpan<byte>(key, i, 8));
                ulong k2 = BinaryPrimitives.ReadUInt64LittleEndian(new ReadOnlySpan<byte>(key, i + 8, 8));

                h1 ^= MixK1(k1);
                h1 = BitOperations.RotateLeft(h1, 27) + h2;
                h1 = h1 * 5 + 0x52dce729;

                h2 ^= MixK2(k2);
                h2 = BitOperations.RotateLeft(h2, 31) + h1;
                h2 = h2 * 5 + 0x38495ab5;
            }

            // The last 0-15 bytes: the first eight go to k1, the rest to k2, little-endian.
            int tailLength = len & 15;
            if (tailLength > 0)
            {
                ulong k1 = 0;
                ulong k2 = 0;
                for (int i = 0; i < tailLength; i++)
                {
                    ulong b = key[blockEnd + i];
                    if (i < 8)
                    {
                        k1 |= b << (8 * i);
                    }
                    else
                    {
                        k2 |= b << (8 * (i - 8));
                    }
                }

                if (tailLength > 8)
                {
                    h2 ^= MixK2(k2);
                }

                h1 ^= MixK1(k1);
            }

            h1 ^= (ulong) len;
            h2 ^= (ulong) len;
            h1 += h2;
            h2 += h1;
            h1 = FinalMix(h1);
            h2 = FinalMix(h2);
            h1 += h2;
            h2 += h1;

            result = new LongPair { val1 = h1, val2 = h2 };
        }
    }

    private static ulong MixK1(ulong k1)
    {
        unchecked
        {
            return BitOperations.RotateLeft(k1 * C1, 31) * C2;
        }
    }

    private static ulong MixK2(ulong k2)
    {
        unchecked
        {
            return BitOperations.RotateLeft(k2 * C2, 33) * C1;
        }
    }

    private static ulong FinalMix(ulong k)
    {
        unchecked
        {
            k ^= k >> 33;
            k *= 0xff51afd7ed558ccdUL;
            k ^= k >> 33;
            k *= 0xc4ceb9fe1a85ec53UL;
            k ^= k >> 33;
            return k;
        }
    }
}
