/*
 * Skin slot for canon skins, asking the app whether this skin is the current canon skin or a new
 * one.
 */
using UnityEngine;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit.Pooling;
using Vexe.DevTools;
using UnityEngine.UI;

public class UICanonSkinSlot : UISkinSlot<CanonSkinDef>
{
    protected override bool IsCurrent(AppController app)
    {
        return app.IsCurrentCanonSkin(skinDef);
    }

    protected override bool IsNew(AppController app)
    {
        return app.IsNew(skinDef);
    }
}
