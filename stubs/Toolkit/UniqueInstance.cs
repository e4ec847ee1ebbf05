// Stand-in for the toolkit's singleton base: one live instance per type, found on demand.
using UnityEngine;

namespace OHM.UnityToolkit {
	public abstract class UniqueInstance<T> : MonoBehaviour where T : MonoBehaviour {
		static T instance;

		static UniqueInstance() { Host.Unloading += () => instance = null; }

		// Usable from other objects' Awake: falls back to the live object of type T.
		public static T Instance {
			get {
				if (instance == null) instance = FindObjectOfType<T>();
				return instance;
			}
		}

		protected virtual void Awake() {
			if (instance != null && !ReferenceEquals(instance, this)) {
				Debug.LogWarning("[UniqueInstance] a second " + typeof(T).Name + " on " + name + " is ignored");
				return;
			}
			instance = this as T;
			AwakeInstance();
		}

		protected virtual void AwakeInstance() { }
	}
}
