// Replaces NGUI's UIButton: runs its onClick delegates on OnClick while enabled (UIButton.current set meanwhile); isEnabled stands for its collider.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	internal bool clickable = true;

	public bool isEnabled { get { return enabled && clickable; } set { clickable = value; } }

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
