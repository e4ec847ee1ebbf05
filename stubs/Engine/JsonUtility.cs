// Stand-in for the engine's JsonUtility over Newtonsoft.Json: serialized fields only, no properties, no parameterless constructor needed.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;

namespace UnityEngine {
	public static class JsonUtility {
		sealed class FieldsResolver : DefaultContractResolver {
			protected override JsonObjectContract CreateObjectContract(Type t) {
				var c = base.CreateObjectContract(t);
				if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				{
					c.OverrideCreator = args => RuntimeHelpers.GetUninitializedObject(t);
					c.CreatorParameters.Clear();
				}
				return c;
			}
			protected override IList<JsonProperty> CreateProperties(Type t, MemberSerialization ms) {
				var res = new List<JsonProperty>();
				foreach (var f in Serializer.Fields(t)) {
					// Fields holding engine objects are skipped, so they are neither written nor
					// read; the engine's JsonUtility writes them as an instanceID reference
					// instead.
					if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					var p = CreateProperty(f, ms);
					p.PropertyName = f.Name;
					p.ValueProvider = new EmptyForNull(p.ValueProvider, f.FieldType);
					p.Readable = p.Writable = true;
					res.Add(p);
				}
				return res;
			}
		}

		// Written as the engine writes them: a null string, list or array as an empty one.
		sealed class EmptyForNull : IValueProvider {
			readonly IValueProvider inner;
			readonly Type type;
			public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
			public void SetValue(object target, object value) { inner.SetValue(target, value); }
			public object GetValue(object target) {
				var v = inner.GetValue(target);
				return v ?? (type == typeof(string) || type.IsArray || typeof(System.Collections.IList).IsAssignableFrom(type) ? Serializer.NewEmpty(type, 0) : null);
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint) {
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		// Null or empty gives null; invalid JSON throws. Serialized fields left null get empty values.
		public static object FromJson(string json, Type type) {
			if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
			// Malformed JSON throws Newtonsoft's own exceptions here, where the engine's
			// JsonUtility throws an ArgumentException.
			var o = JsonConvert.DeserializeObject(json, type, settings);
			if (o != null) Serializer.InitNulls(o, 0);
			return o;
		}
	}
}
