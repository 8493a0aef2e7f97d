/*
 * On enable, stops and clears every particle system in the hierarchy, then waits one frame and
 * plays them all again, so they restart together from an empty state.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    ParticleSystem[] systems;

    void OnEnable()
    {
		systems = GetComponentsInChildren<ParticleSystem>();
        foreach (var s in systems)
        {
            s.Stop(true);
            s.Clear(true);
        }
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        yield return null;
        foreach (var s in systems)
            s.Play(true);
        
    }
}
