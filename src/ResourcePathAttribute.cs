/*
 * Sealed, memberless Unity property attribute that only tags fields and cannot be subclassed.
 */
using UnityEngine;

public sealed class ResourcePathAttribute : PropertyAttribute { }
