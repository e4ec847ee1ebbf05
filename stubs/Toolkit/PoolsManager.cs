// Stand-in for the toolkit's object pools: prefab clones under a parent, released ones reused.
using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit.Pooling {
	public static class PoolsManager {
		static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(System.Collections.Generic.ReferenceEqualityComparer.Instance);
		static readonly Dictionary<GameObject, List<GameObject>> released = new Dictionary<GameObject, List<GameObject>>(System.Collections.Generic.ReferenceEqualityComparer.Instance);
		static GameObject root;

		static PoolsManager() { Host.Unloading += () => { prefabOf.Clear(); released.Clear(); root = null; }; }

		// Inactive holder of the released instances (and of new clones until they are placed).
		static Transform Root {
			get {
				if (root == null) { root = new GameObject("[Pools]"); root.SetActive(false); }
				return root.transform;
			}
		}

		// Returns an instance (a released one, else a new clone) under parent, active as a fresh
		// clone is, keeping the prefab's local pose offset by position/rotation (local, or world when
		// worldSpace); default(Quaternion) counts as identity.
		public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool worldSpace = false) where T : Component {
			GameObject key = prefab.gameObject, go = null;
			if (released.TryGetValue(key, out var free)) {
				// Instances destroyed by others since their release are skipped.
				while (free.Count > 0 && go == null) { go = free[free.Count - 1]; free.RemoveAt(free.Count - 1); }
			}
			if (go == null) {
				go = Object.Instantiate(key, Root, false);
				prefabOf[go] = key;
			}
			go.transform.SetParent(parent, false);
			if (rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f) rotation = Quaternion.identity;
			Transform t = go.transform, p = key.transform;
			if (worldSpace) { t.position = position; t.rotation = rotation; }
			else { t.localPosition = p.localPosition + position; t.localRotation = rotation * p.localRotation; }
			t.localScale = p.localScale;
			go.SetActive(true);
			return go.GetComponent<T>();
		}

		// Puts the pooled children of parent back in the pools, deactivated; other children stay.
		public static void ReleaseAllPooledChildren(Transform parent) {
			var children = new List<Transform>();
			foreach (Transform child in parent) children.Add(child);
			foreach (Transform child in children) {
				GameObject go = child.gameObject;
				if (!prefabOf.TryGetValue(go, out var prefab)) continue;
				go.SetActive(false);
				go.transform.SetParent(Root, false);
				if (!released.TryGetValue(prefab, out var free)) released[prefab] = free = new List<GameObject>();
				free.Add(go);
			}
			// Forget instances destroyed by others.
			var dead = new List<GameObject>();
			foreach (var go in prefabOf.Keys) if (go == null) dead.Add(go);
			foreach (var go in dead) prefabOf.Remove(go);
		}
	}
}
