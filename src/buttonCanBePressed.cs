/*
 * On each entry to its animator state, this behaviour clears the "canpress" parameter and restarts
 * a 1.2-second countdown, then sets "canpress" true once that time has elapsed.
 */
using UnityEngine;

public class buttonCanBePressed : StateMachineBehaviour
{
    bool pressingEnabled;
    private float pressTime = 1.2f;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        pressTime = 1.2f;
        animator.SetBool("canpress", false);
        pressingEnabled = false;
    }


    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        pressTime -= Time.deltaTime;
        // The flag limits the SetBool call to once per state visit.
        if(pressTime < 0 && !pressingEnabled)
        {
            animator.SetBool("canpress", true);
            pressingEnabled = true;
        }

    }
}
