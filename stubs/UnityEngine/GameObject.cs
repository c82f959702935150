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

		/// <summary>
		/// Any int is accepted here, while Unity keeps layers within 0 to 31 and logs an error for
		/// a value outside that range.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }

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
			EngineLoop.LiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type)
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
		internal Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l, true);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l, false);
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

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName)
		{
			if (!Broadcast(this, methodName)) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		static bool Broadcast(GameObject g, string m)
		{
			if (!g.activeInHierarchy) return false;
			bool any = EngineLoop.Send(g, m, null);
			foreach (Transform ch in g.transform.children.ToArray()) any |= Broadcast(ch.go, m);
			return any;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
