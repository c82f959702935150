/*
 * Runs a list of TutorialObject steps one after another, and the static instance marks the running
 * process. WaitStart waits until no other process runs, then resets the index and state and starts
 * the first step. Each step gets OnNext as its end callback. After the last step the instance is
 * cleared and the girl text popup is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialProcess : CachedMonoBehaviour {
	public	enum TutoState {
		None,
		Chain,
	}

	public	List<TutorialObject>	tutorialObjects;

	private	int						currentIndex;
	public	TutorialObject.TutorialType ctype;

	private	static	TutorialProcess	instance;
	public	static	TutoState		state;

	public	TutorialObject			focused;

	public	static	TutorialProcess Instance {
		get { return instance; }
	}

	public	void StartTutorial() {
	}

	private	IEnumerator WaitStart() {
		while(instance != null) {
			yield return null;
		}
		currentIndex	= 0;
		instance		= this;
		state			= TutoState.None;
		OnNext();
	}

	public	void OnNext() {
		// After a WaitTouch or DynamicWaitTouch step OnNext returns at once, so those steps
		// advance through a direct WaitTouchNext call.
		if(currentIndex > 0 && (ctype == TutorialObject.TutorialType.WaitTouch || ctype == TutorialObject.TutorialType.DynamicWaitTouch)) {
			return;
		}
		WaitTouchNext();
	}

	public void WaitTouchNext() {
		if(currentIndex == tutorialObjects.Count) {
			instance	= null;
			if(GirlTextPopup.Instance != null) {
				NGUITools.Destroy(GirlTextPopup.Instance.cachedGameObject);
			}
			return;
		}
		ctype	= tutorialObjects[currentIndex].type;
		tutorialObjects[currentIndex++].Process(OnNext);
	}

	public	void	DirectDestroy() {
		// While a step is focused, this skips ahead to the matching unfocus step and runs it with
		// no callback, which returns the target before the popup is destroyed.
		if(focused != null) {
			if(focused.type == TutorialObject.TutorialType.Focus) {
				while (true) {
					if(tutorialObjects[currentIndex].type == TutorialObject.TutorialType.UnFocus) {
						tutorialObjects[currentIndex].Process(null);
						break;
					}
					else {
						currentIndex++;
					}
				}
			} else if(focused.type == TutorialObject.TutorialType.DynamicFocus) {
				while (true) {
					if(tutorialObjects[currentIndex].type == TutorialObject.TutorialType.DynamicUnFocus) {
						tutorialObjects[currentIndex].Process(null);
						break;
					}
					else {
						currentIndex++;
					}
				}
			}
		}

		instance	= null;
		if(GirlTextPopup.Instance != null) {
			NGUITools.Destroy(GirlTextPopup.Instance.cachedGameObject);
		}
	}
}
