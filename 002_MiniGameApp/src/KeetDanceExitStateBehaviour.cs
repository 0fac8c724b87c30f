/*
 * Entering the dance exit state returns the keet to idle and adds 10 coins, again on every entry.
 */
using UnityEngine;

public class KeetDanceExitStateBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        KeetController.GetInstance().idleBehaviour.SetActiveBehaviour();
        
		ARCoinsPanel.GetInstance().AddCoins(10);
    }
}
