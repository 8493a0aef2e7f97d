/*
 * Serializable segment with a degree field that the inspector clamps to 0–360, plus chance,
 * colour, text and multiplier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;



[Serializable]
public struct Sector{  
    [Range(0, 360)]
    public int degree;
    public int chancePercent;
    public Color	color;
    public string text;
    public int multiplyAmount;
}
