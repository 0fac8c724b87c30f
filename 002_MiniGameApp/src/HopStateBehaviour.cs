/*
 * Drives the vertical hop of the animator's object while the hop state plays, and reports when the
 * hop starts and ends.
 */
using UnityEngine;
using System;

public class HopStateBehaviour : StateMachineBehaviour
{
    [Tooltip("You must set this value manually.")]
    public float animationDuration;

    [Space(10)]
    public AnimationCurve yMovementCurve;
    public float jumpHeight;

    public event Action onStartHop = delegate {};
    public event Action onEndHop = delegate {};
    public float curveEval { get; private set; }

    public override void OnStateEnter(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        this.curveEval = 0f;
        
        this.onStartHop();
    }

    public override void OnStateExit(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        // Exit resets only curveEval; the transform keeps the y the last update wrote.
        this.curveEval = 0f;

        this.onEndHop();
    }

    public override void OnStateUpdate(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        // Height is jumpHeight times the curve at the state's normalised time: jumpHeight 0.2 with
        // the curve at 0.5 gives a local y of 0.1.
        this.curveEval = yMovementCurve.Evaluate(stateInfo.normalizedTime);

        Vector3 localPosition = animator.transform.localPosition;
        localPosition.y = this.jumpHeight * this.curveEval;
        animator.transform.localPosition = localPosition;
    }
}
