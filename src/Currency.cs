/*
 * Pickup body that the spawner throws out by setting its velocity directly.
 */
using UnityEngine;

public class Currency : MonoBehaviour
{
	[SerializeField] private Rigidbody body;

	public void Spawn(Vector3 direction, float speed)
	{
		body.AddForce(direction * speed, ForceMode.VelocityChange);
	}
}
