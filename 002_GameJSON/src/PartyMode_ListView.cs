/*
 * Base list view for the party mode screens. It sets PartyModeManager.isEnabled before entering
 * and clears it after exit. The info button opens the party mode description dialog with the
 * DIALOG_1073 key, and taps are ignored unless a subclass handles them.
 */
using UI.OutGame;
using UnityEngine;

public class PartyMode_ListView : ListView
{
    public PartyMode_ListView()
    {
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {

    }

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
        PresetDialog.Show.PartyMode_PartyModeDescription(delegate ()
        {

        }, "DIALOG_1073");
    }

    public override float OnEnter()
    {
       return base.OnEnter();
    }
}
