/*
 * Memberless Unity property attribute; it only tags fields for a drawer keyed to its type.
 */
using UnityEngine;

public class LocalizationAttribute : PropertyAttribute {
}
