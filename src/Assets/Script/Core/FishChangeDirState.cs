/*
 * On entering the state, it clears IsChangeDir so the state fires once and tells the parent
 * aquarium fish to turn.
 */
using UnityEngine;

public class FishChangeDirState : StateMachineBehaviour
{

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("IsChangeDir", false);
        animator.GetComponentInParent<FishInAquarium>().ChangeDirection();
    }
}
