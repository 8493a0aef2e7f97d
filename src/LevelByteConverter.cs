/*
 * Packs level bytes and a metadata string into one record and reads it back. Encode writes the
 * level length and bytes, then the metadata length and bytes, hashes that block with MurmurHash3
 * x64 128-bit, and appends 8 hash bytes. It then turns the buffer into a string using code page
 * 28591 (ISO-8859-1), which maps each byte to one character. Decode walks the same layout and
 * returns the stored hash together with both payloads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class LevelByteConverter {
    public struct EncodeResult {
        public string data;
        public MurmurHash.LongPair hashLongPair;
    }

    public class DecodeResult {
        public ulong hash;
        public string metaData;
        public byte[] leveData;
    }

    public static EncodeResult Encode(string metadataString, byte[] levelDataBytes) {
        var encoder = Encoding.GetEncoding(28591);
        byte[] metadataBytes = encoder.GetBytes(metadataString);
        
        MemoryStream stream = new MemoryStream(12 + metadataBytes.Length + 4 + levelDataBytes.Length);
        stream.Write(BitConverter.GetBytes(levelDataBytes.Length), 0, 4);
        stream.Write(levelDataBytes, 0, levelDataBytes.Length);

        stream.Write(BitConverter.GetBytes(metadataBytes.Length), 0, 4);
        stream.Write(metadataBytes, 0, metadataBytes.Length);

        long smallLength = stream.Length;

        // Rewinding and reading copies the block to be hashed; the Read leaves the position at the
        // end again, so the hash is appended after the block.
        stream.Seek(0, SeekOrigin.Begin);
        var smallData = new byte[smallLength];
        stream.Read(smallData, 0, (int)smallLength);

        var hashLongPair = GenerateHash(smallData);

        // Writes the first 8 bytes of hashLongPair.Hash as the record's trailer.
        stream.Write(hashLongPair.Hash, 0, 8);
        stream.Close();

        // MemoryStream.ToArray still works after Close, so the full record, trailer included, is
        // available here.
        var resultString = encoder.GetString(stream.ToArray());

        return new EncodeResult {
            data = resultString,
            hashLongPair = hashLongPair
        };
    }

    

    public static DecodeResult Decode(byte[] input) {
        var encoder = Encoding.GetEncoding(28591);
        MemoryStream stream = new MemoryStream(input);
        DecodeResult result = null;
        // An exception inside the try is swallowed and leaves result null; the stream is closed
        // either way.
        try {
            byte[] bytes4 = new byte[4];
            stream.Read(bytes4, 0, bytes4.Length);

            var leveDataBytesSz = BitConverter.ToInt32(bytes4, 0);
            // Each length field is checked against the bytes remaining, so a negative or oversized
            // size returns null before any allocation.
            if (leveDataBytesSz < 0 || leveDataBytesSz > stream.Length - stream.Position) {
                return null;
            }
            var lvlBytes = new byte[leveDataBytesSz];
            stream.Read(lvlBytes, 0, lvlBytes.Length);

            stream.Read(bytes4, 0, bytes4.Length);
            var metadataBytesSz = BitConverter.ToInt32(bytes4, 0);
            if (metadataBytesSz < 0 || metadataBytesSz > stream.Length - stream.Position) {
                return null;
            }
            var mtdData = new byte[metadataBytesSz];
            stream.Read(mtdData, 0, mtdData.Length);
            var mtdString = encoder.GetString(mtdData);

            byte[] bytes8 = new byte[8];
            stream.Read(bytes8, 0, bytes8.Length);

            var value = BitConverter.ToUInt64(bytes8, 0);
            result = new DecodeResult {
                hash = value,
                metaData = mtdString,
                leveData = lvlBytes
            };
        }
        catch (Exception) {
        }
        finally {
            stream.Close();
        }

        return result;
    }

    /// <summary>
    /// Any exception from the hash call gives a pair of zeros instead of propagating.
    /// </summary>
    public static MurmurHash.LongPair GenerateHash(byte[] input) {
        MurmurHash.LongPair hash = new MurmurHash.LongPair { val1 = 0, val2 = 0 };
        try {
            MurmurHash.Murmurhash3_x64_128(input, 0, input.Length, 144ul, out hash);
        }
        catch {
            hash = new MurmurHash.LongPair { val1 = 0, val2 = 0 };
        }
        return hash;
    }
}
