/*
 * Hosts the co-op room settings screen for both creating and searching rooms, as chosen by the
 * "viewType" entry in its view data. Setup picks the title from that type. After an inventory-full
 * check that blocks entry, ShouldEnterScene loads the settings prefab under this view, hands it
 * the view data and fills the multiplay header. OnEnter and OnExit pass through to the prefab, so
 * they rely on ShouldEnterScene having created it.
 */
using UnityEngine;

using TOS;

using ResourcesManager;

public class CoopPlay_RoomSetting_View : View 
{
	private GameObject _optionDialog_GO;
	private CoopPlayRoomSetting_Prefab _optionDialog;

	private View.ViewData _viewDataCache;

	public CoopPlay_RoomSetting_View() {}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_137");

		_viewDataCache = data;

		// The view data must carry a "viewType" entry holding an MPLobbyLogic.SettingView;
		// SearchRoom swaps the title, any other type keeps the room-setting one.
		MPLobbyLogic.SettingView viewType = (MPLobbyLogic.SettingView)_viewDataCache.paramObject("viewType");
		if (viewType == MPLobbyLogic.SettingView.SearchRoom)
		{
			_titleName = Locale.t("MENU_130");
		}

		if (Game.runtimeData.isInMultiPlayLobby)
		{
			// redirect to multiplay view
			this.viewType = View.ViewType.MULTIPLAY;
		}
	}

	public override void WillEnter()
	{
		MenuLayer.EnableMenuBackground();
		base.WillEnter ();
	}

	public override bool ShouldEnterScene()
	{
		if (Game.runtimeData.user.inventory.isAnyOneFull)
		{
			new InventoryRequire(
				() =>
				{
					ViewController.SwitchView(viewIdentifier);
				}
			);
			return false;
		}

		// Runs only after the inventory check passes, so a blocked entry leaves the header and
		// prefab untouched.
		MenuLayer.GetHeader ().SetCoorp (true);
		_optionDialog = PrefabLoader.Load<CoopPlayRoomSetting_Prefab>(PrefabLoader.ID.CoopPlayRoomSetting_Prefab);
		_optionDialog.transform.parent = this.transform;
        _optionDialog.transform.localPosition = new Vector3(0f, 0f, 50f);
		_optionDialog.Setup(_viewDataCache);

		SetHeader();
		return base.ShouldEnterScene ();
	}
	
	public void SetHeader ()
	{
		MenuLayerMultiPlayHeader.UpdateInfo("------", 
		                                    Game.runtimeData.user.multiplayRecordData.scores.ToString(),
		                                    Game.runtimeData.user.multiplayRecordData.wins.ToString(),
		                                    Game.runtimeData.user.currentStreak.ToString(),
		                                    false, Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
		MenuLayerMultiPlayHeader.SetShareButton(false);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		MPLobbyLogic.SettingView viewType = (MPLobbyLogic.SettingView)_viewDataCache.paramObject("viewType");
		// Back always returns to the co-op menu, whichever setting type was opened.
		ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
		base.BackPressed();
	}

	public override float OnEnter ()
	{
		_optionDialog.OnEnter(0);
		return base.OnEnter();
	}

	public override float OnExit()
	{
        if (ViewController.nextViewIndex < ViewIndex.MULTIPLAY_LOBBY || ViewController.nextViewIndex > ViewIndex.STAGESELLING_LOBBY_15_0)
        {
            // Unlike the other views in this document, the header is left on when the next view
            // index is EMPTY_VIEW.
            if (ViewController.nextViewIndex != ViewIndex.EMPTY_VIEW)
                MenuLayer.GetHeader ().SetCoorp (false);
        }

		_optionDialog.OnExit(0);
		return base.OnExit();
	}

}
