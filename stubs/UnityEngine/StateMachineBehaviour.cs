// Stands in for UnityEngine.StateMachineBehaviour: the animator state scripts; the plain Animator calls OnStateEnter if at all.
namespace UnityEngine
{
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		/// <summary>
		/// Unity also has OnStateUpdate and OnStateExit; this stub lacks them.
		/// </summary>
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
