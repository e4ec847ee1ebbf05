using System.Collections;
using UnityEngine;

/// <summary>
/// An explosive target: when it explodes it blasts its surroundings, which may set off nearby bombs.
/// </summary>
public class Bomb : HitTarget
{
	[SerializeField]
	private ExplosionDef explosionDef;

	private bool chainTriggered;

	protected override void Explode(bool hit)
	{
		// The base marks the bomb dead first, so its own blast does not trigger it again.
		base.Explode(hit);
		explosionDef.ExplodeAt(transform.position, transform);
	}

	/// <summary>
	/// Sets off a live bomb after delay seconds. One blast may call it for several colliders of the
	/// same bomb, so only the first call counts.
	/// </summary>
	public void ChainTrigger(float delay)
	{
		if (Dead || chainTriggered)
			return;

		chainTriggered = true;
		StartCoroutine(DelayExplode(delay));
	}

	private IEnumerator DelayExplode(float delay)
	{
		yield return new WaitForSeconds(delay);

		if (!Dead)
			Explode(true);
	}
}
