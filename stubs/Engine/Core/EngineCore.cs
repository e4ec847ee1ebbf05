// Stand-in for the engine's player loop: live object registry, activation, frame phases, deferred destruction, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	internal static class EngineCore {
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
		static readonly Dictionary<Type, List<List<Component>>> queryLists = new Dictionary<Type, List<List<Component>>>();
		internal static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>(), fixedUpdaters = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		internal static bool dirty, inEndOfFrame;
		internal static int frame;
		static double fixedAccum;

		internal static void Register(GameObject g) { gameObjects.Add(g); }
		internal static void Register(Component c) {
			List<Component> l;
			if (!byType.TryGetValue(c.GetType(), out l)) { byType[c.GetType()] = l = new List<Component>(); queryLists.Clear(); }
			l.Add(c);
		}

		// ---- queries ----
		static List<List<Component>> ListsFor(Type t) {
			List<List<Component>> r;
			if (queryLists.TryGetValue(t, out r)) return r;
			r = new List<List<Component>>();
			foreach (var kv in byType) if (t.IsAssignableFrom(kv.Key)) r.Add(kv.Value);
			queryLists[t] = r;
			return r;
		}
		static bool Live(Object o, bool inactive) {
			if (o.destroyed) return false;
			var c = o as Component;
			var g = (object)c != null ? c.go : (GameObject)o;
			return inactive || g.activeH;
		}
		// Live components (or game objects) of type t on active objects, in creation order.
		internal static List<Object> FindAll(Type t, bool inactive) {
			var res = new List<Object>();
			if (t == typeof(GameObject)) { foreach (var g in gameObjects) if (Live(g, inactive)) res.Add(g); return res; }
			var lists = ListsFor(t);
			foreach (var l in lists) foreach (var c in l) if (Live(c, inactive)) res.Add(c);
			// Results are sorted by id here, while Unity promises no order for the objects its
			// find calls return.
			if (lists.Count > 1) res.Sort((a, b) => a.id.CompareTo(b.id));
			return res;
		}
		internal static Object FindFirst(Type t) {
			// The live match with the lowest id is returned, while Unity's single-object find
			// promises no particular choice among several matches.
			if (t == typeof(GameObject)) { foreach (var g in gameObjects) if (Live(g, false)) return g; return null; }
			Object best = null;
			foreach (var l in ListsFor(t))
				foreach (var c in l) if (Live(c, false)) { if ((object)best == null || c.id < best.id) best = c; break; }
			return best;
		}

		// ---- activation ----
		// Recomputes activeInHierarchy under g and sends Awake/OnEnable or OnDisable where it changed.
		internal static void RefreshActive(GameObject g) {
			if ((object)g == null || g.destroyed) return;
			var p = g.tr.parentT;
			bool now = g.activeSelfF && ((object)p == null || p.go.activeH);
			if (now == g.activeH) return;
			var changed = new List<GameObject>();
			SetActiveH(g, now, changed);
			SendActivation(changed, now);
		}
		static void SetActiveH(GameObject g, bool value, List<GameObject> changed) {
			g.activeH = value;
			changed.Add(g);
			foreach (var ch in g.tr.children) {
				var cg = ch.go;
				if ((value && cg.activeSelfF) != cg.activeH) SetActiveH(cg, value, changed);
			}
		}
		internal static void SendActivation(List<GameObject> gos, bool active) {
			foreach (var g in gos) {
				if (g.destroyed || g.activeH != active) continue;
				foreach (var c in g.comps.ToArray()) {
					if (c.destroyed || g.activeH != active) continue;
					if (active) c.Activated(); else c.Deactivated();
				}
			}
		}

		// ---- frame ----
		internal static void Frame(float dt) {
			ProcessDestroys(); // Destroy calls made by the host between frames
			frame++;
			Time.deltaTime = dt;
			Time.timeD += dt;
			RunStarts();
			fixedAccum += dt;
			// Fixed steps repeat until the accumulated time is used up, with no cap, while Unity
			// limits this catch-up through Time.maximumDeltaTime.
			while (fixedAccum >= Host.FixedStep - 1e-6) {
				fixedAccum -= Host.FixedStep;
				Time.deltaTime = Host.FixedStep;
				RunList(fixedUpdaters, true);
				try { Physics.Simulate(Host.FixedStep); } catch (Exception e) { Debug.LogException(e); }
			}
			Time.deltaTime = dt;
			RunList(updaters, false);
			RunCoroutines(false);
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			ProcessDestroys();
			Input.EndFrame();
		}

		static void RunStarts() {
			for (int i = 0; i < pendingStart.Count; i++) {
				var b = pendingStart[i];
				b.startQueued = false;
				if (b.destroyed || b.started || !b.running) continue;
				b.started = true;
				Messages.Send(b, b.Msgs.start);
			}
			pendingStart.Clear();
		}

		// Calls Update (or FixedUpdate) on running, started behaviours; drops the ones that stopped.
		static void RunList(List<MonoBehaviour> list, bool isFixed) {
			int n = list.Count, w = 0;
			for (int i = 0; i < n; i++) {
				var b = list[i];
				if (!b.running || b.destroyed) { if (isFixed) b.inFixed = false; else b.inUpdate = false; continue; }
				list[w++] = b;
				if (!b.started) continue;
				try { if (isFixed) b.fixedFn(); else b.updateFn(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			int extra = list.Count - n;
			for (int k = 0; k < extra; k++) list[w + k] = list[n + k];
			list.RemoveRange(w + extra, list.Count - w - extra);
		}

		static void RunCoroutines(bool endOfFrame) {
			int n = coroutines.Count;
			for (int i = 0; i < n; i++) {
				var c = coroutines[i];
				if (!c.done && c.Ready(endOfFrame)) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- destruction ----
		internal static void QueueDestroy(Object o) {
			if ((object)o == null || o.destroyed) return;
			pendingDestroy.Add(o);
		}

		static void ProcessDestroys() {
			while (pendingDestroy.Count > 0) {
				var batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in batch) DestroyNow(o);
			}
			Compact();
		}

		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			var g = o as GameObject;
			var c = o as Component;
			if ((object)g != null) DestroyGameObject(g);
			else if ((object)c != null) {
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead."); return; }
				if (c.go.activeH) c.Deactivated();
				c.Destroying();
				c.destroyed = true;
				c.go.comps.Remove(c);
				dirty = true;
			}
			else o.destroyed = true;
		}

		static void DestroyGameObject(GameObject g) {
			var all = new List<GameObject>();
			Collect(g, all);
			var wasActive = all.FindAll(x => x.activeH);
			foreach (var x in wasActive) x.activeH = false;
			SendActivation(wasActive, false);
			foreach (var x in all) foreach (var c in x.comps.ToArray()) if (!c.destroyed) c.Destroying();
			foreach (var x in all) {
				x.destroyed = true;
				x.activeH = false;
				foreach (var c in x.comps) c.destroyed = true;
			}
			var p = g.tr.parentT;
			if ((object)p != null) { p.children.Remove(g.tr); g.tr.parentT = null; }
			dirty = true;
		}
		static void Collect(GameObject g, List<GameObject> into) {
			into.Add(g);
			foreach (var ch in g.tr.children) if (!ch.go.destroyed) Collect(ch.go, into);
		}

		internal static void Compact() {
			if (!dirty) return;
			dirty = false;
			gameObjects.RemoveAll(x => x.destroyed);
			foreach (var l in byType.Values) l.RemoveAll(x => x.destroyed);
		}

		// Host.Unload: every object goes at once, the loop state starts over.
		internal static void UnloadAll() {
			var roots = gameObjects.FindAll(x => !x.destroyed && (object)x.tr.parentT == null);
			foreach (var r in roots) { try { DestroyGameObject(r); } catch (Exception e) { Debug.LogException(e); } }
			foreach (var x in gameObjects) x.destroyed = true;
			foreach (var c in coroutines) c.done = true;
			gameObjects.Clear(); byType.Clear(); queryLists.Clear();
			updaters.Clear(); fixedUpdaters.Clear(); pendingStart.Clear(); coroutines.Clear();
			pendingDestroy.Clear();
			dirty = false; inEndOfFrame = false; frame = 0; fixedAccum = 0;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent, bool worldStays) {
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			var comp = original as Component;
			var srcGo = (object)comp != null ? comp.go : original as GameObject;
			if ((object)srcGo == null) {
				var mat = original as Material;
				if ((object)mat != null) return new Material(mat) { name = mat.name + "(Clone)" };
				var so = original as ScriptableObject;
				if ((object)so != null) {
					var r = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
					map[so] = r;
					Serializer.CopyFields(so, r, map, 0);
					Serializer.InitNulls(r, 0);
					r.name = so.name + "(Clone)";
					r.Created();
					return r;
				}
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var gos = new List<GameObject>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = CloneNode(srcGo, map, gos, pairs);
			foreach (var kv in pairs) {
				Serializer.CopyFields(kv.Key, kv.Value, map, 0);
				var b = kv.Key as Behaviour;
				if ((object)b != null) ((Behaviour)kv.Value).enabledF = b.enabledF;
				Serializer.InitNulls(kv.Value, 0);
			}
			root.objName = srcGo.objName + "(Clone)";
			Transform rt = root.tr, st = srcGo.tr;
			if ((object)parent != null) { rt.parentT = parent; parent.children.Add(rt); }
			if ((object)parent == null) { rt.localRotation = st.rotation; rt.localPosition = st.position; }
			else if (worldStays) {
				rt.rotation = st.rotation;
				rt.position = st.position;
				var ps = parent.lossyScale;
				var ls = st.lossyScale;
				rt.localScale = new Vector3(ps.x == 0f ? 0f : ls.x / ps.x, ps.y == 0f ? 0f : ls.y / ps.y, ps.z == 0f ? 0f : ls.z / ps.z);
			}
			foreach (var g in gos) { Register(g); foreach (var c in g.comps) Register(c); }
			var active = new List<GameObject>();
			bool parentActive = (object)parent == null || parent.go.activeH;
			if (parentActive && root.activeSelfF) SetActiveH(root, true, active);
			SendActivation(active, true);
			return (object)comp != null ? map[comp] : root;
		}

		static GameObject CloneNode(GameObject s, Dictionary<Object, Object> map, List<GameObject> gos, List<KeyValuePair<Component, Component>> pairs) {
			var d = new GameObject(true) { objName = s.objName, layer = s.layer, tag = s.tag, hideFlags = s.hideFlags };
			d.activeSelfF = s.activeSelfF;
			map[s] = d;
			gos.Add(d);
			foreach (var c in s.comps) {
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = d;
				var t = nc as Transform;
				if ((object)t != null) d.tr = t;
				d.comps.Add(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (var ch in s.tr.children) {
				var dc = CloneNode(ch.go, map, gos, pairs);
				dc.tr.parentT = d.tr;
				d.tr.children.Add(dc.tr);
			}
			return d;
		}
	}
}
