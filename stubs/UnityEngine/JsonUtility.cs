// Stands in for UnityEngine.JsonUtility: Unity's field rules applied to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldResolver(),
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj) { return obj == null ? "" : JsonConvert.SerializeObject(obj, settings); }
		/// <summary>
		/// The type is not checked here: Unity throws an ArgumentException for types derived from
		/// UnityEngine.Object, such as MonoBehaviour or ScriptableObject, while this stub hands
		/// them to Newtonsoft.
		/// </summary>
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

		// Public or [SerializeField] instance fields (base class first), not [NonSerialized], of types Unity serializes; no properties.
		class UnityFieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var list = new List<MemberInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					var own = new List<MemberInfo>();
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, true))
							own.Add(f);
					list.InsertRange(0, own);
				}
				return list;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.ValueProvider = new EmptyForNull(p.ValueProvider, ((FieldInfo)member).FieldType);
				return p;
			}

			static bool Serializable(Type t, bool allowCollection)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), false);
				if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], false);
				if (t.IsAbstract || t.IsArray || t.Assembly == typeof(object).Assembly || typeof(Object).IsAssignableFrom(t) || typeof(System.Collections.IEnumerable).IsAssignableFrom(t)) return false;
				return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(JsonUtility).Assembly);
			}
		}

		// Unity writes a null string, array or list as empty.
		class EmptyForNull : IValueProvider
		{
			readonly IValueProvider inner; readonly Type type;
			public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
			public void SetValue(object target, object value) { inner.SetValue(target, value); }
			public object GetValue(object target)
			{
				object v = inner.GetValue(target);
				if (v != null) return v;
				if (type == typeof(string)) return "";
				if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
				if (type.IsGenericType) return Activator.CreateInstance(type);
				// A null field of a [Serializable] class type is written as null here, while Unity
				// cannot store null there and writes an instance with default field values.
				return null;
			}
		}
	}
}
