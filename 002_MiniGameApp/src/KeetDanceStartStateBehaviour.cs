/*
 * Leaving the dance start state tells the keet's SingAndDanceBehaviour to start the dance.
 */
using UnityEngine;

public class KeetDanceStartStateBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().SetStartDance();
    }
}
