/*
 * Passes each NGUI press it receives on to target, and does nothing while no target is set.
 */
using UnityEngine;

public class TouchEventPass : CachedMonoBehaviour {
	public	GameObject				target;

	public	void					OnPress(bool value) {
		if(target == null) return;
		target.SendMessage("OnPress", value, SendMessageOptions.DontRequireReceiver);
	}

	protected override void			OnDestroy() {
		base.OnDestroy();
		target	= null;
	}
}
