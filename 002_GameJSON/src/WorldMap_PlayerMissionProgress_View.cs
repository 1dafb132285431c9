/*
 * Shows the player's mission progress as a scrolling list, with at most one pinned mission banner
 * above it. WillEnter asks the server for progress. Only once the reply has become a list, plus a
 * banner if an entry is always-on-top, does the base enter step continue; a failed request sends
 * the player back to the world map. After entering, the banner slides in and scroll locking is
 * forwarded to the list. On exit the banner slides out and is destroyed, and the scroll hooks are
 * cleared.
 */
using UnityEngine;
using TOS;

public class WorldMap_PlayerMissionProgress_View : ListView
{
	public PinnedMission		pinnedMission;
	public bool					handlePinnedMission;
	public Animator				completeAnimation;
	public bool					missionComplete;
	/// <summary>
	/// These are offsets for the list rects. The two pinned-message values are only set when a
	/// pinned mission exists, and prefabBufferY is zeroed when none does.
	/// </summary>
	float prefabBufferY			= Common.GUILD_MEMBER_LIST_BUFFER_Y;
	float pinnedMessageBufferY	= 0.0f;
	float pinnedMessageScrollBufferY = 0.0f;
	
	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_205");
		_viewData = data;
	}
	
	public override bool ShouldEnterScene()
	{
		return base.ShouldEnterScene();
	}
	
	public override void WillEnter()
	{
		_CheckAssets();

		missionComplete = false;	
		// base.WillEnter is deferred into the success callback, so the view does not finish
		// entering before its list exists.
		Game.GetPlayerMissionProgress(()=>
		{
			OnServerReplyPlayerMissionProgress();
			base.WillEnter();
		},()=>
		{
			PresetDialog.Create.Network_Failed(()=>
			{
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			}).Show();
		});
	}

	void OnDestroy()
	{
		_UnloadAssets();
	}

	/// <summary>
	/// This is static, so the scroll position saved by the list callback survives leaving and
	/// reopening the view.
	/// </summary>
	static float _storedPosition = 0;
	public override void OnEnterDidFinish()
	{
		base.OnEnterDidFinish();
		
		ViewController.SetOnLockScroll(()=>{
			if (listPrefab != null)
				listPrefab.SetScrollLock(true);
		});
		ViewController.SetOnUnlockScroll(()=>{
			if (listPrefab != null)
				listPrefab.SetScrollLock(false);
		});

		if(handlePinnedMission && pinnedMission != null){
			// Slides the banner from its starting local x of -1500 to 315 over 0.3 seconds.
			iTween.MoveTo(pinnedMission.gameObject, iTween.Hash("x", 315.0f, "time", 0.3f, "islocal", true));			
		}
		
		if(pinnedMission != null){
			completeAnimation = pinnedMission.GetComponent<Animator>();
			if(completeAnimation != null && missionComplete){
				completeAnimation.enabled = true;
			}
		}
	}
	
	void OnServerReplyPlayerMissionProgress()
	{
		// The dialog does not stop this method, so the list below is still built. The view only
		// switches when the player confirms.
		if(!Game.runtimeData.playerMissionProgress.isAtLeastOneMissionAvailable()){
			PresetDialog.Basic.MessageOK(Locale.t("DIALOG_467"), ()=>{
				if(_viewData != null){
					ViewController.SwitchView(_viewData.backViewIndex);
				}else{
					ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
				}
			}).Show();
		}
		
		var sortedPlayerProgresss = Game.SortPlayerMissionProgress(Game.runtimeData.playerMissionProgress);

		var adapter = new ListViewAdapter();
		PlayerMissionProgressController.MissionProgressWithPayload mpWithPayloadPinned = null;
		foreach(var mpWithPayload in sortedPlayerProgresss)
		{
			// This check runs before the target filter, so a pinned entry with current 0 and
			// target 0 still counts as complete (0 >= 0).
			if(mpWithPayload.progress.current >= mpWithPayload.progress.target && mpWithPayload.progress.alwaysOnTop)
				missionComplete = true;
			if(mpWithPayload.progress.target <= 0) continue;

			// Unpinned entries go into the list. If several entries are pinned, the last one in
			// sorted order becomes the banner.
			if(!mpWithPayload.progress.alwaysOnTop)
				adapter.Add(mpWithPayload);
			else{
				handlePinnedMission = true;
				mpWithPayloadPinned = mpWithPayload;
			}
		}
		
		if(handlePinnedMission){
			pinnedMission = ResourcesManager.PrefabLoader.Load<PinnedMission>(ResourcesManager.PrefabLoader.ID.Pinned_Mission_Prefab);
			if(pinnedMission != null){
				pinnedMission.SetPinnedMissionDetail(mpWithPayloadPinned);
				pinnedMission.gameObject.transform.parent = this.transform;
				pinnedMission.gameObject.transform.localPosition = new Vector3(-1500.0f, -370.0f, -500.0f);
			}
			pinnedMessageBufferY = Common.PLAYER_PROGRESS_PINNED_MESSAGE_BANNER_Y;
			pinnedMessageScrollBufferY = Common.PLAYER_PROGRESS_PINNED_MESSAGE_SCROLL_Y;
		}
		
		if(handlePinnedMission == false){
			prefabBufferY = 0.0f;
		}
		
		listPrefab = ListPrefab.Create(this.transform, (position)=>{
			_storedPosition = position;
		});
		
		// With a banner, the drag and canvas rects shift on Y by the banner offset. The scroll
		// rect shifts by prefabBufferY minus that offset and grows by the scroll offset. Without a
		// banner every buffer is 0, so the plain Common rects are used.
		listPrefab.dragDetectionLayerRect = new Rect(Common.LIST_PREFAB_DRAG_X,Common.LIST_PREFAB_DRAG_Y+pinnedMessageBufferY,Common.LIST_PREFAB_DRAG_WIDTH,Common.LIST_PREFAB_DRAG_HEIGHT);
		listPrefab.scrollAreaRect= new Rect(Common.LIST_PREFAB_SCROLL_X,Common.LIST_PREFAB_SCROLL_Y+prefabBufferY - pinnedMessageBufferY,Common.LIST_PREFAB_SCROLL_WIDTH,Common.LIST_PREFAB_SCROLL_HEIGHT+pinnedMessageScrollBufferY);
		listPrefab.canvasAreaRect = new Rect(Common.LIST_PREFAB_CANVAS_X, Common.LIST_PREFAB_CANVAS_Y+pinnedMessageBufferY,Common.LIST_PREFAB_CANVAS_WIDTH, Common.LIST_PREFAB_CANVAS_HEIGHT);
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionPlayerMissionProgress_Prefab, _storedPosition,false,ScrollAlign.LEFT, 35.0f,true);
	}
	
	public override bool ShouldExitScene()
	{
		if((handlePinnedMission) && (pinnedMission != null)){
			iTween.MoveTo(pinnedMission.gameObject, iTween.Hash("x", -500.0f, "time", 0.3f, "islocal", true));
		}
		return base.ShouldExitScene();
	}
	
	public override void OnExitDidFinish()
	{
		if((handlePinnedMission) && (pinnedMission != null))
		{
			DestroyObject(pinnedMission.gameObject);
			handlePinnedMission = false;
		}
		
		// Clearing the hooks stops later scroll lock calls from reaching this view's list after it
		// has exited.
		ViewController.SetOnLockScroll(null);
		ViewController.SetOnUnlockScroll(null);
		
		base.OnExitDidFinish();
	}
	
	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		// The cast assumes every option came from the mission progress prefab passed to
		// listPrefab.Setup.
		var option = (ScrollMenuOptionPlayerMissionProgress)listOption;
		option.OnMissionShortCutButtonClick();
	}
	
	public override bool BackPressedNShouldContinueListen()
	{
		// While a dialog blocks input, the back press is swallowed and no view switch happens.
		if(ViewController.dialogBlock)
			return true;		
		MenuLayer.KillTutorMask();//remove tutorial mask
		Owl.instance.Kill();
		
		DialogBuilder.Hide();
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		if(_viewData != null && _viewData.backViewIndex != ViewIndex.NULL){
			ViewController.SwitchView(_viewData.backViewIndex);
		}else{
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		}
		return base.BackPressedNShouldContinueListen();
	}

	void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
	}

	void _UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
	}
}
