/*
 * Lists the canon skins the app returns, applies the chosen one through the app, shows a
 * notification while new ones exist and clears those new markers each time the panel is shown.
 */
using System.Collections.Generic;
using OHM.UnityToolkit.UI;

public class UICanonSkinsPanel : UISkinsSubPanel<CanonSkinDef, UICanonSkinSlot>
{

    public override bool HasNotif(AppController app)
    {
        return app.HasNewCanonSkin();
    }

    public override void OnShow()
    {
        base.OnShow();
        app.ClearNewCanonSkins();
    }

    protected override List<CanonSkinDef> GetSkinList(AppController app)
    {
        return app.GetCanonsSkinsList();
    }

    protected override void OnSelectSkin(CanonSkinDef skin)
    {
        app.SetCanonSkin(skin);
    }
}
