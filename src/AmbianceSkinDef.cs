/*
 * Skin asset built on SkinBase that lists ambiances; its context-menu Try forces this whole skin
 * onto the single AmbianceController instance.
 */
using OHM.UnityToolkit;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CanonSkinDef", menuName = "ChambouleTout/New Ambiances Skin Def")]
public class AmbianceSkinDef : SkinBase 
{
    [Space]
    public List<AmbianceDef> ambiancesList; 

    [ContextMenu("Try")]
    void Try()
    {
        UniqueInstance<AmbianceController>.Instance.ForceAmbiancesSkin(this);
    }
}
