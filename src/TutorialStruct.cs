using System;
using UnityEngine;

/// <summary>
/// One step of the tutorial popup: the object to highlight, how many clicks on it end the step,
/// whether the popup's hand points at it, further objects highlighted with it, and what to run
/// when the step closes.
/// </summary>
public class TutorialStruct
{
    public GameObject target;
    public int clicks;
    public bool withHand;
    public GameObject[] additionals;
    public Action closeFunction;

    public TutorialStruct(GameObject target, int clicks, bool withHand, GameObject[] additionals = null)
    {
        this.target = target;
        this.clicks = clicks;
        this.withHand = withHand;
        this.additionals = additionals;
    }
}
