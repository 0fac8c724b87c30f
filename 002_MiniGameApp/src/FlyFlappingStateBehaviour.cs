/*
 * Raises onStartFlapping on every entry into its animator state; the empty default delegate lets
 * it fire with no subscribers.
 */
using UnityEngine;
using System;

public class FlyFlappingStateBehaviour : StateMachineBehaviour
{
    public event Action onStartFlapping = delegate {};

    public override void OnStateEnter(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        this.onStartFlapping();
    }
}
