/*
 * Entering idle clears the jump, touch, disable and catch flags, then sets catch again while a
 * battle is in its ceremony state.
 */
using UnityEngine;

public class FishIdleState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("IsJump", false);
        animator.SetBool("IsTouch", false);
        animator.SetBool("IsDisable", false);
        animator.SetBool("IsCatch", false);

        if(Battle.Instance != null && Battle.Instance.battleState == Battle.BattleState.CEREMONY)
        {
            animator.SetBool("IsCatch", true);
        }
    }
}
