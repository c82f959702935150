// Stands in for UnityEngine.GameObject: components, active state, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool _active = true;
		internal bool asset;          // a template (prefab or bundle asset): no life cycle until instantiated
		internal bool dontDestroy;
		internal List<Prefab.Event> events;
		internal bool eventsFired;

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { asset = false; EngineLoop.objects.Add(this); }
		public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool inert)
		{
			this.name = name;
			asset = inert;
			Transform t = new Transform();
			t.go = this;
			comps.Add(t);
		}

		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { for (Transform t = transform; (object)t != null; t = t._parent) if (!t.go._active) return false; return true; }
		}
		// Active in the scene: the life cycle runs.
		internal bool Live { get { return !asset && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = Live;
			_active = value;
			bool now = Live;
			if (was && !now) EngineLoop.Deactivated(this);
			else if (!was && now) EngineLoop.Activated(this);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			foreach (Type req in EngineLoop.Required(type))
				if (GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (Exception e) { Debug.LogException(e.InnerException ?? e); return null; }
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb && !asset)
			{
				EngineLoop.behaviours.Add(mb);
				if (Live) EngineLoop.Wake(mb);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in comps) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l, true);
			return l.Count > 0 ? l[0] : default(T);
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			foreach (Component c in GetComponentsInChildren<Component>(includeInactive)) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l, false);
			return l.ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in GetComponentsInChildren<Component>(includeInactive)) if (type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		static bool Collect<T>(GameObject g, bool inactive, List<T> l, bool first)
		{
			if (!inactive && !g.activeInHierarchy) return false;
			foreach (Component c in g.comps) if (c is T t) { l.Add(t); if (first) return true; }
			foreach (Transform ch in g.transform.children.ToArray())
				if (Collect(ch.go, inactive, l, first) && first) return true;
			return false;
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t._parent)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Broadcast(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		static bool Broadcast(GameObject g, string m, object v)
		{
			if (!g.activeInHierarchy) return false;
			bool any = EngineLoop.Send(g, m, v);
			foreach (Transform ch in g.transform.children.ToArray()) any |= Broadcast(ch.go, m, v);
			return any;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
