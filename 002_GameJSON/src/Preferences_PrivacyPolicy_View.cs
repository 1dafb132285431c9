/*
 * Preferences screen that sets a localized title and, on back, plays the back sound and returns to
 * the preferences main menu; entering and exiting defer to the base view.
 */
using ResourcesManager;
using TOS;
using UnityEngine;


public class Preferences_PrivacyPolicy_View : View
{
    public Preferences_PrivacyPolicy_View()
    {
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_27");
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
        base.BackPressed();
    }

    public override float OnEnter()
    {
        return base.OnEnter();
    }

    public override float OnExit()
    {
        return base.OnExit();
    }
}
