// Stand-in for the engine's game object: components, activation, layer, tag, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>(3);
		internal Transform tr;
		internal bool activeSelfF = true, activeH;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components) {
			objName = name ?? "";
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			activeH = true;
			EngineCore.Register(this);
			EngineCore.Register(tr);
			if (components != null) foreach (var t in components) AddComponent(t);
		}
		internal GameObject(bool bare) { }

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here, while Unity throws a UnityException when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfF; } }
		public bool activeInHierarchy { get { return activeH; } }

		public void SetActive(bool value) {
			if (destroyed || activeSelfF == value) return;
			activeSelfF = value;
			EngineCore.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return tr;
			if (type == typeof(RectTransform)) return tr as RectTransform ?? ReplaceTransform();
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Serializer.InitNulls(c, 0);
			EngineCore.Register(c);
			if (activeH) c.Activated();
			return c;
		}

		RectTransform ReplaceTransform() {
			var old = tr;
			var rt = new RectTransform();
			rt.go = this;
			rt.CopyPoseFrom(old);
			rt.parentT = old.parentT;
			if ((object)old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			foreach (var ch in old.children) { ch.parentT = rt; rt.children.Add(ch); }
			old.children.Clear();
			comps[comps.IndexOf(old)] = rt;
			tr = rt;
			old.destroyed = true;
			EngineCore.Register(rt);
			EngineCore.dirty = true;
			return rt;
		}

		public T GetComponent<T>() {
			foreach (var c in comps) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type) {
			foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			var res = new List<T>();
			foreach (var c in comps) if (c is T t) res.Add(t);
			return res.ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) {
			var res = new List<T>(1);
			Walk(this, includeInactive, res, true);
			return res.Count > 0 ? res[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var res = new List<T>();
			Walk(this, includeInactive, res, false);
			return res.ToArray();
		}
		public T GetComponentInParent<T>() {
			for (var t = tr; (object)t != null; t = t.parentT) {
				if (!t.go.activeH) continue;
				foreach (var c in t.go.comps) if (c is T r) return r;
			}
			return default(T);
		}

		// Self first, then children depth-first in sibling order.
		static bool Walk<T>(GameObject g, bool inactive, List<T> res, bool first) {
			if (!inactive && !g.activeH) return false;
			foreach (var c in g.comps) if (c is T t) { res.Add(t); if (first) return true; }
			foreach (var ch in g.tr.children) if (Walk(ch.go, inactive, res, first)) return true;
			return false;
		}

		// Active objects only.
		public static GameObject Find(string name) {
			// Only whole object names are compared here, while Unity's Find also treats a name
			// containing '/' as a path through the hierarchy.
			foreach (var g in EngineCore.gameObjects) if (!g.destroyed && g.activeH && g.objName == name) return g;
			return null;
		}

		// Calls methodName(value) (or methodName()) on every MonoBehaviour here that declares it.
		public void SendMessage(string methodName, object value) {
			// If no component declares the method, nothing happens here, while Unity's default
			// RequireReceiver option logs an error.
			foreach (var c in comps.ToArray()) {
				var mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed) continue;
				var m = Messages.FindReceiver(mb.GetType(), methodName);
				if (m == null) continue;
				try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
