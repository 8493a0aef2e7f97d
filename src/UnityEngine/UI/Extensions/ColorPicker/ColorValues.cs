/*
 * Seven colour channels: R, G, B and A, followed by Hue, Saturation and Value.
 */
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.ColorPicker
{
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value
    }
}
