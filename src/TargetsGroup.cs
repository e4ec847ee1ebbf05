/*
 * Slides a group of hit targets up into place when it starts and reports when all of them are
 * dead; Setup fills the targets array, so it must run before Activate or IsEnded, and IsEnded
 * returns true for a group with no targets.
 */
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.FSM;

public class TargetsGroup : MonoBehaviour {
	private HitTarget[] targets;

	private Vector3 startPos;
	private Vector3 targetPos;
	float initTime;

	private float entryDuration = 0.50f;

	void Awake() {
	}

	void Start() {
		targetPos = this.transform.position;

		startPos = targetPos;
		startPos.y -= 20;
		initTime = Time.time;
		transform.position = startPos;
	}

	public void Setup(CoreDef coreDef) {
		entryDuration = coreDef.groupEntryDuration;

		targets = GetComponentsInChildren<HitTarget>();
		foreach (var target in targets) {
			target.Setup(coreDef);
		}
	}

	public void Warmup() {
		
	}

	public void Activate() {
		foreach (var target in targets) {
			target.Activate();
		}
	}

	public bool IsEnded() {
		foreach (var target in targets) {
			if (!target.Dead) {
				return false;
			}
		}
		return true;
	}

	public void Update() {
		if (initTime >= 0) {
			float delta = Time.time - initTime;
			if (delta < entryDuration) {
				// Example: with entryDuration 0.5 and 0.25 s elapsed, t is 0.5, so the group sits
				// halfway, 10 units below its final spot.
				float t = delta / entryDuration;
				transform.position = Vector3.Lerp(startPos, targetPos, t);
			} else {
				transform.position = targetPos;
				initTime = -1;
			}
		}
	}
}
