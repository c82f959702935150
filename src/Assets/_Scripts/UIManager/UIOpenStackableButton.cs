/*
 * Click handler that fires onClick, then opens the stackable UI in param, skipping touch IDs -2
 * and -3 and nested clicks.
 */
using UnityEngine;

public class UIOpenStackableButton : UIButton {

	public StackableUIParam param;

	protected override void OnClick() {
		if (UIButton.current == null && isEnabled && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3) {
			UIButton.current = this;
			onClick.Invoke();
			SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI(param);
			UIButton.current = null;
		}
	}
}
