// Stand-in for the toolkit's effect prefab: a copy spawned at a spawner, its sound played, removed after a while.
using UnityEngine;

namespace OHM.UnityToolkit {
	public class FX : MonoBehaviour {
		public AudioSource soundFx;      // optional; on the effect or its children
		public float duration = 1f;      // seconds before a spawned copy is removed
		float timeLeft;
		bool spawned;

		public void PlayInstance(Transform spawner, Transform otherParent) { TryPlayInstance(this, spawner, otherParent); }

		// Spawns a copy of fx under otherParent (the scene root when null) at the spawner's position
		// (else where the copy lands), plays its sound and removes it after its duration. Everything
		// is copied before returning: callers may destroy a temporary fx right after. A null fx does nothing.
		public static void TryPlayInstance(FX fx, Transform spawner, Transform otherParent) {
			if (fx == null) return;
			GameObject go = otherParent != null ? Instantiate(fx.gameObject, otherParent, false) : Instantiate(fx.gameObject);
			FX copy = go.GetComponent<FX>();
			if (spawner != null) copy.transform.position = spawner.position;
			copy.gameObject.SetActive(true);
			copy.spawned = true;
			copy.timeLeft = copy.duration;
			if (copy.soundFx != null) copy.soundFx.Play();
		}

		void Update() {
			if (!spawned) return;
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0f) { spawned = false; Destroy(gameObject); }
		}
	}
}
