// The stand-in's frame loop (no Unity counterpart): life cycle calls, Invoke timers, end-of-frame Destroy, Post from other threads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		sealed class Timer
		{
			public double at; public float repeat; public MonoBehaviour owner; public string method; public Action action; public bool dead;
		}

		internal const float Frame = 1f / 30f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static double time;

		// The scene's root objects (for the start's listing).
		public static GameObject[] SceneRoots() { return objects.FindAll(g => !g.destroyed && (object)g.transform._parent == null).ToArray(); }

		// Queues an action from any thread; it runs on the loop's thread at the start of the next frame.
		public static void Post(Action action) { posted.Enqueue(action); }

		// One frame: posted actions, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, end of frame, Destroy.
		public static void Step()
		{
			Time.frameCount++;
			Time.deltaTime = Frame * Time.timeScale;
			time += Time.deltaTime;
			Time.time = (float)time;

			for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action a); n--)
				Guard(a);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && !mb.destroyed && mb._enabled && mb.go.Live)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			Broadcast("FixedUpdate");
			Broadcast("Update");
			RunTimers();
			Coroutines.Resume(Coroutines.Phase.Normal);
			Broadcast("LateUpdate");
			Coroutines.Resume(Coroutines.Phase.EndOfFrame);
			FlushDestroy();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// Destroys every scene object (DontDestroyOnLoad ones too) and clears queues and caches, for a new boot in the same process.
		public static void Reset()
		{
			for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
			{
				foreach (GameObject g in SceneRoots()) DestroyNow(g);
				FlushDestroy();
				objects.RemoveAll(g => g.destroyed);
			}
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			timers.Clear();
			Coroutines.all.Clear();
			while (posted.TryDequeue(out _)) { }
			Resources.ClearCache();
			time = 0;
			Time.time = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static void Broadcast(string method)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb._enabled && mb.go.Live && Method(mb.GetType(), method) != null)
					Call(mb, method);
		}

		internal static void Schedule(float delay, MonoBehaviour owner, string method, float repeat, Action action)
		{
			timers.Add(new Timer { at = time + delay, owner = owner, method = method, repeat = repeat, action = action });
		}
		internal static void Cancel(MonoBehaviour owner, string method)
		{
			foreach (Timer t in timers)
				if (ReferenceEquals(t.owner, owner) && (method == null || t.method == method)) t.dead = true;
			timers.RemoveAll(t => t.dead);
		}
		static void RunTimers()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (t.dead || t.at > time + 1e-5) continue;
				if ((object)t.owner != null)
				{
					if (t.owner.destroyed) { t.dead = true; continue; }
					if (t.repeat > 0f) t.at += t.repeat; else t.dead = true;
					if (Method(t.owner.GetType(), t.method) == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
					else Call(t.owner, t.method);
				}
				else
				{
					t.dead = true;
					Guard(t.action);
				}
			}
			timers.RemoveAll(t => t.dead);
		}

		static void FlushDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		// --- life cycle ---

		// Awake (once) then OnEnable, for a behaviour whose object is active in the scene.
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb._enabled && !mb.onEnabled && !mb.destroyed && mb.go.Live)
			{
				mb.onEnabled = true;
				Call(mb, "OnEnable");
			}
		}

		// Runs the life cycle if g has become active or inactive in the scene (was: whether it was before the change).
		internal static void LiveChanged(GameObject g, bool was)
		{
			bool now = g.Live;
			if (was && !now) Deactivated(g);
			else if (!was && now) Activated(g);
		}

		// g has just become active in the scene.
		static void Activated(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (!g.Live) return;
				if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			}
			PlayEvents(g, null); // each activation replays the clip, as an Animator does
			foreach (Transform ch in g.transform.children.ToArray())
				if (g.Live && ch.go._active && !ch.go.destroyed) Activated(ch.go);
		}

		// Schedules g's animation events of the clip that plays when the Animator's bool `when` turns true (null: on activation).
		internal static void PlayEvents(GameObject g, string when)
		{
			if (g.events == null) return;
			foreach (Prefab.Event e in g.events)
			{
				if (e.when != when) continue;
				string m = e.method;
				Schedule(e.delay, null, null, 0f, () => { if (g.Live) g.SendMessage(m); });
			}
		}

		// g has just stopped being active in the scene.
		static void Deactivated(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb) Disable(mb);
			foreach (Transform ch in g.transform.children.ToArray())
				if (ch.go._active) Deactivated(ch.go);
		}

		// Stops mb's coroutines; OnDisable if it is enabled.
		static void Disable(MonoBehaviour mb)
		{
			Coroutines.Stop(mb, co => true);
			if (mb.onEnabled)
			{
				mb.onEnabled = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || (object)mb.go == null || !mb.go.Live || !mb.awoken) return;
			if (mb._enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			else if (!mb._enabled && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject g)
			{
				List<GameObject> all = new List<GameObject>();
				Subtree(g, all);
				if (g.Live) Deactivated(g);
				foreach (GameObject x in all)
					foreach (Component c in x.comps.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				foreach (GameObject x in all)
				{
					x.destroyed = true;
					foreach (Component c in x.comps) c.destroyed = true;
				}
				g.transform._parent?.children.Remove(g.transform);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		// g and the objects under it, parents first.
		internal static void Subtree(GameObject g, List<GameObject> all)
		{
			all.Add(g);
			foreach (Transform ch in g.transform.children) Subtree(ch.go, all);
		}

		// Puts an inert (template-built) tree into the scene and runs its life cycle.
		internal static void Promote(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(root, all);
			foreach (GameObject g in all)
			{
				g.asset = false;
				objects.Add(g);
				foreach (Component c in g.comps) if (c is MonoBehaviour mb) behaviours.Add(mb);
			}
			if (root.Live) Activated(root);
		}

		// --- messages by reflection ---

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The method of that name (no or one parameter) on the type or its bases, private ones too.
		internal static MethodInfo Method(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(Any))
						if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = mi; break; }
				methods[(type, name)] = m;
				return m;
			}
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null || m.GetParameters().Length != 0) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		// Calls the method on every MonoBehaviour of an active g (disabled ones too); false when none has it.
		internal static bool Send(GameObject g, string name, object value)
		{
			bool any = false;
			if (!g.activeInHierarchy) return false;
			foreach (Component c in g.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = Method(mb.GetType(), name);
				if (m == null) continue;
				any = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				}
				try
				{
					object r = m.Invoke(mb, args);
					if (r is IEnumerator e && g.Live) mb.StartCoroutine(e);
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				catch (ArgumentException e) { Debug.LogException(e); }
			}
			return any;
		}

		static readonly Dictionary<Type, List<Type>> required = new Dictionary<Type, List<Type>>();
		// Types named by [RequireComponent] on the type and its bases.
		internal static List<Type> Required(Type type)
		{
			lock (required)
			{
				if (required.TryGetValue(type, out List<Type> l)) return l;
				l = new List<Type>();
				foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (a.type != null) l.Add(a.type);
				required[type] = l;
				return l;
			}
		}
	}
}
