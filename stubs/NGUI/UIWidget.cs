// Replaces NGUI's UIWidget: holds colour, alpha, size and depth as set on it; anchors and pixel-perfect sizes are plain (no layout, no art).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public AspectRatioSource keepAspectRatio;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>
	/// Ignored here, while NGUI anchors the widget to the target.
	/// </summary>
	public void SetAnchor(Transform t) { }
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top) { }
	public void SetAnchor(GameObject go, float left, int leftOffset, float bottom, int bottomOffset, float right, int rightOffset, float top, int topOffset) { }

	public void MakePixelPerfect() { }
}
