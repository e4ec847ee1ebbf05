using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A challenge: a fixed level whose sections are played in order. Its asset name is the key saved
/// for completed challenges.
/// </summary>
[CreateAssetMenu(fileName = "ChallengeDef")]
public class ChallengeDef : ScriptableObject
{
	/// <summary>
	/// Shown as is, without localization.
	/// </summary>
	public string displayName;

	/// <summary>
	/// Section prefabs in play order; the count is the challenge's length.
	/// </summary>
	public List<Section> sections;
}
