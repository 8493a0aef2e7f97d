/*
 * Marks a UI element as the FlyUp destination for one FlyUpTypes value chosen in the inspector.
 */
using System;
using UnityEngine;

public class FlyUpTargets : MonoBehaviour
{
    [SerializeField] private FlyUpTypes type;

    public FlyUpTypes Type { 
        get {
            return type;
        } 
    }
}
