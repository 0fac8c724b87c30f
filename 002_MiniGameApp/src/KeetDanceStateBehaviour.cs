/*
 * Counts down the shared dance count on each entry and picks a different dance number for the next
 * play.
 */
using UnityEngine;

public class KeetDanceStateBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SingAndDanceBehaviour.DanceCount--;

        if(SingAndDanceBehaviour.DanceCount <= 0)
        {
            animator.SetBool("IsDance", false);
        }
        int randomDance = animator.GetInteger("SetDanceNo");
        while (animator.GetInteger("SetDanceNo") == randomDance)
        {
            // Range(0, 6) gives 0 to 5; the loop redraws until the value differs from the current
            // SetDanceNo.
            randomDance = Random.Range(0, 6);
        }

        animator.SetInteger("SetDanceNo", randomDance);
    }
}
