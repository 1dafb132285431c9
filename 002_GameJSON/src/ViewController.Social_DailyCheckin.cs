/*
 * Shows the daily check-in screen by loading a DailyCheckinV13_Prefab under container_T when the
 * scene is about to be entered, then centring and priming it on enter and closing it on exit. The
 * prefab field is only filled in ShouldEnterScene, so OnEnter and OnExit rely on that having run
 * first. UI material textures are loaded in WillEnter and unloaded when the object is destroyed.
 */
using UnityEngine;

public class Social_DailyCheckinV13_View : View
{
    public Transform container_T;

    private ViewData _viewData;
    private DailyCheckinV13_Prefab _dailyCheckin;

    #region implement function

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("LABEL_1282");

        _viewData = data;
    }

    public override bool ShouldEnterScene()
    {
        _dailyCheckin = ResourcesManager.PrefabLoader.Load<DailyCheckinV13_Prefab>(ResourcesManager.PrefabLoader.ID.DailyCheckinV13_Prefab);
        _dailyCheckin.transform.parent = container_T;
        // A local z of 50 offsets the prefab 50 units along the container's z axis, while x and y
        // stay at the container's origin.
        _dailyCheckin.transform.localPosition = new Vector3(0f, 0f, 50f);
        _dailyCheckin.Setup();

        return base.ShouldEnterScene();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // A backViewIndex of 0 counts as unset, so both that case and a null viewData return to
        // the social menu.
        if (viewData != null)
            ViewController.SwitchView(viewData.backViewIndex != 0 ? viewData.backViewIndex : ViewIndex.SOCIAL_MENU);
        else
            ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
        base.BackPressed();
    }

    public override float OnEnter()
    {
        // Only y changes: the container moves to the safe area's vertical centre and keeps its
        // current x and z.
        _dailyCheckin.container_GO.transform.position = new Vector3(_dailyCheckin.container_GO.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, _dailyCheckin.container_GO.transform.position.z);
        // Fires the left button's tap handler once, as a tap would, each time the view is entered.
        _dailyCheckin.btn_left.onTap.Invoke();
        return base.OnEnter();
    }

    public override float OnExit()
    {
        _dailyCheckin.OnExit();
        return base.OnExit();
    }

    public override void WillEnter()
    {
        base.WillEnter();
        _CheckAssets();
    }

    public override void OnExitDidFinish()
    {
        base.OnExitDidFinish();
    }

    private void OnDestroy()
    {
        _UnloadAssets();
    }

    #endregion

    #region private function

    void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
    }

    void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }

    #endregion
}
