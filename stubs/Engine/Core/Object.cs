// Stand-in for the engine's base object: identity, fake null, Instantiate, deferred Destroy and object queries.
namespace UnityEngine {
	public class Object {
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		internal string objName = "";

		public HideFlags hideFlags { get; set; }

		public string name {
			get { var c = this as Component; return (object)c != null && (object)c.go != null ? c.go.objName : objName; }
			set { var c = this as Component; if ((object)c != null && (object)c.go != null) c.go.objName = value ?? ""; else objName = value ?? ""; }
		}

		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		public static T Instantiate<T>(T original) where T : Object { return (T)EngineCore.Clone(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineCore.Clone(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)EngineCore.Clone(original, parent, worldPositionStays); }

		// Taken out at the end of the frame.
		public static void Destroy(Object obj) { EngineCore.QueueDestroy(obj); }
		/// <summary>
		/// The body is empty, so nothing changes here, while Unity keeps the object alive when
		/// another scene is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)EngineCore.FindFirst(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object {
			var all = EngineCore.FindAll(typeof(T), includeInactive);
			var res = new T[all.Count];
			for (int i = 0; i < res.Length; i++) res[i] = (T)all[i];
			return res;
		}
	}
}
