/*
 * Skin slot for ambiance skins, asking the app whether this skin is the current ambiance skin or a
 * new one.
 */
using UnityEngine;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit.Pooling;
using Vexe.DevTools;
using UnityEngine.UI;

public class UIAmbiancesSkinSlot : UISkinSlot<AmbianceSkinDef>
{
    protected override bool IsCurrent(AppController app)
    {
        return app.IsCurrentAmbianceSkin(skinDef);
    }

    protected override bool IsNew(AppController app)
    {
        return app.IsNew(skinDef);
    }
}
