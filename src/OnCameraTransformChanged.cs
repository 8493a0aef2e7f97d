/*
 * Void delegate that hands its subscribers the Transform of the changed camera.
 */
using UnityEngine;

public delegate void OnCameraTransformChanged(Transform transform);
