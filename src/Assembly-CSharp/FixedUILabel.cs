using UnityEngine;

/// Label whose text is its values put into a fixed format (textFormat).
[RequireComponent(typeof(UILabel))]
public class FixedUILabel : CachedMonoBehaviour
{
	[SerializeField]
	string format = "{0}";
	UILabel _uiLabel;

	public UILabel uiLabel
	{
		get
		{
			if (_uiLabel == null) _uiLabel = GetComponent<UILabel>();
			return _uiLabel;
		}
	}

	public string textFormat
	{
		get { return format; }
		set { format = value; }
	}

	public object text
	{
		set { SetText(value); }
	}

	public void SetText(params object[] values)
	{
		uiLabel.text = string.Format(format, values);
	}
}
