using UnityEngine;

/// <summary>
/// Animator state hook for catching. Entering this state has no effect.
/// </summary>
public class FishCatchState : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
       
    }
}
