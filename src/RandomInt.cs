/*
 * Animator state behaviour that, with probability changePoss, sets the integer parameter named by
 * id to a random value. This happens on entering the state, or on leaving it when onExit is set.
 */
using UnityEngine;

public class RandomInt : StateMachineBehaviour
{
    [SerializeField] string id = "ran";
    [SerializeField] private bool onExit;
    [SerializeField] private int max;
    [SerializeField,Range(0,1)] private float changePoss;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!onExit)
        {
            GetRandom(animator);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onExit)
        {
            GetRandom(animator);
        }
    }

    private void GetRandom(Animator animator)
    {
        if (UnityEngine.Random.Range(0f, 1f) < changePoss)
        {
            // The int overload leaves out max, so values run from 0 to max - 1, and max 0 gives 0.
            animator.SetInteger(id, UnityEngine.Random.Range(0, max));
        }
            
    }

}
