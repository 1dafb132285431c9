/*
 * Lists the party mode floors from PartyModeManager in a scrolling list and opens the chosen
 * floor. Setup fetches the floor dictionary. ShouldEnterScene builds the list prefab and refuses
 * entry with a dialog if party mode is disabled or there are no floors. Tapping a floor records
 * its ID on the manager and hands the selected floor to Flow. The scroll position is kept in a
 * static field across instances.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class PartyMode_Floor_View : PartyMode_ListView
{
    /// <summary>
    /// Public and static, so the last scroll offset outlives the view and is reused by the next
    /// ShouldEnterScene.
    /// </summary>
    public static float _storedPosition = 0;

    public tk2dUIMask floorListLowerMask;
    public Vector2 scrollRectAnchor;
    public Vector2 scrollRectSize;
    private PartyModeAdsSlidePanel adsSlidePanel;

    private ListViewAdapter adapter = new ListViewAdapter();
    private Dictionary<int, Floor> partyModeFloorList = new Dictionary<int, Floor>();

    public PartyMode_Floor_View()
    {
    }

    public override void Setup(View.ViewData data)
    {
        _titleName = Locale.t("MENU_49");
        // The floor list must be loaded before entry, because ShouldEnterScene builds the adapter
        // from it and checks its count.
        partyModeFloorList = PartyModeManager.GetInstance().GetFloorList();
        adsSlidePanel = PartyModeAdsSlidePanel.Create(this.transform);
        base.Setup(data);
    }

    public override bool ShouldEnterScene()
    {
        if (!PartyModeManager.GetInstance().isEnabled)
        {
            ShowNoResultDialog();
            return false;
        }

        // The list is rebuilt on every entry attempt, and each reported scroll offset goes into
        // _storedPosition.
        listPrefab = ListPrefab.Create(transform, delegate (float position)
        {
            _storedPosition = position;
        });
        _RefreshList();

        // All three rects share one area. The anchor's y is negated, so a scrollRectAnchor of (0,
        // 100) gives a rect starting at y -100.
        listPrefab.dragDetectionLayerRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
        listPrefab.canvasAreaRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
        listPrefab.scrollAreaRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);

        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionFloor_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35f, true);

        // Runs after the list is set up. An empty floor dictionary still produces the dialog and
        // blocks entry.
        if (partyModeFloorList.Count <= 0)
        {
            ShowNoResultDialog();
            return false;
        }

        return base.ShouldEnterScene();
    }

    public override void OnExitDidFinish()
    {
        base.OnExitDidFinish();
    }

    void OnDestroy()
    {
        _UnloadAssets();
    }

    #region BackPressed
    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // With a back view set, go there. Otherwise PARTY_MODE_MAIN is requested; without view
        // data, the world map is requested.
        if (viewData != null)
        {
            if (viewData.backViewIndex != ViewIndex.NONE)
            {
                ViewController.SwitchView(viewData.backViewIndex);
                base.BackPressed();
                return;
            }
            ViewController.SwitchView(ViewIndex.PARTY_MODE_MAIN);
            base.BackPressed();
            return;
        }
        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        base.BackPressed();
    }
    #endregion

    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
    }

    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets);
    }

    #region ListView
    /// <summary>
    /// Jumps to the top before renewing the adapter, then refreshes the prefab with the new
    /// adapter.
    /// </summary>
    protected void _RefreshList()
    {
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter, true);
    }

    private void _RenewAdapter()
    {
        // Adds floors in dictionary enumeration order, then reverses the adapter. The last floor
        // enumerated ends up first in the list.
        adapter = new ListViewAdapter();
        if (partyModeFloorList != null)
        {
            foreach (KeyValuePair<int, Floor> floor in partyModeFloorList)
            {
                adapter.Add(floor.Value);
            }
        }
        adapter.Reverse();
    }

    #endregion

    #region OnItemTapped

    /// <summary>
    /// Taps whose data is not a Floor are ignored after the click sound.
    /// </summary>
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        Floor floor = data as Floor;
        if (floor == null)
            return;
        
        PartyModeManager.GetInstance().selectedPartyModeFloorId = floor.floorId;
        // The floor ID is stored first, because GetSelectedFloor reads it back. The current
        // viewData and PARTY_MODE_FLOOR_SELECT are passed through to Flow.
        Flow.EnterPartyModeFloor(PartyModeManager.GetInstance().GetSelectedFloor(), ViewIndex.PARTY_MODE_FLOOR_SELECT, viewData);
    }
    #endregion
    /// <summary>
    /// Shown for both refusals in ShouldEnterScene. Its OK button switches to the world map.
    /// </summary>
    private void ShowNoResultDialog()
    {
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t("LABEL_783"));
        dialog.AddButton(Locale.t("LABEL_OK"), delegate ()
        {
            ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        });
        dialog.Show();
    }
}
