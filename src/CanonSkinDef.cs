/*
 * Skin asset that pairs a cannon prefab with cannon and ball colours and textures; its Try menu
 * action applies both prefab and skin to the running scene.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CanonSkinDef", menuName = "ChambouleTout/New Canon Skin Def")]
public class CanonSkinDef : SkinBase
{
    [Space]
    public Canon prefab;


    [Space]
    public Color canonColor;
    public Texture canonTexture;

    [Space]
    public Color ballsColor;
    public Texture ballsTexture;

    [ContextMenu("Try")]
    void Try()
    {
        FindObjectOfType<CoreController>().SetCanonPrefab(prefab);
        AmbianceController.Instance.ForceCanonSkin(this);
    }
}
