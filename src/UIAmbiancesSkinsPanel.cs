/*
 * Lists the ambiance skins from the app's meta definition, applies the chosen one through the app,
 * shows a notification while new ones exist and clears those new markers whenever the panel is
 * shown.
 */
using System.Collections.Generic;
using OHM.UnityToolkit.UI;

public class UIAmbiancesSkinsPanel : UISkinsSubPanel<AmbianceSkinDef, UIAmbiancesSkinSlot>
{
    public override bool HasNotif(AppController app)
    {
        return app.HasNewAmbianceSkin();
    }

    public override void OnShow()
    {
        base.OnShow();
        app.ClearNewAmbiancesSkins();
    }

    protected override List<AmbianceSkinDef> GetSkinList(AppController app)
    {
        return app.metaDef.ambiancesSkins;
    }

    protected override void OnSelectSkin(AmbianceSkinDef skin)
    {
        app.SetAmbianceSkin(skin);
    }
}
