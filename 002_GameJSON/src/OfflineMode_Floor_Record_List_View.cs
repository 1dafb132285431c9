/*
 * Lists the floors of one offline-mode floor group and opens the record view for the floor the
 * player taps. Setup reads the group id from the view params and collects the group's floors that
 * exist in the database. ShouldEnterScene builds the scrolling list from them, or shows a
 * no-result dialog and refuses entry when there are none. The scroll position lives in a static
 * field, so the list reopens where it was left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;

public class OfflineMode_Floor_Record_List_View : ListView
{
    public tk2dUIMask floorListLowerMask;
	public UnityEngine.Vector2 scrollRectAnchor;
	public UnityEngine.Vector2 scrollRectSize;
    /// <summary>
    /// Read from "Selected_Floor_GpId"; it keeps its earlier value when that param is absent and is
    /// passed on as "Selected_Session_Id".
    /// </summary>
    public int selectedFloorGpId;

	private ListViewAdapter adapter = new ListViewAdapter();
	/// <summary>
	/// Keyed by floorId, so a floor repeated in the group is listed once.
	/// </summary>
	private Dictionary<int, Floor> offlineModeFloorList = new Dictionary<int, Floor>();
    public OfflineModeManager.FloorInfo floorInfoList = new OfflineModeManager.FloorInfo();
    /// <summary>
    /// Static, so it survives the view being destroyed and created again.
    /// </summary>
    public static float _storedPosition = 0;

	public override void Setup(View.ViewData data)
	{
		_titleName = Locale.t("LABEL_1688");

        if (data.containsParamWithKey("Selected_Floor_GpId"))
        {
            selectedFloorGpId = data.paramInt("Selected_Floor_GpId");
        }

		floorInfoList = OfflineModeManager.GetInstance().GetFloorInfoGroup( selectedFloorGpId );
		// groupId 0 means no group; floor ids missing from Game.database.floors are skipped.
		if( floorInfoList.groupId != 0 ) {
			foreach ( int floorId in floorInfoList.floorIds ) {
				if( Game.database.floors.ContainsKey( floorId ) ) {
					Floor floor = Game.database.floors[floorId];
					if( !offlineModeFloorList.ContainsKey( floor.floorId ) ) {
						offlineModeFloorList.Add( floor.floorId, floor );
					}
				}
			}
		}
		base.Setup(data);
	}

	public override bool ShouldEnterScene()
	{
		// Created before _RefreshList, which uses listPrefab.
		listPrefab = ListPrefab.Create(this.transform, delegate(float position)
		{
			_storedPosition = position;
		});

		_RefreshList();

		// All three rects share the same size and use the anchor with y negated.
		listPrefab.dragDetectionLayerRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
		listPrefab.canvasAreaRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
		listPrefab.scrollAreaRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithMonsterIcon_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35.0f);

        // Checked after the list is built; returning false keeps the scene from being entered, and
        // the dialog's OK button sends the player to the world map.
        if (this.offlineModeFloorList.Count <= 0)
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

	private void OnDestroy()
    {
        _UnloadAssets();

    } // OnDestroy ()


    /// <summary>
    /// Goes to backViewIndex when the view data gives one, otherwise to OFFLINE_MODE_MAIN.
    /// </summary>
    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        if (this._viewData != null)
        {
            if (this._viewData.backViewIndex != ViewIndex.NONE)
            {
                ViewController.SwitchView(this._viewData.backViewIndex);
                base.BackPressed();
                return;

            }

            ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN);


        }
        ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN);
        base.BackPressed();
    }

    #region Assets control

    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
    } // _CheckAssets ()

    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    } // _UnloadAssets ()

    #endregion Assets control
    #region List common

    protected void _RefreshList()
    {
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter, true);
    }

    /// <summary>
    /// Replaces the adapter with a new one holding each collected floor with an empty label, in the
    /// dictionary's enumeration order.
    /// </summary>
    private void _RenewAdapter()
    {
        adapter = new ListViewAdapter();

        if (offlineModeFloorList != null)
        {
            foreach (KeyValuePair<int, Floor> entry in offlineModeFloorList)
            {
                adapter.Add(entry.Value, string.Empty);
            }
        }
    }

    #endregion

    /// <summary>
    /// Ignores data that is not a Floor, and stores the selection on OfflineModeManager before
    /// switching so the record view can read it.
    /// </summary>
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

        Floor floor = data as Floor;
        if (floor == null)
        {
            return;
        }
        OfflineModeManager.GetInstance().selectedPartyModeFloorId = floor.floorId;
        OfflineModeManager.GetInstance().selectedOfflineModeFloor = floor;
        View.ViewData viewData = new View.ViewData();
        viewData.setParamInt( "Selected_Session_Id", this.selectedFloorGpId );
        ViewController.SwitchView(ViewIndex.OFFLINE_MODE_FLOOR_RECORD, viewData);
    }

    private void ShowNoResultDialog()
    {
        DialogBuilder builder = new DialogBuilder();

        builder.SetTitle(Locale.t("LABEL_783"));

        builder.AddButton(Locale.t("LABEL_OK"), delegate ()
        {
            ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        });

        builder.Show();
    }
}
