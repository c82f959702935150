// Replaces NGUI's UIPanel: depth (or depthTargetPanel's depth + depthDiff), alpha and a clip region the size of the screen (clipOffset, worldCorners); a clip move tells onClipMove. Draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	[SerializeField] int mDepth;
	[System.NonSerialized] public UIPanel depthTargetPanel;
	[System.NonSerialized] public int depthDiff;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset;
	public OnClippingMoved onClipMove;

	public int depth
	{
		get { return depthTargetPanel != null ? depthTargetPanel.depth + depthDiff : mDepth; }
		set { mDepth = value; }
	}

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right of the clip region (the screen, moved by clipOffset), in world space.
	public Vector3[] worldCorners
	{
		get
		{
			float w = Screen.width * 0.5f, h = Screen.height * 0.5f;
			float x = mClipOffset.x, y = mClipOffset.y;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x - w, y - h, 0f)), t.TransformPoint(new Vector3(x - w, y + h, 0f)),
				t.TransformPoint(new Vector3(x + w, y + h, 0f)), t.TransformPoint(new Vector3(x + w, y - h, 0f)) };
		}
	}

	public void Refresh() { }
}
