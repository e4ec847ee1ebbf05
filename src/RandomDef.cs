/*
 * Asset holding candidate Euler rotations and positions that Randomizer picks from.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDef", menuName = "ChambouleTout/New Random Def")]
public class RandomDef : ScriptableObject
{
    [SerializeField]
    public Vector3[] possibleRotations;

    [SerializeField]
    public Vector3[] possiblePositions;
}
