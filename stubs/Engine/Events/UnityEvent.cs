// Stand-in for the engine's UnityEvent family: ordered runtime listeners and persistent (editor-wired) calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase {
		sealed class PersistentCall {
			public Object target;
			public string method;
			public bool fixedArg; // false: the event's arguments, or none
			public object argument;
			public MethodInfo resolved;
			public Type resolvedFor;
		}

		List<PersistentCall> persistent;
		readonly List<Delegate> listeners = new List<Delegate>();

		protected abstract Type[] ArgumentTypes { get; }

		protected void AddCall(Delegate d) { if (d != null) listeners.Add(d); }

		public void AddPersistentCall(Object target, string methodName) { AddPersistent(target, methodName, false, null); }
		// With a fixed argument (a bool, int, float, string or engine object), as the editor allows.
		public void AddPersistentCall(Object target, string methodName, object argument) { AddPersistent(target, methodName, true, argument); }
		void AddPersistent(Object target, string method, bool fixedArg, object arg) {
			(persistent ?? (persistent = new List<PersistentCall>())).Add(new PersistentCall { target = target, method = method, fixedArg = fixedArg, argument = arg });
		}

		// The listeners to call now: a snapshot, without those whose target object was destroyed.
		protected Delegate[] Snapshot() {
			if (listeners.Count == 0) return Array.Empty<Delegate>();
			var snap = listeners.ToArray();
			for (int i = 0; i < snap.Length; i++) { var o = snap[i].Target as Object; if ((object)o != null && o.destroyed) snap[i] = null; }
			return snap;
		}

		protected bool HasPersistent { get { return persistent != null && persistent.Count > 0; } }

		protected void InvokePersistent(object[] args) {
			foreach (var pc in persistent.ToArray()) {
				if ((object)pc.target == null || pc.target.destroyed) continue;
				var m = Resolve(pc);
				if (m == null) { Debug.LogError("Persistent call: no method " + pc.target.GetType().Name + "." + pc.method); continue; }
				int n = m.GetParameters().Length;
				var a = pc.fixedArg ? new[] { pc.argument } : n == 0 ? null : args;
				try { m.Invoke(pc.target, a); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
			}
		}

		MethodInfo Resolve(PersistentCall pc) {
			var t = pc.target.GetType();
			if (pc.resolvedFor == t) return pc.resolved;
			MethodInfo zero = null, match = null;
			var args = ArgumentTypes;
			for (var k = t; k != null && match == null; k = k.BaseType)
				foreach (var m in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name != pc.method || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (pc.fixedArg) {
						if (ps.Length == 1 && (pc.argument == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(pc.argument))) { match = m; break; }
					}
					else if (ps.Length == 0) { if (zero == null) zero = m; }
					else if (ps.Length == args.Length && args.Length > 0) {
						bool ok = true;
						for (int i = 0; i < ps.Length; i++) ok &= ps[i].ParameterType.IsAssignableFrom(args[i]);
						if (ok) { match = m; break; }
					}
				}
			pc.resolvedFor = t;
			return pc.resolved = match ?? zero;
		}

		// For Instantiate: a new event of the same type with the persistent calls, targets pointed at the clones.
		internal UnityEventBase CloneWith(Dictionary<Object, Object> map) {
			var c = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			if (persistent != null) {
				c.persistent = new List<PersistentCall>();
				foreach (var pc in persistent) {
					Object t;
					if (map == null || (object)pc.target == null || !map.TryGetValue(pc.target, out t)) t = pc.target;
					object arg = pc.argument; Object o = arg as Object, mapped;
					if (map != null && (object)o != null && map.TryGetValue(o, out mapped)) arg = mapped;
					c.persistent.Add(new PersistentCall { target = t, method = pc.method, fixedArg = pc.fixedArg, argument = arg });
				}
			}
			return c;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		static readonly Type[] types = Type.EmptyTypes;
		protected override Type[] ArgumentTypes { get { return types; } }
		public void AddListener(UnityAction call) { AddCall(call); }
		public void Invoke() {
			if (HasPersistent) InvokePersistent(null);
			foreach (var d in Snapshot()) if (d != null) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		static readonly Type[] types = { typeof(T0) };
		protected override Type[] ArgumentTypes { get { return types; } }
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void Invoke(T0 arg0) {
			if (HasPersistent) InvokePersistent(new object[] { arg0 });
			foreach (var d in Snapshot()) if (d != null) ((UnityAction<T0>)d)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase {
		static readonly Type[] types = { typeof(T0), typeof(T1), typeof(T2) };
		protected override Type[] ArgumentTypes { get { return types; } }
		public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) {
			if (HasPersistent) InvokePersistent(new object[] { arg0, arg1, arg2 });
			foreach (var d in Snapshot()) if (d != null) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
		}
	}
}
