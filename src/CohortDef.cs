using System;

/// <summary>
/// A feature's setting for one A/B cohort: players of that cohort get onModifier instead of the
/// feature's default.
/// </summary>
[Serializable]
public class CohortDef
{
	public string cohort;
	public bool onModifier;
}
