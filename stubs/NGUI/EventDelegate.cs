// Replaces NGUI's EventDelegate: serialized fields `target` (MonoBehaviour) and `methodName` (string), e.g. {"target": "@:Main", "methodName": "OnEndLogo"}; methods found by name (private too),
// parameterless or taking the values of `parameters` (e.g. "parameters": ["2"] for OnPolicyBtn(int)).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public string[] parameters;

	[NonSerialized] Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; target = call.Target as MonoBehaviour; methodName = call.Method.Name; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		MethodInfo mi = null;
		for (Type t = target.GetType(); t != null && mi == null; t = t.BaseType)
			mi = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
				m => m.Name == methodName && m.GetParameters().Length == (parameters == null ? 0 : parameters.Length));
		if (mi == null) { Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()"); return; }
		object[] args = parameters == null ? null : Array.ConvertAll(mi.GetParameters(), p => Convert.ChangeType(parameters[p.Position], p.ParameterType));
		try { mi.Invoke(target, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			try { del.Execute(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	// Runs the list with a widget's static `current` set to self meanwhile.
	internal static void Execute<T>(List<EventDelegate> list, ref T current, T self) where T : class
	{
		T prev = current;
		current = self;
		Execute(list);
		current = prev;
	}
}

// UnityEvent-style calls that the project makes on NGUI delegate lists (button.onClick.Invoke(), RemoveAllListeners()).
public static class EventDelegateListExtensions
{
	public static void Invoke(this List<EventDelegate> list) { EventDelegate.Execute(list); }
	public static void RemoveAllListeners(this List<EventDelegate> list) { list.Clear(); }
}
