/*
 * Asset linking a Section prefab to a minimum and maximum count of target hits.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDef", menuName = "ChambouleTout/New Level Def")]
public class SectionDef : ScriptableObject
{
    public Section levelPrefab;

    public int targetHitsMin;

    public int targetHitsMax;
}
