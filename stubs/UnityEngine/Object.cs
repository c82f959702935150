// Stands in for UnityEngine.Object: base of engine objects (destroyed ones compare equal to null), Destroy, Instantiate, DontDestroyOnLoad.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;
		static int lastId;
		readonly int id = ++lastId;

		public string name
		{
			get { return this is Component c && (object)c.go != null ? ((Object)c.go)._name : _name; }
			set { if (this is Component c && (object)c.go != null) ((Object)c.go)._name = value; else _name = value; }
		}
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed;
			bool bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !((object)o == null || o.destroyed); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		// Destroyed at the end of the frame (after t seconds if given).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (t > 0f) EngineLoop.Schedule(t, null, null, 0f, () => EngineLoop.pendingDestroy.Add(obj));
			else EngineLoop.pendingDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if ((object)g != null) g.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Cloner.Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Cloner.Instantiate(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Cloner.Instantiate(original, parent, true, position, rotation); }
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
