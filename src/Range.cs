/*
 * Serializable class with no fields, so Unity saves no data for it.
 */
using UnityEngine;

[System.Serializable]
public class Range
{
}
