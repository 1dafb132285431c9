/*
 * Base for party mode views: it turns the party mode manager on before entering and off after
 * exit, and shows the party mode description for info.
 */
using UnityEngine;
using GameJSON;

public class PartyMode_View : View
{
    public override bool ShouldEnterScene()
    {
        PartyModeManager.GetInstance().isEnabled = true;
        return base.ShouldEnterScene();
    }

    public override void OnExitDidFinish()
    {
        PartyModeManager.GetInstance().isEnabled = false;
        base.OnExitDidFinish();
    }

    public override void InfoPressed()
    {
        PresetDialog.Show.PartyMode_PartyModeDescription(() => { }, "DIALOG_1073");
    }

}
