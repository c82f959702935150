// Replaces NGUI's EventDelegate: serialized fields `target` (MonoBehaviour) and `methodName` (string), e.g. {"target": "@:Main", "methodName": "OnEndLogo"}; methods found by name (private too),
// their arguments from `parameters`: each the value of a field or property of `obj` ({"obj": "@path", "field": "name"}), obj itself without a field,
// or a value given as it is ("2"), converted to the parameter's type.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[SerializeField] string mValue;

		public Parameter() { }
		public Parameter(object val) { mValue = Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture); }

		public object value
		{
			get
			{
				if (!string.IsNullOrEmpty(mValue)) return mValue; // a serialized string is "" when not given
				if (obj == null || string.IsNullOrEmpty(this.field)) return obj;
				const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo f = obj.GetType().GetField(this.field, any);
				return f != null ? f.GetValue(obj) : obj.GetType().GetProperty(this.field, any)?.GetValue(obj);
			}
		}
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;

	[NonSerialized] Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; target = call.Target as MonoBehaviour; methodName = call.Method.Name; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		int n = parameters == null ? 0 : parameters.Length;
		MethodInfo mi = null;
		for (Type t = target.GetType(); t != null && mi == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName && m.GetParameters().Length == n) { mi = m; break; }
		if (mi == null) { Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + " of " + n + " parameters"); return; }
		object[] args = n == 0 ? null : Array.ConvertAll(mi.GetParameters(), p => Arg(parameters[p.Position].value, p.ParameterType));
		try { mi.Invoke(target, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	static object Arg(object v, Type t) { return v is string && t != typeof(string) && typeof(IConvertible).IsAssignableFrom(t) ? Convert.ChangeType(v, t) : v; }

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
