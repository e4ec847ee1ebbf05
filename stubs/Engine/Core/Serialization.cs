// Stand-in for the engine's serializer rules: which fields are serialized, empty values for null ones, deep copies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

#pragma warning disable SYSLIB0050 // the serializer rules read [Serializable] and [NonSerialized]
namespace UnityEngine {
	internal static class Serializer {
		/// <summary>
		/// Nesting stops at depth 7 in this stub, while Unity's serializer stops at a depth of 10.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();

		static bool IsEngineBase(Type t) {
			return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
				|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		// Public or [SerializeField], not static, const, readonly or [NonSerialized], of a type the serializer handles.
		internal static FieldInfo[] Fields(Type t) {
			FieldInfo[] r;
			lock (fieldCache) if (fieldCache.TryGetValue(t, out r)) return r;
			var list = new List<FieldInfo>();
			for (var k = t; k != null && !IsEngineBase(k); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (IsSerializable(f.FieldType)) list.Add(f);
				}
			r = list.ToArray();
			lock (fieldCache) fieldCache[t] = r;
			return r;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

		internal static bool IsSerializable(Type t) {
			bool r;
			lock (serializable) if (serializable.TryGetValue(t, out r)) return r;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
			else if (t.IsArray || IsList(t)) {
				var e = ElementType(t);
				r = (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializable(e);
			}
			else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.ContainsGenericParameters || t.IsPointer) r = false;
			else if (typeof(UnityEventBase).IsAssignableFrom(t)) r = true;
			else if (t.Namespace != null && t.Namespace.StartsWith("System")) r = false;
			else r = (t.Attributes & TypeAttributes.Serializable) != 0;
			lock (serializable) serializable[t] = r;
			return r;
		}

		// Plain data: no reference inside that needs a fresh value or a copy.
		static bool IsPlain(Type t) {
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		internal static object Create(Type t) {
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// Gives every null serialized field (events, lists, arrays, strings, serializable classes) an empty value, recursively.
		internal static void InitNulls(object obj, int depth) {
			if (depth > MaxDepth) return;
			foreach (var f in Fields(obj.GetType())) {
				var ft = f.FieldType;
				if (ft.IsPrimitive || ft.IsEnum || typeof(Object).IsAssignableFrom(ft)) continue;
				if (ft.IsValueType) {
					if (IsPlain(ft)) continue;
					var boxed = f.GetValue(obj);
					InitNulls(boxed, depth + 1);
					f.SetValue(obj, boxed);
					continue;
				}
				var v = f.GetValue(obj);
				if (v == null) {
					v = NewEmpty(ft, depth);
					if (v != null) f.SetValue(obj, v);
				}
				else FillInside(v, depth);
			}
		}

		internal static object NewEmpty(Type t, int depth) {
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return Activator.CreateInstance(t);
			if (depth + 1 > MaxDepth) return null;
			var o = Create(t);
			InitNulls(o, depth + 1);
			return o;
		}

		static void FillInside(object v, int depth) {
			if (v is string || v is UnityEventBase) return;
			var list = v as IList;
			if (list != null) {
				var et = ElementType(v.GetType());
				if (IsPlain(et) || typeof(Object).IsAssignableFrom(et) || depth + 1 > MaxDepth) return;
				for (int i = 0; i < list.Count; i++) {
					if (list[i] == null) { var e = NewEmpty(et, depth); if (e != null) list[i] = e; }
					else if (et.IsValueType) { var b = list[i]; InitNulls(b, depth + 1); list[i] = b; }
					else FillInside(list[i], depth + 1);
				}
				return;
			}
			InitNulls(v, depth + 1);
		}

		// Copies the serialized fields of src into dst; engine objects found in map are replaced by their clones.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null) return null;
			var o = v as Object;
			if ((object)o != null) { Object m; return map != null && map.TryGetValue(o, out m) ? m : o; }
			var t = v.GetType();
			if (IsPlain(t)) return v;
			var ev = v as UnityEventBase;
			if (ev != null) return ev.CloneWith(map);
			if (depth > MaxDepth) return null;
			if (t.IsArray) {
				var a = (Array)v;
				var et = t.GetElementType();
				if (IsPlain(et)) return a.Clone();
				var r = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (IsList(t)) {
				var l = (IList)v;
				var r = (IList)Activator.CreateInstance(t, l.Count);
				bool plain = IsPlain(ElementType(t));
				foreach (var e in l) r.Add(plain ? e : CopyValue(e, map, depth + 1));
				return r;
			}
			var c = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : Create(t);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}
}
