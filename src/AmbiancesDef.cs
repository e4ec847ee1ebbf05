/*
 * Asset holding a list of ambiances alongside abTestCohortOnly, a list of strings; it has no
 * behaviour.
 */
using OHM.UnityToolkit;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AmbiancesDef", menuName = "ChambouleTout/New Ambiances Def")]
public class AmbiancesDef : ScriptableObject
{
    public List<AmbianceDef> ambiances;
    public List<string> abTestCohortOnly;
}
