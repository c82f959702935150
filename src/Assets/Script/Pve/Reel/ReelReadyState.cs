/*
 * On entering the ready state, clears the reel animator's cast, bite, broken and catch flags and
 * sets its pull flag.
 */
using UnityEngine;

public class ReelReadyState : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("IsCast", false);
		animator.SetBool("IsBite", false);
		animator.SetBool("IsPull", true);
		animator.SetBool("Broken", false);
		animator.SetBool("Catch", false);
	}
}
