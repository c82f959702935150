// Replaces NGUI's UIWidget: holds colour, alpha, size, depth and anchor target as set on it; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public AspectRatioSource keepAspectRatio;
	[System.NonSerialized] public Transform anchorTarget;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public void SetAnchor(Transform t) { anchorTarget = t; }
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top) { anchorTarget = go != null ? go.transform : null; }
	public void SetAnchor(GameObject go, float left, int leftOffset, float bottom, int bottomOffset, float right, int rightOffset, float top, int topOffset) { anchorTarget = go != null ? go.transform : null; }

	// Pixel-perfect size comes from art that is not here: the size stays as set.
	public virtual void MakePixelPerfect() { }
}
