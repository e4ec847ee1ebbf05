/*
 * Asset made from the editor's asset menu that groups one look: canon skin, target gradient, scene
 * colors, lighting and skybox tints, special colors and prefabs. Its context-menu Try passes the
 * asset itself to the single AmbianceController instance.
 */
using OHM.UnityToolkit;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AmbianceDef", menuName = "ChambouleTout/New Ambiance Def")]
public class AmbianceDef : ScriptableObject
{
    public CanonSkinDef defaultCanonSkin;
    public Gradient targetsColorGradient;
    public Color glassTargetsColor;
    public Color groundColor;
    public Color wallColor;
    public Color horizonColor;

    [Header("Lighting")]
    public Color dirLightColor; 
    public Color ambiantColor;

    [Header("Skybox")]
    public Color skyColor1;
    public Color skyColor2;
    public Color skyColor3;

    [Header("Special Color")]
    public List<SpecialColorDef> specialColors;

    [Header("Prefabs")]
    public List<Transform> prefabs;

    [Space]
    public AmbianceDef bossVariant;

    [ContextMenu("Try")]
    void Try()
    {
        // Runs only when picked from the inspector's context menu.
        UniqueInstance<AmbianceController>.Instance.TryAmbiance(this);
    }
}
