using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A flying pickup, moved by the MovingPickup beside it: a thrown ball touching it fires onPickup
/// once, then the pickup goes away. The listener applies the effect.
/// </summary>
public class BombBallPickup : MonoBehaviour
{
	[HideInInspector]
	public UnityEvent onPickup;

	private bool picked;

	private void OnTriggerEnter(Collider other)
	{
		TryPickup(other.gameObject);
	}

	private void OnCollisionEnter(Collision collision)
	{
		TryPickup(collision.gameObject);
	}

	private void TryPickup(GameObject other)
	{
		if (picked || !other.GetComponentInParent<ThrowedObject>())
			return;

		picked = true;
		onPickup.Invoke();
		Destroy(gameObject);
	}
}
