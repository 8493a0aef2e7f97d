/*
 * Behaviour for background objects; its Start and Update hooks contain no code.
 */
using UnityEngine;

public class BackgroundObject : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
