/*
 * Fades the camera view in or out by animating the "_Cutoff" float of a per-instance copy of a
 * transition material. The effect is drawn through an ApplyImgEffectToCam component that Awake
 * adds and keeps disabled until a transition runs. TransitionIn drives the cutoff from 1 to 0 and
 * TransitionOut from 0 to 1, each cancelling any running fade first. When the coroutine finishes,
 * it disables the effect and raises the static end events. Awake also reads "TransitionMessage"
 * messages and jumps straight to full black when one carries a "ScreenTransition" key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraTransitioner : MonoBehaviour
{

    public Material transitionMaterial;
    Material instancedTransMat;

    ApplyImgEffectToCam imgEffectScript;
    bool inTransition = false;
    public bool InTransition { 
        get {return inTransition;} 
        }

    /// <summary>
    /// Found lazily with FindObjectOfType and cached; while none exists, each access searches the
    /// scene again.
    /// </summary>
    static CameraTransitioner instance;
    public static CameraTransitioner Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CameraTransitioner>();
            }
            return instance;
        }
    }

    public delegate void TransOutEnded();
    public static TransOutEnded OnTransOutEnded;

    public delegate void TransInEnded();
    public static TransInEnded OnTransInEnded;

    public delegate void TransEnded();
    public static TransEnded OnTransEnded;

    public void TransitionIn(float transitionTime)
    {
        if(inTransition)
        {
            // Halts the running fade so two coroutines never write _Cutoff at once; the halted one
            // raises no end events.
            StopAllCoroutines();
        }
        if(!instancedTransMat)
        {
            instancedTransMat = Instantiate(transitionMaterial);
        }
        
        StartCoroutine(Transition(transitionTime, instancedTransMat, 1, 0));
    }

    public void TransitionOut(float transitionTime)
    {
        if (inTransition)
        {
            StopAllCoroutines();
        }
        if (!instancedTransMat)
        {
            instancedTransMat = Instantiate(transitionMaterial);
        }

        StartCoroutine(Transition(transitionTime, instancedTransMat, 0, 1));

    }

    IEnumerator Transition(float transitionTime, Material mat, float startValue, float destValue)
    {
        inTransition = true;
        imgEffectScript.enabled = true;
        float timer = 0;

        // The loop runs until timer passes transitionTime, and Mathf.Lerp clamps its ratio at 1.
        // For example, a 1 s fade at 0.3 s frames writes ratios 0.3, 0.6, 0.9 and then 1.0 (from
        // 1.2).
        while (timer <= transitionTime)
        {
            timer += Time.deltaTime;
            imgEffectScript.mat.SetFloat("_Cutoff", Mathf.Lerp(startValue, destValue, timer / transitionTime));
            yield return null;
        }
        // Holds the cached 0.1 s wait before hiding the effect.
        yield return cameraWait;
        inTransition = false;
        imgEffectScript.enabled = false;

        // startValue gives the direction: 0 means TransitionOut finished and 1 means TransitionIn
        // finished. OnTransEnded fires after either.
        if(startValue == 0 && OnTransOutEnded != null)
            OnTransOutEnded.Invoke();
        if(startValue == 1 && OnTransInEnded != null)
            OnTransInEnded.Invoke();
        if (OnTransEnded != null)
            OnTransEnded.Invoke();
    }

    /// <summary>
    /// Sets the cutoff directly with no coroutine, so inTransition stays true until a later fade
    /// completes.
    /// </summary>
    public void GoFullBlack()
    {
        inTransition = true;
        if (!instancedTransMat)
        {
            instancedTransMat = Instantiate(transitionMaterial);
        }

        imgEffectScript.enabled = true;

        instancedTransMat.SetFloat("_Cutoff", 1);
    }

    WaitForSeconds cameraWait = new WaitForSeconds(0.1f);

    void Awake()
    {
        if (!instancedTransMat)
        {
            instancedTransMat = Instantiate(transitionMaterial);
        }

        if (!imgEffectScript)
        {
            imgEffectScript = gameObject.AddComponent<ApplyImgEffectToCam>();
            imgEffectScript.mat = instancedTransMat;
            imgEffectScript.enabled = false;
        }

        var transitionMessage = ALLETOR.Messenger.Messenger.Instance.ReceiveMessage("TransitionMessage");
        foreach (Hashtable message in transitionMessage)
        {
            foreach (System.Collections.DictionaryEntry de in message)
            {
                if (de.Key.ToString() == "ScreenTransition")
                {
                    GoFullBlack();
                }
            }
        }

    }

}
