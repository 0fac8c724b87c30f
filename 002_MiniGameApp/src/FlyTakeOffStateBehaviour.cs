/*
 * Exposes how far the take-off animator state has played, for other code to poll.
 */
using UnityEngine;

public class FlyTakeOffStateBehaviour : StateMachineBehaviour
{
    public float progress { get; protected set; }

    public override void OnStateEnter(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        progress = 0;
    }

    public override void OnStateExit(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        // Keeps the last normalised time on exit, so progress holds its final value until the
        // state is entered again.
        progress = stateInfo.normalizedTime;
    }

    public override void OnStateUpdate(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
        progress = stateInfo.normalizedTime;
    }
}
