/*
 * In Start, gives the HitTarget found on this object or a child a custom number of hits.
 */
using UnityEngine;


public class HitCountOverride : MonoBehaviour {
	[SerializeField]
	public int hitCount = 1;

	public void Start () {
		HitTarget target = GetComponentInChildren<HitTarget>();
		if (target != null) {
			target.OverrideHitCount(hitCount);
		}
	}
}
