/*
 * Raises onPeck once per entry into its animator state, at the first update whose normalised time
 * passes peckNormalizedTime.
 */
using UnityEngine;
using System;

public class FeedStateBehaviour : StateMachineBehaviour
{
    public event Action onPeck = delegate {};
    public float peckNormalizedTime;

    private bool hasCalled;

    public override void OnStateEnter(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        this.hasCalled = false;
    }

    public override void OnStateUpdate(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (hasCalled) {
            return;
        }

        // With peckNormalizedTime 0.4 the event fires once the clip is past 40 percent; hasCalled
        // stops repeats on later loops.
        if (stateInfo.normalizedTime > peckNormalizedTime) {
            this.onPeck();
            this.hasCalled = true;
        }
    }
}
