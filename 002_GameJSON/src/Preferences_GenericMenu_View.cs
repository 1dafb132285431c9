using UnityEngine;

public class Preferences_GenericMenu_View : ListView
{
    public const string KEY_MENUITEMS = "KEY_MENUITEMS";
    private ListViewAdapter adapter = new ListViewAdapter();
    private View.ViewData _viewData;
    private static float _storedPosition = 0;

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _viewData = data;
    }
    
	public override bool ShouldEnterScene()
    {
        if (_viewData == null || _viewData.paramObject<PreferenceMenuItem>(KEY_MENUITEMS) == null)
        {
            PresetDialog.Show.Action_Fail(ViewIndex.PREFERENCES_MAINMENU);
            return false;
        }

        var item = _viewData.paramObject<PreferenceMenuItem>(KEY_MENUITEMS);

        adapter = new ListViewAdapter();
        item.subMenu.ForEach(menuItem =>
        {
            adapter.Add(new ScrollMenuOptionBasic.Content(menuItem.name, -1, false, 0, (GameObject)null), () => _OnItemClicked(menuItem));
        });

        listPrefab = ListPrefab.Create(gameObject.transform, (position) => _storedPosition = position);
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBasic_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35);

        _titleName = item.name;

        return base.ShouldEnterScene();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
    }

	private void _OnItemClicked(PreferenceMenuItem menuItem)
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        switch (menuItem.type)
        {
            case PreferenceMenuItem.Type.SUB_MENU:
                _ClickedSubMenu(menuItem);
                break;
            case PreferenceMenuItem.Type.URL:
                _ClickedUrl(menuItem);
                break;
            case PreferenceMenuItem.Type.WEBVIEW:
                _ClickedWebview(menuItem);
                break;
        }
    }

    private void _ClickedSubMenu(PreferenceMenuItem menuItem)
    {
        _viewData.setParamObject(KEY_MENUITEMS, menuItem);
        ViewController.SwitchView(viewIdentifier, _viewData);
    }

    private void _ClickedWebview(PreferenceMenuItem menuItem)
    {
#if UNITY_IOS || UNITY_ANDROID
        MenuLayer.SetCamera(false);
        NativePlugins.OpenUrl(menuItem.url, () => MenuLayer.SetCamera(true));
#endif
    }

    private void _ClickedUrl(PreferenceMenuItem menuItem)
    {
        Application.OpenURL(menuItem.url);
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);

        var item = _viewData.paramObject<PreferenceMenuItem>(KEY_MENUITEMS);
        if (item.parent == null)
            ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
        else
            _ClickedSubMenu(item.parent);
    }
}
