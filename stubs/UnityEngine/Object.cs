// Stands in for UnityEngine.Object: base of engine objects (destroyed ones compare equal to null), Destroy, Instantiate, DontDestroyOnLoad.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && (object)c.go != null ? ((Object)c.go)._name : _name; }
			set { if (this is Component c && (object)c.go != null) ((Object)c.go)._name = value; else _name = value; }
		}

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

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if ((object)obj != null && !obj.destroyed) EngineLoop.pendingDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			// The flag is set on child objects too, while Unity applies DontDestroyOnLoad only to
			// root GameObjects and warns otherwise.
			if ((object)g != null) g.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Cloner.Instantiate(original, position, rotation); }
	}
}
