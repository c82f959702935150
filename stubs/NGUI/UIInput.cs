// Replaces NGUI's UIInput: value shown on its label, onChange when it changes and onSubmit on Submit() (UIInput.current set meanwhile).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	[SerializeField] string mValue = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value { get { return mValue; } set { Set(value, true); } }

	public void Set(string value, bool notify)
	{
		if (value == null) value = "";
		if (value == mValue) return;
		mValue = value;
		if (label != null) label.text = value;
		if (notify) Run(onChange);
	}

	// What NGUI does on the Return key: runs the onSubmit delegates.
	public void Submit() { Run(onSubmit); }

	void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(list);
		current = prev;
	}
}
