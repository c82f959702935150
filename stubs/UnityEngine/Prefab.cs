// The stand-in's prefab loader (no Unity counterpart): builds GameObjects from the plain JSON prefab files (format in README.md, "Prefabs").
// Prefab.FromJson(json, assetName) -> a template (an asset: no life cycle until instantiated);
// Prefab.Make(type) -> a scene object made as a prefab's root, from Resources/<TypeName>.prefab if there is one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Prefab
	{
		internal sealed class Event { public string method; public float delay; public string when; }

		const int AutoDepth = 3;
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();

		internal static GameObject FromJson(string json, string assetName)
		{
			JObject node;
			try { node = JObject.Parse(json); }
			catch (JsonException e) { Debug.LogError("Prefab " + assetName + ": " + e.Message); return null; }
			return Build(node, assetName);
		}

		public static GameObject Make(Type type)
		{
			string file = Resources.FindFile(type.Name, ".prefab");
			JObject node = new JObject();
			if (file != null)
			{
				try { node = JObject.Parse(File.ReadAllText(file)); }
				catch (JsonException e) { Debug.LogError("Prefab " + file + ": " + e.Message); }
			}
			if (node["components"] is JArray list)
			{
				bool has = false;
				foreach (JToken c in list) has |= FindType(TypeName(c)) == type;
				if (!has) list.Insert(0, type.FullName);
			}
			GameObject g = Build(node, type.Name);
			EngineLoop.Promote(g);
			return g;
		}

		internal static GameObject Build(JObject node, string assetName)
		{
			Dictionary<Component, JObject> given = new Dictionary<Component, JObject>(ReferenceEqualityComparer.Instance);
			GameObject root = Node(node, assetName, true, given);
			foreach (KeyValuePair<Component, JObject> p in given) SetMembers(p.Key, p.Value, root, assetName);
			AutoFill(root, given);
			return root;
		}

		// Whether a template answers a load of that type (itself or one of its components), and that answer.
		internal static bool IsPart(Type type) { return type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type); }
		internal static Object Part(GameObject template, Type type) { return type == typeof(Object) || type == typeof(GameObject) ? template : template?.GetComponent(type); }

		// A "components" item: "Type" or {"type": "Type", ...}.
		static string TypeName(JToken item) { return item.Type == JTokenType.String ? (string)item : (string)item["type"]; }

		static GameObject Node(JObject node, string assetName, bool isRoot, Dictionary<Component, JObject> given)
		{
			GameObject g = new GameObject((string)node["name"] ?? assetName, true);
			g._active = node["active"] == null || (bool)node["active"];
			Component first = null;
			if (node["components"] is JArray comps)
			{
				List<Component> listed = new List<Component>();
				foreach (JToken item in comps)
				{
					string tn = TypeName(item);
					Type t = FindType(tn);
					if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("Prefab " + assetName + ": no component type " + tn); continue; }
					// one that a listed component required is taken; a type listed twice is two components
					Component c = g.GetComponent(t) is Component had && had.GetType() == t && !listed.Contains(had) ? had : g.AddComponent(t);
					if (c == null) continue;
					listed.Add(c);
					first = first ?? c;
					if (item is JObject o && o["fields"] is JObject f) given[c] = f;
					if (item is JObject d && d["enabled"] != null && c is Behaviour b) b._enabled = (bool)d["enabled"];
				}
			}
			else if (isRoot)
			{
				Type t = FindType(assetName);
				if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) first = g.AddComponent(t);
			}
			if (node["fields"] is JObject sf)
			{
				if (first != null) given[first] = sf;
				else Debug.LogError("Prefab " + assetName + ": \"fields\" on a node without components");
			}
			if (node["events"] is JArray ev)
			{
				g.events = new List<Event>();
				foreach (JToken e in ev) g.events.Add(new Event { method = (string)e["method"], delay = (float?)e["delay"] ?? 0f, when = (string)e["when"] });
			}
			if (node["children"] is JArray ch)
				foreach (JToken c in ch) Node((JObject)c, "GameObject", false, given).transform.Attach(g.transform);
			return g;
		}

		// Omitted serialized fields: strings "", arrays and lists empty, [Serializable] classes made;
		// a GameObject/Component field holds the listed child of its name, else gets a child named after it holding that component (not a type already on the path; depth-limited).
		static void AutoFill(GameObject root, Dictionary<Component, JObject> given)
		{
			List<GameObject> tree = new List<GameObject>();
			EngineLoop.Subtree(root, tree);
			List<(GameObject, int)> work = tree.ConvertAll(g => (g, 0));
			for (int i = 0; i < work.Count; i++)
			{
				(GameObject g, int depth) = work[i];
				foreach (Component c in g.comps.ToArray())
				{
					if (c.GetType().Assembly == engine) continue;
					given.TryGetValue(c, out JObject gf);
					foreach (FieldInfo f in Cloner.Fields(c.GetType()))
					{
						if (f.GetValue(c) != null) continue;
						Type ft = f.FieldType;
						if (!typeof(Object).IsAssignableFrom(ft)) { f.SetValue(c, Default(ft, 0)); continue; }
						if (gf != null && gf.ContainsKey(f.Name)) continue;
						Transform named = g.transform.children.Find(t => t.go.name == f.Name);
						if ((object)named != null && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)))
						{
							// a listed child named after the field is the one it holds
							f.SetValue(c, ft == typeof(GameObject) ? named.go : (object)(named.go.GetComponent(ft) ?? (ft.IsAbstract ? null : named.go.AddComponent(ft))));
							continue;
						}
						if (depth >= AutoDepth || ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) continue;
						if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
						if (ft != typeof(GameObject) && ft != typeof(Transform) && OnPath(g, ft)) continue;
						// Unlike Unity, where an unassigned object reference field stays null,
						// such a field here gets a new child named after it that holds the
						// component, and that child is then filled the same way, one level deeper,
						// up to AutoDepth.
						GameObject k = new GameObject(f.Name, true);
						k.transform.Attach(g.transform);
						f.SetValue(c, ft == typeof(GameObject) ? k : (object)k.AddComponent(ft));
						work.Add((k, depth + 1));
					}
				}
			}
		}
		static bool OnPath(GameObject g, Type t)
		{
			for (Transform x = g.transform; (object)x != null; x = x._parent)
				if (x.go.GetComponent(t) != null) return true;
			return false;
		}

		static object Default(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (Cloner.IsList(t)) return Activator.CreateInstance(t);
			if (t.IsClass && depth < 5 && Cloner.SerializableType(t))
			{
				object o = Cloner.New(t);
				FillDefaults(o, depth + 1);
				return o;
			}
			return null;
		}
		static void FillDefaults(object o, int depth)
		{
			foreach (FieldInfo f in Cloner.Fields(o.GetType()))
				if (!typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null) f.SetValue(o, Default(f.FieldType, depth));
		}

		// Fills the omitted serialized fields of o (see FillDefaults), then sets the given ones.
		internal static object Fill(object o, JObject fields, GameObject root, string ctx)
		{
			if (!o.GetType().IsValueType) FillDefaults(o, 0);
			SetMembers(o, fields, root, ctx);
			return o;
		}

		// Sets fields (or properties) of target from a JSON object.
		static void SetMembers(object target, JObject fields, GameObject root, string ctx)
		{
			Type t = target.GetType();
			foreach (KeyValuePair<string, JToken> p in fields)
			{
				MemberInfo m = Member(t, p.Key);
				try
				{
					if (m is FieldInfo f) f.SetValue(target, Convert(p.Value, f.FieldType, root));
					else if (m is PropertyInfo pi) pi.SetValue(target, Convert(p.Value, pi.PropertyType, root));
					else Debug.LogError("Prefab " + ctx + ": " + t.Name + " has no field " + p.Key);
				}
				catch (Exception e) { Debug.LogError("Prefab " + ctx + ": " + t.Name + "." + p.Key + ": " + (e.InnerException ?? e).Message); }
			}
		}
		static MemberInfo Member(Type type, string name)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, any);
				if (f != null && !f.IsInitOnly) return f;
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, any);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static object Convert(JToken tok, Type t, GameObject root)
		{
			if (tok == null || tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (typeof(Object).IsAssignableFrom(t)) return Ref(tok, t, root);
			if (t == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Formatting.None);
			if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
			if (tok is JArray ja)
			{
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(t.GetElementType(), ja.Count);
					for (int i = 0; i < ja.Count; i++) a.SetValue(Convert(ja[i], t.GetElementType(), root), i);
					return a;
				}
				if (Cloner.IsList(t))
				{
					System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(t);
					foreach (JToken e in ja) l.Add(Convert(e, t.GetGenericArguments()[0], root));
					return l;
				}
				if (t.IsValueType && !t.IsPrimitive)
				{
					// Color [r,g,b,a], Vector [x,y,z], Rect, Quaternion...: numbers into the public fields in order.
					object box = Activator.CreateInstance(t);
					List<FieldInfo> fs = new List<FieldInfo>();
					foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) if (f.FieldType.IsPrimitive) fs.Add(f);
					if (t == typeof(Color) && ja.Count == 3) fs[3].SetValue(box, 1f);
					for (int i = 0; i < ja.Count && i < fs.Count; i++) fs[i].SetValue(box, ja[i].ToObject(fs[i].FieldType));
					return box;
				}
			}
			if (tok is JObject jo && !t.IsPrimitive) return Fill(Cloner.New(t), jo, root, root?.name);
			if (tok is JValue jv && !t.IsPrimitive && t != typeof(decimal) && Nullable.GetUnderlyingType(t) == null)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
					if (m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsPrimitive)
						return m.Invoke(null, new[] { jv.ToObject(m.GetParameters()[0].ParameterType) });
			if (tok is JValue given && t.GetConstructor(new[] { typeof(object) }) != null) return Activator.CreateInstance(t, given.Value);
			return tok.ToObject(t);
		}

		// "@" root, "@A/B" an object of the tree, "@A/B:Type" its component; an inline node: a template; another string: an asset placeholder.
		static object Ref(JToken tok, Type t, GameObject root)
		{
			if (tok is JObject jo)
			{
				if (typeof(ScriptableObject).IsAssignableFrom(t)) return Fill(Cloner.New(t), jo, root, t.Name);
				return Pick(Build(jo, (string)jo["name"] ?? t.Name), t, null);
			}
			string s = (string)tok;
			if (!s.StartsWith("@")) return Placeholder(t, s);
			string path = s.Substring(1), typeName = null;
			int colon = path.IndexOf(':');
			if (colon >= 0) { typeName = path.Substring(colon + 1); path = path.Substring(0, colon); }
			GameObject g = path.Length == 0 ? root : Find(root, path);
			if (g == null) { Debug.LogError("Prefab " + root.name + ": no object " + s); return null; }
			return Pick(g, t, typeName);
		}

		static object Pick(GameObject g, Type t, string typeName)
		{
			Type ct = typeName != null ? FindType(typeName) : t;
			if (ct == null) { Debug.LogError("Prefab: no type " + typeName); return null; }
			if (ct == typeof(GameObject) || (typeName == null && t == typeof(Object))) return g;
			Component c = g.GetComponent(ct);
			if (c == null && !ct.IsAbstract && ct != typeof(Component) && ct != typeof(Behaviour) && ct != typeof(MonoBehaviour) && typeof(Component).IsAssignableFrom(ct))
				c = g.AddComponent(ct);
			return c;
		}

		static GameObject Find(GameObject root, string path)
		{
			GameObject g = root;
			foreach (string part in path.Split('/'))
			{
				GameObject next = null;
				foreach (Transform ch in g.transform.children) if (ch.go.name == part) { next = ch.go; break; }
				if (next == null && g == root) next = Deep(root, part);
				if (next == null) return null;
				g = next;
			}
			return g;
		}
		static GameObject Deep(GameObject g, string name)
		{
			foreach (Transform ch in g.transform.children)
			{
				if (ch.go.name == name) return ch.go;
				GameObject r = Deep(ch.go, name);
				if (r != null) return r;
			}
			return null;
		}

		// A blank asset of that name: a prefab of that name from Resources if any, else an empty object (with the component), or a bare asset.
		internal static Object Placeholder(Type t, string name)
		{
			if (placeholders.TryGetValue((t, name), out Object o)) return o;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = Resources.Load(name, typeof(GameObject)) as GameObject;
				if (g == null)
					g = t == typeof(GameObject) || t.IsAbstract ? new GameObject(name, true) : Build(new JObject { ["name"] = name, ["components"] = new JArray(t.FullName) }, name);
				o = Pick(g, t, null) as Object;
			}
			else if (!t.IsAbstract)
			{
				o = (Object)Cloner.New(t);
				o.name = name;
			}
			return placeholders[(t, name)] = o;
		}
		internal static void ClearCache() { placeholders.Clear(); }

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		// A type by full or short name, across the loaded assemblies (the game's Assembly-CSharp first).
		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (types)
			{
				if (types.TryGetValue(name, out Type t)) return t;
				List<Assembly> asms = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				asms.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
				foreach (Assembly a in asms)
				{
					t = a.GetType(name);
					if (t == null && Rank(a) < 2)
						foreach (Type x in SafeTypes(a)) if (x.Name == name || x.FullName == name) { t = x; break; }
					if (t != null) return types[name] = t;
				}
				return null;
			}
		}
		static int Rank(Assembly a)
		{
			string n = a.GetName().Name;
			return n == "Assembly-CSharp" ? 0 : a == engine ? 1 : 2;
		}
		static Type[] SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, x => x != null); }
		}
	}
}
