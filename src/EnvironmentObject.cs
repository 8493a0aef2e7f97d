/*
 * Marker component holding one public flag, shouldNotBeCulled, which is set per object in the
 * Inspector.
 */
using UnityEngine;

public class EnvironmentObject : MonoBehaviour
{
    public bool shouldNotBeCulled;
}
