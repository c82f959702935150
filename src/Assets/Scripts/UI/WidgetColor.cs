using UnityEngine;

/// Tints the widget on its object: enable or disable colour.
public class WidgetColor : MonoBehaviour
{
	public Color enableColor = Color.white;
	public Color disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public void SetEnable(bool enable)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = enable ? enableColor : disableColor;
	}
}
