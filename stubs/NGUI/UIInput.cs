// Replaces NGUI's UIInput: value shown on its label, onSubmit run on Submit() (UIInput.current set meanwhile).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	[SerializeField] string mValue = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public string value { get { return mValue; } set { Set(value, true); } }

	// Nothing listens to changes, so notify changes nothing.
	public void Set(string value, bool notify)
	{
		if (value == null) value = "";
		if (value == mValue) return;
		mValue = value;
		if (label != null) label.text = value;
	}

	// What NGUI does on the Return key: runs the onSubmit delegates.
	public void Submit() { EventDelegate.Execute(onSubmit, ref current, this); }
}
