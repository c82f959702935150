// Replaces NGUI's EventDelegate: serialized fields `target` (MonoBehaviour) and `methodName` (string), e.g. {"target": "@:Main", "methodName": "OnEndLogo"}; methods found by name (private too), with `parameters` if the method takes any.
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
	public string[] parameters;	// the method's arguments, as NGUI's inspector sets them (e.g. ["1"] for OnDetailBtn(int))

	[NonSerialized] Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; target = call.Target as MonoBehaviour; methodName = call.Method.Name; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		MethodInfo mi = null;
		int n = parameters == null ? 0 : parameters.Length;
		for (Type t = target.GetType(); t != null && mi == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName && m.GetParameters().Length == n) { mi = m; break; }
		if (mi == null) { Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()"); return; }
		object[] args = n == 0 ? null : new object[n];
		for (int i = 0; i < n; i++) args[i] = System.Convert.ChangeType(parameters[i], mi.GetParameters()[i].ParameterType);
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
