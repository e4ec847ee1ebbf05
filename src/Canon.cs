using UnityEngine;

/// <summary>
/// Root of a cannon prefab: the barrel turns along the shot, the animator plays the shot and the
/// charging look.
/// </summary>
public class Canon : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	/// <summary>
	/// The part turned toward the shot; the cannon itself when unset.
	/// </summary>
	[SerializeField]
	private Transform barrel;

	public void Shoot()
	{
		if (animator)
			animator.SetTrigger("Shoot");
	}

	public void SetDir(Vector3 dir)
	{
		// A zero direction has no facing, so the barrel keeps its pose.
		if (dir.sqrMagnitude <= 0f)
			return;
		Transform t = barrel ? barrel : transform;
		t.rotation = Quaternion.LookRotation(dir, Vector3.up);
	}

	public void SetCharging(bool on)
	{
		if (animator)
			animator.SetBool("Charging", on);
	}
}
