/// <summary>
/// Clears the IsFake animator bool on entering this state, so it fires once.
/// </summary>
public class FloatFakeState : UnityEngine.StateMachineBehaviour
{
    public override void OnStateEnter(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        animator.SetBool("IsFake", false);
    }
}
