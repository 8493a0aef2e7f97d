/*
 * Drives a UI character's Animator through an integer state parameter and plays an idle or happy
 * sound each time a timer drawn from randomTime runs out. The value -1 is an invalid state that
 * resets or pauses the animation.
 */
using UnityEngine;

public class UICharacterController : MonoBehaviour {

    const string stateString = "state";
    const int invalidState = -1;

    public UICharacterStates currentState;

    [HideInInspector] public Animator anim;
    float timer;

    Vector2 randomTime = new Vector2(5f, 10f);

    void Awake ()
    {
        Initialize();
        timer = randomTime.RandomVec();
    }

	public void Initialize(UICharacterStates startingState = UICharacterStates.Idle)
    {
        anim = GetComponentInChildren<Animator>();

        if(anim.gameObject.activeInHierarchy)
            anim.SetInteger(stateString, invalidState);
    }

    public void ChangeState(UICharacterStates state)
    {
        // While the animator's object is inactive, the change is skipped, currentState included.
        if (anim.gameObject.activeInHierarchy)
        {
            currentState = state;
            anim.SetInteger(stateString, (int)state);
        }
    }

    public void Pause()
    {
        if (anim.gameObject.activeInHierarchy)
            anim.SetInteger(stateString, invalidState);
    }

    /// <summary>
    /// Shows the state chosen in the inspector on the animator once the animator is known.
    /// </summary>
    void OnValidate()
    {
        if (anim != null)
            ChangeState(currentState);
    }

    void Update()
    {
        if(timer > 0)
        {
            timer -= Time.deltaTime;
            return;
        }

        // In any other state the timer stays at or below zero, so the sound plays as soon as the
        // state becomes Idle or Happy.
        if(currentState == UICharacterStates.Idle || currentState == UICharacterStates.Happy)
        {
            // Happy plays the happy sound about half the time and the idle sound otherwise; Idle
            // always plays the idle sound.
            if(currentState == UICharacterStates.Happy && Random.value > 0.5f)
                SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.characterHappy);
            else
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.characterIdle);
            timer = randomTime.RandomVec();
        }
    }
}
