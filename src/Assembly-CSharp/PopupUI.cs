/*
 * Base for stacked popups that open onto the UI manager's stack, optionally with a fixed panel
 * depth or a depth relative to another panel. Back hides or destroys the popup, then runs onBack,
 * which other popups use to queue the next step after closing.
 */
using UnityEngine;

public class PopupUI : Stackable<PopupUI>
{
	UIPanel _mPanel;
	protected UIPanel mPanel
	{
		get
		{
			if(_mPanel == null)
			{
				_mPanel = GetComponent<UIPanel>();
			}
			return _mPanel;
		}
	}

	protected int panelDepth
	{
		get
		{
			// Without a UIPanel the depth is reported as 1.
			if(mPanel == null) return 1;
			return mPanel.depth;
		}
	}

	/// <summary>
	/// The depth is set before the popup is pushed, so it is already in place when shown.
	/// </summary>
	public void Open(int panelDepth)
	{
		if(mPanel != null)
		{
			mPanel.depth = panelDepth;
		}
		Open();
	}

	public void Open(UIPanel target_panel, int depth_diff)
	{
		if(mPanel != null)
		{
			mPanel.depthTargetPanel = target_panel;
			mPanel.depthDiff = depth_diff;
		}
		Open();
	}
	
	public override void Open()
	{
		UIManager.PushStackable(this, false);
	}

	/// <summary>
	/// Does nothing if already hidden, so a repeated back does not run onBack twice; onBack runs
	/// last, after the popup is gone.
	/// </summary>
	public override void Back()
	{
		if(this.cachedGameObject.activeSelf == false) return;
		PopupManager.Instance.PlayNagative();
		base.Back();
		if(destroyOnBack)
		{
			// Destroying also frees unused draw calls and assets and forces a garbage collection.
			Destroy(cachedGameObject);
			UIDrawCall.ReleaseInactive();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		else
		{
			cachedGameObject.SetActive(false);
		}
		onBack.Invoke();
	}
}
