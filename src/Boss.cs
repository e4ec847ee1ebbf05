using UnityEngine;

/// <summary>
/// The boss of a boss section: its life is the hits left on its child targets.
/// </summary>
public class Boss : MonoBehaviour
{
	private HitTarget[] targets = new HitTarget[0];

	/// <summary>
	/// Sum of the targets' hit counts, read live so that a HitCountOverride applied at Start counts.
	/// </summary>
	public int MaxLife
	{
		get
		{
			int life = 0;
			foreach (HitTarget target in targets)
			{
				if (target != null)
					life += target.hitCount;
			}
			return life;
		}
	}

	/// <summary>
	/// Hits left on the targets still alive; a target past its last hit counts as 0.
	/// </summary>
	public int CurrentLife
	{
		get
		{
			int life = 0;
			foreach (HitTarget target in targets)
			{
				if (target != null && !target.Dead)
					life += Mathf.Max(0, target.RemainingHitCount);
			}
			return life;
		}
	}

	/// <summary>
	/// Runs after the section's target groups are set up.
	/// </summary>
	public void Setup()
	{
		targets = GetComponentsInChildren<HitTarget>();
	}

	public bool IsDefeated()
	{
		return CurrentLife <= 0;
	}

	/// <summary>
	/// Ends the boss: every target still alive explodes.
	/// </summary>
	public void Kill()
	{
		foreach (HitTarget target in targets)
		{
			if (target != null && !target.Dead)
				target.gameObject.SendMessage("Explode", false);
		}
	}
}
