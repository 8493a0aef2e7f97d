using UnityEngine;

/// <summary>
/// 16-bit color type: RRRRRGGGGGGBBBBB, with 5-bit red, 6-bit green, and 5-bit blue.
/// </summary>
public struct Color565
{
    /// <summary>
    /// Field storing color data 
    /// </summary>
    public ushort color;

    /// <summary>
    /// Convert from a Color32 (8-bit-per-channel).
    /// </summary>
    /// <param name="source"></param>
    public Color565( ref Color32 source )
    {
        //Use 5 bits red
        uint red   = ( uint ) source.r >> 3;

        //Use 6 bits green
        uint green = ( uint ) source.g >> 2;

        //Use 5 bits blue
        uint blue  = ( uint ) source.b >> 3;

        // Red takes the top 5 bits, green the middle 6 and blue the low 5, e.g. (255,128,0) gives
        // 31<<11 | 32<<5 | 0 = 0xFC00.
        color = ( ushort ) ( red << 11 | green << 5 | blue );
    }

    /// <summary>
    /// Convert from 8-bit 3-value RGB.
    /// </summary>
    /// <param name="r">Red 8 bit</param>
    /// <param name="g">Green 8 bit</param>
    /// <param name="b">Blue 8 bit</param>
    public Color565( byte r, byte g, byte b )
    {
        // Low bits are dropped without rounding, so 7 and 0 both map to red 0.
        uint red   = ( uint )r >> 3;
        uint green = ( uint )g >> 2;
        uint blue  = ( uint )b >> 3;

        color = ( ushort ) ( red << 11 | green << 5 | blue );
    }

    /// <summary>
    /// Allow implicit conversion from Color32 to Color565
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    public static implicit operator Color565( Color32 b )
    {
        return new Color565( ref b );
    }
}
