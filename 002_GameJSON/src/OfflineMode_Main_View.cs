/*
 * Entry screen for offline mode. Setup sets the manager's offline flag, fills the intro scroll
 * message and builds a stage bar that opens the floor list for the chosen group. The title-bar
 * list button offers groups 1 to 4, each opening the record list, and ShouldEnterScene
 * re-initialises OfflineModeManager on every entry. OnEnter and OnExit slide the two panels with
 * iTween. A separate flow, ShowWaitingDialog then GetGuildWarMissionList, waits out a refresh
 * interval before opening a guild mission detail or a no-result dialog.
 */
using System;
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class OfflineMode_Main_View : View
{
	public TextContent scrollMessage1_Title_TC;
	public ScrollMessage scrollMessage1_Message;
	public Transform mid_info;
	public Transform bot_info;
	private ScrollMenuOptionStage bot_bar;
	
	public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;
	/// <summary>
	/// 0 until a sorting option is chosen; it is sent as the group id by both the options and the
	/// stage bar.
	/// </summary>
	public int filterSelecetedFloorGroup;
	public float scrollAreaWidth = 500f;
	public float scrollAreaHeight = 240f;
	private GuildWarBattleInfo _battleInfo;
	private PopUpDialog waitingDialog;

	public OfflineMode_Main_View()
	{
	}

	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> list = new List<SortingOptions.Option>();
		for(int i = 1; i <= 4; i++)
		{
			// The copy gives each delegate its own value; a for-loop variable is shared, so
			// without it every option would capture 5.
			int tmpGroup = i;
			list.Add(new SortingOptions.Option(Locale.t("LABEL_OFFLINE_GP_" + tmpGroup), delegate
			{
				filterSelecetedFloorGroup = tmpGroup;
				ViewData viewData = new ViewData();
				viewData.setParamInt("Selected_Floor_GpId", filterSelecetedFloorGroup);
				ViewController.SwitchView(ViewIndex.OFFLINE_MODE_FLOOR_RECORD_LIST, viewData);
			}, 10f));
		}
		return list;
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		// Stage 1602 is made current before the sorting options are built.
		Stage stage = Game.database.stages[1602];
		Game.SetCurrentStage(stage);
		List<SortingOptions.Option> list = _CreateSortingOptions();
		SortingOptions.Setup(list);
		titleBar.EnableButton(Locale.t("LABEL_1664"), MenuTitleBar.ButtonType.LIST, delegate
		{
			SortingOptions.Prompt(false, delegate
			{
			}, delegate
			{
			}, FilterObject.Type.CARD);
		});
	}

	public override void WillEnter()
	{
		_CheckAssets();
		base.WillEnter();
	}

	private void OnDestroy()
	{
		_UnloadAssets();
	}

	public override bool ShouldEnterScene()
	{
		OfflineModeManager.GetInstance().Init();
		return base.ShouldEnterScene();
	}

	public override void Setup(View.ViewData data)
	{
		OfflineModeManager.GetInstance().isOfflineMode = true;
		{
			_titleName = Locale.t("LABEL_1663");
			string tmpTextStr = string.Empty;

			tmpTextStr = Locale.t("LABEL_1666");

			scrollMessage1_Title_TC.Text = Locale.t("LABEL_192");
			scrollMessage1_Message.setScrollAreaWidth(scrollAreaWidth);
			scrollMessage1_Message.setScrollAreaHeight(scrollAreaHeight);
			scrollMessage1_Message.setBackgroundSpriteVisibility(false, 0.5f);
			scrollMessage1_Message.setIsRichText(true);
			scrollMessage1_Message.lowerMask.transform.localPosition = new Vector3(scrollMessage1_Message.lowerMask.transform.localPosition.x, -225f, scrollMessage1_Message.lowerMask.transform.localPosition.z);
			scrollMessage1_Message.Setup(tmpTextStr, DialogBuilder.ScrollTextAlign.Left, false, true, false, 7.5f, 1f, 1f, true, true, null, false, null);
			// The bar is loaded once and reused on later Setup calls.
			if (bot_bar == null)
			{
				bot_bar = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionStage>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionStage_Prefab);
			}
			Stage tmpStage = Game.database.stages[1602];
			// Init only runs when the stage is found, but the tap handler still captures tmpStage
			// either way.
			if (tmpStage != null)
			{
				bot_bar.Init(tmpStage);
				bot_bar.status = ScrollMenuOptionStage.Status.NONE;
			}
			bot_bar.transform.parent = bot_info;
			bot_bar.transform.localPosition = Vector3.zero;
			bot_bar.onTap = delegate
			{
				Game.SetCurrentStage(tmpStage);
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				View.ViewData viewData = new ViewData();
				// Sends group 0 unless a sorting option was chosen earlier on this instance.
				viewData.setParamInt("Selected_Floor_GpId", filterSelecetedFloorGroup);
				ViewController.SwitchView(ViewIndex.OFFLINE_MODE_FLOOR_LIST, viewData);
			};
			_leftBtnName = Locale.t("LABEL_1673");
		}
		base.Setup(data);
	}

	public override void LeftPressed()
	{
		ViewController.SwitchView(ViewIndex.OFFLINE_MODE_REDEEM_LIST);
	}

	private GuildWarBattleInfo _GetBattleInfo()
	{
		// Replaces the profile's battle info with the list entry that has the same battle id, the
		// last match winning; with no match the profile's own entry is returned.
		GuildWarBattleInfo guildWarBattleInfo = GuildWarController.GetInstance().GetUserProfile().userBattleInfo;
		IList<GuildWarBattleInfo> battleInfoList = GuildWarController.GetInstance().GetBattleInfoList(GuildWarController.BattleSortMode.None);
		if (battleInfoList != null && guildWarBattleInfo != null)
		{
			for (int i = 0; i < battleInfoList.Count; i++)
			{
				if (guildWarBattleInfo.GetBattleId() == battleInfoList[i].GetBattleId())
				{
					guildWarBattleInfo = battleInfoList[i];
				}
			}
		}
		return guildWarBattleInfo;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		if (Game.runtimeData.enterGuildWarFromMap)
		{
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
		}
		else
		{
			ViewController.SwitchView(ViewIndex.SOCIAL_MENU, null, null);
		}
		base.BackPressed();
	}

	public override float OnEnter()
	{
		// mid_info starts off-screen at x 650 and slides to 0 after a 0.25 s delay over 0.5 s;
		// bot_info slides from -960 to -320 the same way.
		mid_info.localPosition = new Vector3(650f, mid_info.localPosition.y, mid_info.transform.localPosition.z);
		iTween.MoveTo(mid_info.gameObject, iTween.Hash(new object[]
		{
			"delay",
			0.25f,
			"x",
			0,
			"islocal",
			true,
			"time",
			0.5f
		}));

		bot_info.localPosition = new Vector3(-960f, bot_info.localPosition.y, bot_info.transform.localPosition.z);
		iTween.MoveTo(bot_info.gameObject, iTween.Hash(new object[]
		{
			"delay",
			0.25f,
			"x",
			-320,
			"islocal",
			true,
			"time",
			0.5f
		}));

		return base.OnEnter();
	}

	public override float OnExit()
	{
		// Stopping first keeps a running entry tween from competing with the exit tween.
		iTween.Stop(mid_info.gameObject);
		iTween.MoveTo(mid_info.gameObject, iTween.Hash(new object[]
		{
			"delay",
			0.25f,
			"x",
			650,
			"islocal",
			true,
			"time",
			0.25f
		}));
		
		iTween.Stop(bot_info.gameObject);
		iTween.MoveTo(bot_info.gameObject, iTween.Hash(new object[]
		{
			"delay",
			0.25f,
			"x",
			-960,
			"islocal",
			true,
			"time",
			0.25f
		}));
		return base.OnExit();
	}

	public void ShowWaitingDialog()
	{
		// For example, a last refresh at 1000, a wait of 60 and a current time of 1030 give 30, so
		// the dialog shows and the fetch runs 30 s later; 0 or less fetches at once.
		int secondsUntilRefresh = GuildWarController.GetInstance().GetUserProfile().lastRefreshListTime + GuildWarController.GetInstance().GetGameSetting().waitingTimeForRefresh - Common.getTimeStamp();
		if (secondsUntilRefresh > 0)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("LABEL_784"), 0f, 0f);
			dialogBuilder.AddLoadingImage();
			waitingDialog = dialogBuilder.Show();
			// Cancelling first ensures only one delayed fetch is pending.
			CancelInvoke("GetGuildWarMissionList");
			Invoke("GetGuildWarMissionList", (float)secondsUntilRefresh);
		}
		else
		{
			GetGuildWarMissionList();
		}
	}

	public void GetGuildWarMissionList()
	{
		if (waitingDialog != null)
		{
			DialogBuilder.Hide();
		}
		// The timestamp is updated before switching, so the next ShowWaitingDialog waits again.
		GuildWarController.GetInstance().GetUserProfile().lastRefreshListTime = Common.getTimeStamp();
		ViewController.SwitchView(delegate
		{
			// The battle must exist and not have ended; otherwise a previously fetched _battleInfo
			// is used, and failing that the no-result dialog is shown.
			if (_GetBattleInfo() != null && _GetBattleInfo().GetEndTimestamp() >= Common.getTimeStamp())
			{
				Game.GetGuildWarMission(delegate
				{
					_battleInfo = _GetBattleInfo();
					if (_battleInfo != null)
					{
						View.ViewData viewData = new View.ViewData();
						viewData.setParamObject(WorldMap_PlayConfirm_View.PVEDATAKEY, new WorldMap_PlayConfirm_View.MyViewObject(_battleInfo));
						ViewController.SwitchView(ViewIndex.GUILD_PVE_MISSION_DETAIL, viewData);
						GuildPVE_MissionDetail_View.IsForceBack_PVEMain = true;
					}
					else
					{
						ShowNoResultDialog();
					}
				}, delegate
				{
					// On network failure the dialog leads back to the guild PvE main view.
					PresetDialog.Create.Network_Failed(delegate
					{
						ViewController.SwitchView(ViewIndex.GUILD_PVE_MAIN, null, null);
					}, null);
				});
			}
			else if (_battleInfo != null)
			{
				View.ViewData viewData2 = new View.ViewData();
				viewData2.setParamObject(WorldMap_PlayConfirm_View.PVEDATAKEY, new WorldMap_PlayConfirm_View.MyViewObject(_battleInfo));
				ViewController.SwitchView(ViewIndex.GUILD_PVE_MISSION_DETAIL, viewData2);
				GuildPVE_MissionDetail_View.IsForceBack_PVEMain = true;
			}
			else
			{
				ShowNoResultDialog();
			}
		});
	}

	private void ShowNoResultDialog()
	{
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("LABEL_783"), 0f, 0f);
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
		{
			ViewController.SwitchView(ViewIndex.GUILD_PVE_MAIN, null, null);
		});
		dialogBuilder.Show();
	}

	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
	}

	private void _UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
	}
}
