/*
 * Lists the floors of one offline-mode group and routes a tapped floor either into play or into
 * password entry. Setup turns the group id from view data into OfflineModeManager floor info and
 * keeps the floors that exist in the database, keyed by floorId. ShouldEnterScene builds the
 * scroll list from them, or shows a no-result dialog and refuses entry when none were found. A tap
 * stores the chosen floor on OfflineModeManager, where the record view later reads it.
 */
using System;
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class OfflineMode_Floor_View : ListView
{
	public tk2dUIMask floorListLowerMask;
	public Vector2 scrollRectAnchor;
	public Vector2 scrollRectSize;
	/// <summary>
	/// Stays 0 when the view data has no group parameter.
	/// </summary>
	public int selectedFloorGpId;
	private ListViewAdapter adapter = new ListViewAdapter();
	private Dictionary<int, Floor> offlineModeFloorList = new Dictionary<int, Floor>();
	public OfflineModeManager.FloorInfo floorInfoList = new OfflineModeManager.FloorInfo();

	public OfflineMode_Floor_View()
	{
	}

	public override void Setup(View.ViewData data)
	{
		_titleName = Locale.t("MENU_49");
		if (data.containsParamWithKey("Selected_Floor_GpId"))
		{
			selectedFloorGpId = data.paramInt("Selected_Floor_GpId");
		}
		floorInfoList = OfflineModeManager.GetInstance().GetFloorInfoGroup(selectedFloorGpId);
		// A groupId of 0 is treated as no group, which leaves the dictionary empty so
		// ShouldEnterScene shows the dialog.
		if (floorInfoList.groupId != 0)
		{
			foreach (int floorId in floorInfoList.floorIds)
			{
				if (Game.database.floors.ContainsKey(floorId))
				{
					Floor floor = Game.database.floors[floorId];
					// Repeated ids in floorIds are skipped rather than added twice.
					if (!offlineModeFloorList.ContainsKey(floor.floorId))
					{
						offlineModeFloorList.Add(floor.floorId, floor);
					}
				}
			}
		}
		base.Setup(data);
	}

	public override bool ShouldEnterScene()
	{
		listPrefab = ListPrefab.Create(transform, delegate(float position)
		{
			_storedPosition = position;
		});
		_RefreshList();
		listPrefab.dragDetectionLayerRect = new Rect(scrollRectAnchor.x, (0f - scrollRectAnchor.y), scrollRectSize.x, scrollRectSize.y);
		listPrefab.canvasAreaRect = new Rect(scrollRectAnchor.x, (0f - scrollRectAnchor.y), scrollRectSize.x, scrollRectSize.y);
		listPrefab.scrollAreaRect = new Rect(scrollRectAnchor.x, (0f - scrollRectAnchor.y), scrollRectSize.x, scrollRectSize.y);
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionFloor_Prefab, _storedPosition, false, ScrollAlign.LEFT);
		// The list is built before this check, so it exists even when empty; returning false stops
		// scene entry while the dialog is shown.
		if (offlineModeFloorList.Count <= 0)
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
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		// A backViewIndex of 0 counts as unset and falls through to the offline main view.
		if (viewData != null)
		{
			if (viewData.backViewIndex != 0)
			{
				ViewController.SwitchView(viewData.backViewIndex, null, null);
				base.BackPressed();
				return;
			}
		}
		ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN, null, null);
		base.BackPressed();
	}

	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
	}

	private void _UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
	}

	public static float _storedPosition = 0f;

	protected void _RefreshList()
	{
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter);
	}

	private void _RenewAdapter()
	{
		adapter = new ListViewAdapter();
		if (offlineModeFloorList != null)
		{
			foreach (KeyValuePair<int, Floor> pair in offlineModeFloorList)
			{
				// Adapter items are the Floor objects themselves, which OnItemTapped casts back.
				adapter.Add(pair.Value);
			}
		}
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		// Taps whose data is not a Floor are ignored.
		Floor floor = data as Floor;
		if (floor == null)
		{
			return;
		}
		// Both the id and the object are stored, because the record view and the play setup below
		// read them from the manager.
		OfflineModeManager.GetInstance().selectedPartyModeFloorId = floor.floorId;
		OfflineModeManager.GetInstance().selectedOfflineModeFloor = floor;
		View.ViewData data2 = new View.ViewData();
		data2.setParamInt("Selected_Session_Id", 1);
		// If the floor's session is completed or enabled, the current zone, floor and stage are
		// set and the helper selection view opens with back pointing here; otherwise the password
		// input view opens. Both views receive session id 1.
		if (OfflineModeManager.GetInstance().IsSessionCompleted(OfflineModeManager.GetInstance().GetSessionFromFloorId(floor.floorId)) || OfflineModeManager.GetInstance().IsFloorGroupSessionEnable(OfflineModeManager.GetInstance().GetSessionFromFloorId(floor.floorId)))
		{
			Game.SetCurrentZone(7, false);
			Game.SetCurrentFloor(OfflineModeManager.GetInstance().selectedOfflineModeFloor, false);
			Game.SetCurrentStage(OfflineModeManager.GetInstance().selectedOfflineModeFloor.stage, false);
			data2.backViewIndex = ViewIndex.OFFLINE_MODE_FLOOR_LIST;
			ViewController.SwitchView(ViewIndex.WORLDMAP_HELPER_SELECTION, data2);
			return;
		}
		ViewController.SwitchView(ViewIndex.OFFLINE_MODE_PW_INPUT, data2);
	}

	private void ShowNoResultDialog()
	{
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("LABEL_783"), 0f, 0f);

		dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
		{
			// Confirming the dialog goes to the world map, not back to the offline main view.
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
		});
		dialogBuilder.Show();
	}
}
