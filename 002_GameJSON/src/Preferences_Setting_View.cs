/*
 * Preferences screen that hosts an option dialog prefab under a container object. Awake creates
 * the container, Setup loads the dialog into it, and OnEnter and OnExit forward to the dialog
 * before the base transition. Awake must run before Setup, since Setup parents the dialog to the
 * container.
 */
using ResourcesManager;
using UnityEngine;

public class Preferences_Setting_View : View
{
    private GameObject _optionDialog_GO;
    private OptionDialog_Prefab _optionDialog;

    public Preferences_Setting_View()
    {
    }

    public void Awake()
    {
        _optionDialog_GO = new GameObject("optionDialog_GO");
        _optionDialog_GO.transform.parent = this.gameObject.transform;
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_22");

        _optionDialog = ResourcesManager.PrefabLoader.Load<OptionDialog_Prefab>(ResourcesManager.PrefabLoader.ID.OptionDialog_Prefab);
        _optionDialog.transform.parent = _optionDialog_GO.transform;
        // This offset is local to the container, so the dialog moves with it when OnEnter
        // recenters the container.
        _optionDialog.transform.localPosition = new Vector3(-280, 265, 50);
        _optionDialog.Setup();
    }

    public override bool ShouldEnterScene()
    {
        return base.ShouldEnterScene();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
        base.BackPressed();
    }

    public override float OnEnter()
    {
        // The container is centred on the safe area each time the view is entered.
        _optionDialog_GO.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, -6550f);
        _optionDialog.OnEnter();

        return base.OnEnter();
    }

    public override float OnExit()
    {
        _optionDialog.OnExit();

        return base.OnExit();
    }
}
