/// <summary>
/// Shared game constants.
/// </summary>
public static class Constants
{
	/// <summary>
	/// Squared distance from the origin past which a target counts as lost (1000 units), far beyond
	/// any stage position.
	/// </summary>
	public const float projMaxDistSqr = 1000f * 1000f;
}
