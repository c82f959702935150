// Stands in for Unity's serialization as Instantiate uses it: copies serialized fields, remapping references inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static bool IsBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object) || t == typeof(ValueType);
		}

		// The fields Unity would serialize: public or [SerializeField], not [NonSerialized], not static/readonly/const, of a serializable type.
		// Engine stand-in types (other than the object bases) keep all their instance fields.
		internal static FieldInfo[] Fields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] r)) return r;
				List<FieldInfo> l = new List<FieldInfo>();
				for (Type t = type; t != null && !IsBase(t); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Declared))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (t.Assembly == engine) { l.Add(f); continue; }
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (SerializableType(f.FieldType)) l.Add(f);
					}
				return fieldCache[type] = l.ToArray();
			}
		}

		internal static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && SerializableType(t.GetElementType());
			if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && SerializableType(e); }
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
			if (t.Assembly == engine && t.IsValueType) return true;
			string ns = t.Namespace ?? "";
			if (ns == "System" || ns.StartsWith("System.")) return false;
#pragma warning disable SYSLIB0050
			return (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
		}
		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static object New(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object uo) return map.TryGetValue(uo, out Object m) ? m : uo;
			Type t = v.GetType();
			// Structs come back as a plain copy, so a list, array or object reference held inside
			// one is shared with the original and not remapped to the clone, where Unity's
			// serialization copies and remaps it.
			if (t.IsValueType || v is string) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (IsList(t))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) r.Add(Copy(o, map, depth + 1));
				return r;
			}
			if (!SerializableType(t)) return null;
			// The copy takes the value's own runtime type, so a subclass held in a field declared
			// as its base stays that subclass, where Unity's serialization would store it as the
			// declared type.
			object n = New(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v = f.GetValue(src);
				if (v != null && !(v is Object) && !(v is string) && !(v is Array) && !v.GetType().IsValueType && !IsList(v.GetType()) && !SerializableType(v.GetType())) continue;
				try { f.SetValue(dst, Copy(v, map, depth)); }
				catch (Exception e) { Debug.LogWarning("Instantiate: field " + f.Name + ": " + e.Message); }
			}
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name, true);
			g._active = s._active;
			g.layer = s.layer;
			g.events = s.events;
			Transform st = s.transform, gt = g.transform;
			gt._lp = st._lp; gt._lr = st._lr; gt._ls = st._ls;
			map[s] = g;
			map[st] = gt;
			if ((object)parent != null) gt.Attach(parent);
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n;
				try { n = (Component)New(c.GetType()); }
				catch (Exception e) { Debug.LogException(e.InnerException ?? e); continue; }
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children) CloneTree(ch.go, gt, map);
			return g;
		}

		internal static T Instantiate<T>(T original, Vector3? pos, Quaternion? rot) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if ((object)src == null)
			{
				Object o = (Object)New(original.GetType());
				map[original] = o;
				CopyFields(original, o, map, 0);
				o.name = original.name + "(Clone)";
				return (T)o;
			}
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component sc && !(sc is Transform))
				{
					if (sc is Behaviour sb) ((Behaviour)p.Value)._enabled = sb._enabled;
					CopyFields(sc, p.Value, map, 0);
				}
			root.name = src.name + "(Clone)";
			if (pos != null) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
			EngineLoop.Promote(root);
			return (T)map[original];
		}
	}
}
