using UnityEngine;

/// Shows or hides the widget on its object.
public class WidgetEnabler : MonoBehaviour
{
	public void SetEnable(bool enable)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.enabled = enable;
	}
}
