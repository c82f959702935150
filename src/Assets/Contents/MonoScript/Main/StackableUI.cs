/*
 * Stack screens that close behind a fade. Open hides the previous current screen when stacking,
 * closes it otherwise, and leaves the main UI alone. BackCauseOpen runs onBack, pops, destroys or
 * hides this screen, then re-shows current when isStack is set.
 */
using System;
using UnityEngine;

public class StackableUI : Stackable<StackableUI>
{
	public static StackableUI mainUI;

	public override void Back()
	{
		PopupManager.Instance.PlayNagative();
		Action fade = BackCauseOpen;

		UIManager.Instance.SetFade ( fade, null );
	}

	public void BackCauseOpen()
	{
		onBack.Invoke();
		UIManager.PopStackable();

		if( destroyOnBack )
		{
			Destroy( cachedGameObject );
			UIDrawCall.ReleaseInactive();	// 닫힌 UI를 메모리해제
			Resources.UnloadUnusedAssets();	// 비사용 메모리 해제
			System.GC.Collect();

		}
		else
		{
			cachedGameObject.SetActive( false );
		}

		if( isStack )
		{
			current.OnTop();
		}
	}

	public override void Open()
	{
		if ( current != null && current.Equals( mainUI ) == false )
		{
			// 이전 스텍 숨기기
			if( isStack )
			{
				current.OnBottom( true );
			}
			else
			{
				current.BackCauseOpen();
			}
		}

		base.Open();
	}
}
