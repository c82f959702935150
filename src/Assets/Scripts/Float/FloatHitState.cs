/// <summary>
/// Clears the IsHit animator bool on entering this state, so it fires once.
/// </summary>
public class FloatHitState : UnityEngine.StateMachineBehaviour
{
    public override void OnStateEnter(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        animator.SetBool("IsHit", false);
    }
}
