/*
 * Explosion settings as an asset. ExplodeAt pushes each rigidbody whose collider lies in a sphere
 * and chain-triggers nearby living bombs. ExplodeRigidbodies pushes every rigidbody under a given
 * transform, whatever its distance. Both play the FX through CreativeAppController so sound
 * overrides apply, and both need a parent that has a parent.
 */
using OHM.UnityToolkit;
using UnityEngine;

[CreateAssetMenu(fileName = "ExplosionDef", menuName = "ChambouleTout/New ExplosionDef")]
public class ExplosionDef : ScriptableObject
{
	[SerializeField] private FX explosionFx;

	[SerializeField] private float explosionRadius;
	[SerializeField] private float explosionForce;
	[SerializeField] private float explosionDy;
	[SerializeField] private Vector3 addTorque;
	[SerializeField] private bool explosionReduceWithDist;

	[SerializeField] private float triggerBombRadius;
	[SerializeField] private float triggerBombDelay = .1f;

	public void ExplodeAt(Vector3 explosionPos, Transform parent)
	{
		// A body with several colliders inside the sphere gets the force and torque once per
		// collider.
		var cols = Physics.OverlapSphere(explosionPos, explosionRadius);
		foreach (var col in cols)
		{
			var body = col.GetComponent<Rigidbody>();
			if (body == null) { body = col.GetComponentInParent<Rigidbody>(); }
			if (body != null)
			{
				// With a radius of 0, Unity applies the full force at any distance. Otherwise the
				// force fades toward the edge of explosionRadius.
				body.AddExplosionForce(explosionForce, explosionPos, explosionReduceWithDist ? explosionRadius : 0f, explosionDy, ForceMode.Impulse);
				body.AddRelativeTorque(addTorque, ForceMode.Impulse);
			}
			var bomb = col.GetComponentInParent<Bomb>();
			if (bomb != null && !bomb.Dead)
			{
				// Distance is measured to the collider's transform position, not its surface. A
				// bomb only chains if its pivot is within triggerBombRadius.
				if(Vector3.Distance(explosionPos, col.gameObject.transform.position) <= triggerBombRadius)
				{
					bomb.ChainTrigger(triggerBombDelay);
				}
			}
		}

		CreativeAppController.Instance.TryPlayReplacedFx(explosionFx, parent, parent.parent);
	}

	public void ExplodeRigidbodies(Vector3 explosionPos, Transform bodyParent, Transform parent)
	{
		// No distance test here: every rigidbody under bodyParent, including bodyParent itself, is
		// pushed.
		var rbs = bodyParent.GetComponentsInChildren<Rigidbody>();
		foreach (var body in rbs)
		{
			body.AddExplosionForce(explosionForce, explosionPos, explosionReduceWithDist ? explosionRadius : 0f, explosionDy, ForceMode.Impulse);
			body.AddRelativeTorque(addTorque, ForceMode.Impulse);
		}

		CreativeAppController.Instance.TryPlayReplacedFx(explosionFx, parent, parent.parent);
	}
}
