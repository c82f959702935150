// Replaces NGUI's UIToggle: value with onChange (UIToggle.current set meanwhile); toggles of one group turn each other off; takes startsActive at Start.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (mStarted) Set(value, true); else startsActive = value; }
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive, true);
	}

	void OnClick()
	{
		if (!enabled) return;
		if (group != 0 && value) return;
		value = !value;
	}

	/// <summary>
	/// NGUI's Set also shows the change on its active sprite and animation; this one only keeps the
	/// state, turns the group's other toggles off and runs onChange.
	/// </summary>
	public void Set(bool state, bool notify)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in list.ToArray())
				if (t != null && t != this && t.group == group && t.mStarted && t.mIsActive) t.Set(false, notify);
		mIsActive = state;
		if (notify) EventDelegate.Execute(onChange, ref current, this);
	}
}
