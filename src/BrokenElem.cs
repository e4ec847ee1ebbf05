using UnityEngine;

/// <summary>
/// A debris piece of a breakable target: hidden and still until the target breaks, then shown and
/// falling free. Activate may be called on a clone of a hidden piece.
/// </summary>
public class BrokenElem : MonoBehaviour
{
	public void OnStart()
	{
		gameObject.SetActive(false);

		Rigidbody body = GetComponent<Rigidbody>();
		if (body)
			body.isKinematic = true;
	}

	public void Activate()
	{
		gameObject.SetActive(true);

		Rigidbody body = GetComponent<Rigidbody>();
		if (body)
		{
			body.isKinematic = false;
			body.WakeUp();
		}
	}
}
