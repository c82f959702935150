/*
 * One serialized step of a scripted tutorial. Process carries out the step by its type, using
 * GirlTextPopup for text, focus and touch waits, and reports the end through onEnd. Steps that
 * break out of the switch call onEnd at once. Steps that return leave the end to the text popup, a
 * touch wait or a Delay invoke, and for Wait to nothing. Focus steps store the target's previous
 * parent and layer before moving it.
 */
using JsonFx.Json;
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class TutorialObject {
	public	enum TutorialType {
		SmallText,
		BigText,
		Focus,
		DynamicFocus,
		DynamicUnFocus,
		DynamicWaitTouch,
		UnFocus,
		HideText,
		WaitTouch,
		Delay,
		TouchBlock,
		Wait,
		TutorialEnd,
		TutorialState,
		TextHeight,
		TextDirect,
	};

	public	string					strValue;
	public	GameObject				target;
	public	Transform				targetParent;
	public	TutorialType			type;
	public	float					floatValue;

	//*******IN CODE******
	private	Action					onEnd;
	private	Transform				preParent;
	private	int 					preLayer;

	public	void					Process(Action onEnd) {
		this.onEnd = onEnd;
		switch(type) {
		case TutorialType.SmallText: 
			// With no popup, one is created with this text, and an empty text hides its body and
			// ends the step at once. With a popup already shown, only its text changes and this
			// step does not call onEnd.
			if(GirlTextPopup.Instance == null) {
				GirlTextPopup.Create(true, OnEndProcess, strValue);
				if(string.IsNullOrEmpty(strValue)) {
					GirlTextPopup.Instance.body.SetActive(false);
					onEnd();
				}
			} else {
				GirlTextPopup.Instance.body.SetActive(true);
				GirlTextPopup.Instance.Text = strValue;
			}
			return;
		case TutorialType.BigText: 
			if(GirlTextPopup.Instance == null) {
				GirlTextPopup.Create(false, OnEndProcess, strValue);
				if(string.IsNullOrEmpty(strValue)) {
					GirlTextPopup.Instance.body.SetActive(false);
					onEnd();
				}
			} else {
				GirlTextPopup.Instance.body.SetActive(true);
				GirlTextPopup.Instance.Text = strValue;
			}
			return;
		case TutorialType.UnFocus: 
			// UnFocus returns the target to targetParent and that parent's layer, not to the
			// stored preParent.
			target.transform.parent	= targetParent;
			NGUITools.SetLayer(target, targetParent.gameObject.layer);
			NGUITools.MarkParentAsChanged(target);
			GirlTextPopup.Instance.UnFocus();
			TutorialProcess.Instance.focused	= null;
			break;
		case TutorialType.Focus: 
			// If no parent is set, the target goes into the popup's focus spot.
			if(targetParent == null) {
				targetParent	= GirlTextPopup.Instance.focusItemSpot;
			}
			SetTarget();
			TutorialProcess.Instance.focused	= this;
			GirlTextPopup.Instance.SetFocus(target.GetComponent<BoxCollider>());
			break;
		case TutorialType.HideText:
			GirlTextPopup.Instance.body.SetActive(false);
			break;
		case TutorialType.WaitTouch: 
			GirlTextPopup.Instance.WaitTouch(target);
			return;
		case TutorialType.Delay: 
			// Delay ends the step by invoking TutorialProcess.OnNext after floatValue seconds.
			TutorialProcess.Instance.Invoke("OnNext", floatValue);
			return;
		case TutorialType.DynamicFocus: 
			// strValue picks a target at run time. FirstRod is the first inventory rod and
			// PopupYes is the popup's yes button. Any other value keeps the serialized target.
			if(strValue.Equals("FirstRod")) {
				target		= InventoryUI.Instance.GetRod(0);
			}
			else if(strValue.Equals("PopupYes")) {
				target		= SingletonMonoBehaviour<PopupManager>.Instance.PopupBody.yesButton;
			}
			if(targetParent == null) {
				targetParent	= GirlTextPopup.Instance.focusItemSpot;
			}
			TutorialProcess.Instance.focused	= this;
			SetTarget();
			GirlTextPopup.Instance.SetFocus(target.GetComponent<BoxCollider>());
			break;
		case TutorialType.DynamicUnFocus: 
			if(strValue.Equals("FirstRod")) {
				target		= InventoryUI.Instance.GetRod(0);
			}
			else if(strValue.Equals("PopupYes")) {
				target		= SingletonMonoBehaviour<PopupManager>.Instance.PopupBody.yesButton;
				targetParent= SingletonMonoBehaviour<PopupManager>.Instance.PopupBody.noButton.transform.parent;
			}
			TutorialProcess.Instance.focused	= null;
			target.transform.parent	= targetParent;
			NGUITools.SetLayer(target, targetParent.gameObject.layer);
			NGUITools.MarkParentAsChanged(target);
			GirlTextPopup.Instance.UnFocus();
			break;
		case TutorialType.DynamicWaitTouch:
			if(strValue.Equals("FirstRod")) {
				target		= InventoryUI.Instance.GetRod(0);
			}
			else if(strValue.Equals("PopupYes")) {
				target		= SingletonMonoBehaviour<PopupManager>.Instance.PopupBody.yesButton;
			}
			GirlTextPopup.Instance.WaitTouch(target);
			return;
		case TutorialType.TouchBlock:
			// A strValue of 1 turns the touch block on and any other number turns it off. A
			// non-number throws.
			SingletonMonoBehaviour<UIManager>.Instance.touchBlock	= (int.Parse(strValue) == 1);
			break;
		case TutorialType.Wait:
			return;
		case TutorialType.TutorialEnd:
			Singleton<Tutorial>.Instance.SendTutorialDone(strValue);
			break;
		case TutorialType.TutorialState:
			// strValue must name a TutoState member, or Enum.Parse throws.
			TutorialProcess.state	= (TutorialProcess.TutoState)Enum.Parse(typeof(TutorialProcess.TutoState), strValue);
			break;
		case TutorialType.TextHeight:
			GirlTextPopup.Instance.body.transform.localPosition	= new Vector3(0, (int)floatValue, 0);
			break;
		case TutorialType.TextDirect:
			// The girl's x scale becomes the parsed number, so for example -1 mirrors her.
			GirlTextPopup.Instance.girlbody.localScale	= new Vector3(int.Parse(strValue), 1, 1);
			break;
		}
		if(onEnd != null) onEnd();
	}

	private void SetTarget() {
		preParent		= target.transform.parent;
		preLayer		= target.layer;
		target.transform.parent	= targetParent;
		NGUITools.SetLayer(target, 12);
		NGUITools.MarkParentAsChanged(target);
	}

	private	void			OnEndProcess() {
		if(onEnd != null) onEnd();
	}
}
