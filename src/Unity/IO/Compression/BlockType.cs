/*
 * Three internal block kinds: Uncompressed is 0, Static is 1 and Dynamic is 2.
 */
namespace Unity.IO.Compression
{
    internal enum BlockType
    {
        Uncompressed,
        Static,
        Dynamic
    }
}
