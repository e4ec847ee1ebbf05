// Stand-in for the engine's Component, Behaviour, MonoBehaviour and ScriptableObject, with the lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		// Engine hooks: the object became active / inactive in the hierarchy, the component is being destroyed.
		internal virtual void Activated() { }
		internal virtual void Deactivated() { }
		internal virtual void Destroying() { }
	}

	public class Behaviour : Component {
		internal bool enabledF = true;
		public bool enabled {
			get { return enabledF; }
			set { if (enabledF == value) return; enabledF = value; EnabledChanged(); }
		}
		internal virtual void EnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, running, startQueued, inUpdate, inFixed;
		internal Action updateFn, fixedFn;
		internal List<Coroutine> routines;
		Messages msgs;
		internal Messages Msgs { get { return msgs ?? (msgs = Messages.For(GetType())); } }

		internal override void Activated() {
			if (!awoken) {
				awoken = true;
				Messages.Send(this, Msgs.awake);
				if (destroyed || !go.activeH) return;
			}
			if (enabledF) Enable();
		}
		internal override void Deactivated() { Disable(); StopAllCoroutines(); }
		internal override void Destroying() {
			Disable();
			StopAllCoroutines();
			if (awoken) Messages.Send(this, Msgs.onDestroy);
		}
		internal override void EnabledChanged() {
			if (!awoken || destroyed || !go.activeH) return;
			if (enabledF) Enable(); else Disable();
		}

		void Enable() {
			if (running) return;
			running = true;
			Messages.Send(this, Msgs.onEnable);
			if (!running || destroyed) return;
			if (!started && !startQueued) { startQueued = true; EngineCore.pendingStart.Add(this); }
			var m = Msgs;
			if (m.update != null && !inUpdate) { if (updateFn == null) updateFn = Messages.Bind(this, m.update); inUpdate = true; EngineCore.updaters.Add(this); }
			if (m.fixedUpdate != null && !inFixed) { if (fixedFn == null) fixedFn = Messages.Bind(this, m.fixedUpdate); inFixed = true; EngineCore.fixedUpdaters.Add(this); }
		}
		void Disable() {
			if (!running) return;
			running = false;
			Messages.Send(this, Msgs.onDisable);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) throw new NullReferenceException("routine is null");
			if (destroyed || !go.activeH) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			(routines ?? (routines = new List<Coroutine>())).Add(c);
			EngineCore.coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			for (var t = GetType(); t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
					int n = m.GetParameters().Length;
					if (n > 1 || (n == 1) != (value != null)) continue;
					return StartCoroutine((IEnumerator)m.Invoke(this, n == 1 ? new[] { value } : null));
				}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() {
			if (routines == null || routines.Count == 0) return;
			foreach (var c in routines.ToArray()) c.Stop();
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serializer.InitNulls(so, 0);
			so.Created();
			return so;
		}
		// Awake and OnEnable, as the engine sends them to a new asset.
		internal void Created() {
			Messages.Send(this, Messages.Find(GetType(), typeof(ScriptableObject), "Awake"));
			Messages.Send(this, Messages.Find(GetType(), typeof(ScriptableObject), "OnEnable"));
		}
	}

	// The message methods of a behaviour type, found by name on the most derived declaration.
	internal sealed class Messages {
		public MethodInfo awake, onEnable, start, update, fixedUpdate, onDisable, onDestroy;
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo> receivers = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Messages For(Type t) {
			Messages m;
			if (cache.TryGetValue(t, out m)) return m;
			var stop = typeof(MonoBehaviour);
			// Only these seven messages are looked up, so LateUpdate and the other messages that
			// Unity sends are never called in this stub.
			m = new Messages {
				awake = Find(t, stop, "Awake"), onEnable = Find(t, stop, "OnEnable"), start = Find(t, stop, "Start"),
				update = Find(t, stop, "Update"), fixedUpdate = Find(t, stop, "FixedUpdate"),
				onDisable = Find(t, stop, "OnDisable"), onDestroy = Find(t, stop, "OnDestroy"),
			};
			cache[t] = m;
			return m;
		}

		internal static MethodInfo Find(Type t, Type stop, string name) {
			for (var k = t; k != null && k != stop; k = k.BaseType)
				foreach (var mi in k.GetMethods(Flags))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == 0) return mi;
			return null;
		}

		// For SendMessage: the most derived method with that name taking one argument, else none.
		internal static MethodInfo FindReceiver(Type t, string name) {
			MethodInfo r;
			if (receivers.TryGetValue((t, name), out r)) return r;
			for (var k = t; r == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (var mi in k.GetMethods(Flags))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { r = mi; break; }
			receivers[(t, name)] = r;
			return r;
		}

		internal static void Send(Object target, MethodInfo m) {
			if (m == null) return;
			try {
				var r = m.Invoke(target, null);
				var e = r as IEnumerator;
				var mb = target as MonoBehaviour;
				// Any message method that returns an IEnumerator is run here as a coroutine, Awake
				// and Update included, while Unity accepts this for Start but reports an error for
				// Awake or Update.
				if (e != null && (object)mb != null) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static Action Bind(MonoBehaviour b, MethodInfo m) {
			var d = m.ReturnType == typeof(void) ? (Action)Delegate.CreateDelegate(typeof(Action), b, m, false) : null;
			return d ?? (() => Send(b, m));
		}
	}
}
