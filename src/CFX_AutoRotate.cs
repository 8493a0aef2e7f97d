/*
 * Rotates the object each frame by rotation degrees per second, in either local or world space.
 */
using UnityEngine;

public class CFX_AutoRotate : MonoBehaviour
{
    public Space space = Space.Self;
    public Vector3 rotation;

    void Update()
    {
        transform.Rotate(rotation * Time.deltaTime, space);
    }
}
