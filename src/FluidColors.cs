/*
 * Serializable pair mapping an fColors value to its display Color.
 */
using UnityEngine;

[System.Serializable]
public class FluidColors {
    public fColors fColor;
    public Color color;
}
