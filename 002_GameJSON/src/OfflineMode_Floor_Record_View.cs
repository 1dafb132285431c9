/*
 * Shows the player's stored offline-mode result for the floor selected in OfflineModeManager, as a
 * one-row ranking list plus a detail footer. Setup copies that floor from the game database into a
 * dictionary. ShouldEnterScene reads the saved score record and splits it into score, gem round,
 * play time and max attack. When a score exists it builds the list, fills the labels and wires two
 * redeem buttons to a hash-derived code; otherwise it hides the footers and shows a dialog that
 * returns to the offline main view. Textures are loaded on WillEnter and released on OnDestroy.
 */
using System;
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class OfflineMode_Floor_Record_View : ListView
{
	/// <summary>
	/// Group id taken from view data; the record shown is looked up by OfflineModeManager's
	/// selected floor id, not by this value.
	/// </summary>
	public int selectedFloorGpId;
	public GameObject footer_Go;
	public GameObject footer_Detail_Go;
	/// <summary>
	/// The anchor's y is negated when the three list rects are built in ShouldEnterScene.
	/// </summary>
	public Vector2 scrollRectAnchor;
	public Vector2 scrollRectSize;
	public RankingFloor _rankingFloor;
	/// <summary>
	/// Built by _RenewAdapter from the parsed strings, then appended to _rankingRecords for the
	/// footer panel.
	/// </summary>
	public RankingRecord rankingRecord;
	public Social_RankingList_FooterPanel footerPanel;
	private ListViewAdapter adapter = new ListViewAdapter();
	private Dictionary<int, Floor> offlineModeFloorList = new Dictionary<int, Floor>();
	public OfflineModeManager.FloorInfo floorInfoList = new OfflineModeManager.FloorInfo();
	public List<RankingRecord> _rankingRecords = new List<RankingRecord>();
	/// <summary>
	/// Raw record from GetFloorScoreRecord(0); the four fields after highestScore's slot are filled
	/// from its parsed array in a fixed order.
	/// </summary>
	private string scoreRecord = string.Empty;
	private string highestScore = string.Empty;
	private string eatGemRound = string.Empty;
	private string gameplayTime = string.Empty;
	private string maxAttack = string.Empty;
	private string highestRank = string.Empty;

	public TextContent title_highest_rank;

	public TextContent result_highest_rank;

	public TextContent title_highest_score;

	public TextContent result_highest_score;

	public TextContent title_complete_count;

	public TextContent result_complete_count;

	public TextContent title_max_damage;

	public TextContent result_max_damage;

	public TextContent title_complete_time;

	public TextContent result_complete_time;

	public TextContent title_round_count;

	public TextContent result_round_count;

	public Button btn_redeem_website_redirect;

	public TextContent btn_redeem_website_redirect_tc;

	public Button btn_redeem_copy;

	public TextContent btn_redeem_copy_tc;

	public OfflineMode_Floor_Record_View()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public override void WillEnter()
	{
		CheckAssets();
		base.WillEnter();
	}

	private void OnDestroy()
	{
		UnloadAssets();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN, null, null);
		base.BackPressed();
	}

	public override void Setup(View.ViewData data)
	{
		_titleName = Locale.t("LABEL_1688");
		if (data.containsParamWithKey("Selected_Floor_GpId"))
		{
			selectedFloorGpId = data.paramInt("Selected_Floor_GpId");
		}
		// Only the floor selected in OfflineModeManager is added, so the dictionary holds at most
		// one entry; the ContainsKey guard keeps a repeated Setup from adding the same key twice,
		// which Dictionary.Add would reject.
		if (Game.database.floors.ContainsKey(OfflineModeManager.GetInstance().selectedPartyModeFloorId))
		{
			Floor floor = Game.database.floors[OfflineModeManager.GetInstance().selectedPartyModeFloorId];
			if (!offlineModeFloorList.ContainsKey(floor.floorId))
			{
				offlineModeFloorList.Add(floor.floorId, floor);
			}
		}
		base.Setup(data);
	}

	public override bool ShouldEnterScene()
	{
		scoreRecord = OfflineModeManager.GetInstance().GetFloorScoreRecord(0);
		
		// Array positions 0 to 3 map to highestScore, eatGemRound, gameplayTime and maxAttack; for
		// example an array of "1200", "5", "93.7", "8000" gives a score of 1200 and a play time of
		// 93.7.
		string[] record = MParser.ParseToStringArray(ref scoreRecord);
		var index = 0;
		highestScore = MParser.ArrayItemParseToString(ref record, index++);
		eatGemRound = MParser.ArrayItemParseToString(ref record, index++);
		gameplayTime = MParser.ArrayItemParseToString(ref record, index++);
		maxAttack = MParser.ArrayItemParseToString(ref record, index++);

		// The rank text is derived from the numeric score, so it follows whatever ParseToInt
		// yields for highestScore.
		highestRank = OfflineModeManager.GetInstance().GetScoreRank(MParser.ParseToInt(ref highestScore));

		_rankingFloor = new RankingFloor(OfflineModeManager.GetInstance().selectedOfflineModeFloor);

		// An empty highestScore means no saved result, which picks the dialog branch instead of
		// the full display.
		if (!string.IsNullOrEmpty(highestScore))
		{
			// The callback writes the scroll position into the static _storedPosition, and
			// listPrefab.Setup below restores it.
			listPrefab = ListPrefab.Create(transform, delegate(float position)
			{
				_storedPosition = position;
			});
			// Must run after listPrefab exists, since it calls ForceTop and Refresh on it; it also
			// sets rankingRecord, which is read further down.
			_RefreshList();
			// All three rects share the same values: anchor (0, 200) and size (640, 400) give
			// Rect(0, -200, 640, 400).
			listPrefab.dragDetectionLayerRect = new Rect(scrollRectAnchor.x, (0f - scrollRectAnchor.y), scrollRectSize.x, scrollRectSize.y);
			listPrefab.canvasAreaRect = new Rect(scrollRectAnchor.x, (0f - scrollRectAnchor.y), scrollRectSize.x, scrollRectSize.y);
			listPrefab.scrollAreaRect = new Rect(scrollRectAnchor.x, (0f - scrollRectAnchor.y), scrollRectSize.x, scrollRectSize.y);
			listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRanking_Prefab, _storedPosition, false, ScrollAlign.LEFT);
			if (footer_Go != null)
			{
				footer_Go.SetActive(true);
			}
			if (footer_Detail_Go != null)
			{
				footer_Detail_Go.SetActive(true);
			}

			title_highest_rank.Text = Locale.t("LABEL_1684");
			title_highest_score.Text = Locale.t("LABEL_1685");
			title_complete_count.Text = Locale.t("LABEL_1686");
			if (btn_redeem_website_redirect != null)
			{
				btn_redeem_website_redirect_tc.Text = Locale.t("LABEL_1674");
			}
			if (btn_redeem_copy_tc != null)
			{
				btn_redeem_copy_tc.Text = Locale.t("LABEL_1676");
			}

			result_highest_rank.Text = highestRank;
			result_highest_score.Text = highestScore;
			// The completion count comes from a player-pref key built from a fixed prefix plus the
			// floor id, so a floor id of 3001 reads the key ending in "_3001".
			result_complete_count.Text = IMPlayerPrefManager.GetInt("TGS_2019_FLOOR_COMPLETE_" + OfflineModeManager.GetInstance().selectedPartyModeFloorId.ToString()).ToString();

			title_max_damage.Text = Locale.t("LABEL_800");
			result_max_damage.Text = maxAttack;

			title_complete_time.Text = Locale.t("LABEL_1142");
			// The time string is parsed as a float and truncated to whole seconds before
			// formatting, so "93.7" becomes 93.
			result_complete_time.Text = Common.second2TimeString((int)MParser.ParseToFloat(ref gameplayTime));
			
			title_round_count.Text =  Locale.t("LABEL_91");
			result_round_count.Text = eatGemRound;

			// The floor's position in floorIds, plus one, chooses the initials: index 1 gives 2
			// and "NN". A missing id gives -1, which becomes 0 and falls to the default "AM", the
			// same as the first position.
			int questCycleId = Array.IndexOf(OfflineModeManager.GetInstance().floorIds, OfflineModeManager.GetInstance().selectedPartyModeFloorId);
			questCycleId++;
			string roundInitials = "AM";

			switch (questCycleId)
			{
				case 1:
					roundInitials = "AM";
					break;

				case 2:
					roundInitials = "NN";
					break;

				case 3:
					roundInitials = "PM";
					break;

				default:
					roundInitials = "AM";
					break;
			}
			
			// The code is the first 8 characters of Crypto.MD5 over the uid, fixed text and the
			// initials, so the same user and floor always get the same code.
			string mdString = Crypto.MD5(Game.runtimeData.user.uid.ToString() + "2019TGS" + roundInitials + "FLOORCLEAR");
			string outputStr = mdString.Substring(0, 8);
			if(btn_redeem_website_redirect != null)
			{
				// The closure captures outputStr and appends the uid, authCode and code to
				// offlineRedeemUrl.
				btn_redeem_website_redirect.onTap = delegate
				{
					Application.OpenURL(Game.runtimeData.offlineRedeemUrl + Game.runtimeData.user.uid.ToString() + "&auth=" + Game.runtimeData.user.authCode + "&code=" + outputStr);
				};
			}
			if(btn_redeem_copy != null)
			{
				btn_redeem_copy.onTap = delegate
				{
					Game.SendMessageToClipboard(outputStr);
				};
			}
		}
		else
		{
			if (footer_Go != null)
			{
				footer_Go.SetActive(false);
			}
			
			if (footer_Detail_Go != null)
			{
				footer_Detail_Go.SetActive(false);
			}

			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("LABEL_1679"), 0f, 0f);

			// The OK button returns to the offline main view.
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
			{
				ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN, null, null);
			});
			dialogBuilder.Show();
		}

		// Runs in both branches and on every call, appending whatever rankingRecord currently
		// holds.
		_rankingRecords.Add(rankingRecord);

		if (footerPanel != null)
		{
			// The footer panel receives the floor, the record list and an empty callback.
			footerPanel.Setup(Game.Enum.FloorRankingType.NORMAL, _rankingFloor, _rankingRecords, delegate
			{
			});
		}

		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		// Moves the footer to the bottom safe-area y while keeping its x and z.
		footer_Go.transform.position = new Vector3(footer_Go.transform.position.x, Common.SCREEN_SAFE_AREA_BOTTOM, footer_Go.transform.position.z);
		return base.OnEnter();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
	}

	/// <summary>
	/// Static, so the scroll position is shared by every instance of this view and kept between
	/// visits.
	/// </summary>
	public static float _storedPosition = 0f;

	protected void _RefreshList()
	{
		// Scrolls to the top, then replaces the adapter before refreshing, so no stale rows
		// remain.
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
				Floor floor = pair.Value;
				RankingRecord tmpRecord = new RankingRecord();
				GameJSON.RankingRecord jsonRecord = new GameJSON.RankingRecord();
				// jsonRecord.rank is assigned twice; the grade assigned a few lines below is the
				// value the constructor receives.
				jsonRecord.rank = 1;
				jsonRecord.team = Game.runtimeData.user.teams[1].ToString();
				jsonRecord.helperCard = Game.runtimeData.user.helperCard.ToString();
				jsonRecord.dragonList = new int[0];
				jsonRecord.extras = new GameJSON.RankingRecord.Extras();
				jsonRecord.score = MParser.ParseToInt(ref highestScore);
				jsonRecord.rank = OfflineModeManager.GetInstance().GetScoreRankGrade(MParser.ParseToInt(ref highestScore));
				jsonRecord.extras.realTime = (int)MParser.ParseToFloat(ref gameplayTime);
				jsonRecord.extras.gamePlayTime = (int)MParser.ParseToFloat(ref gameplayTime);
				jsonRecord.extras.retry = 1;
				jsonRecord.extras.maxAttack = MParser.ParseToInt(ref maxAttack);
				jsonRecord.extras.rounds = MParser.ParseToInt(ref eatGemRound);
				rankingRecord = new RankingRecord(jsonRecord, true);
				// After construction the same parsed values are written onto rankingRecord itself,
				// with rank fixed at 1 and grade holding the score grade.
				rankingRecord.score = MParser.ParseToInt(ref highestScore);
				rankingRecord.rank = 1;
				rankingRecord.grade = OfflineModeManager.GetInstance().GetScoreRankGrade(MParser.ParseToInt(ref highestScore));
				rankingRecord.extras.realTime = (int)MParser.ParseToFloat(ref gameplayTime);
				rankingRecord.extras.gamePlayTime = (int)MParser.ParseToFloat(ref gameplayTime);
				rankingRecord.extras.retry = 1;
				rankingRecord.extras.maxAttack = MParser.ParseToInt(ref maxAttack);
				rankingRecord.extras.rounds = MParser.ParseToInt(ref eatGemRound);
				// One row per floor in the dictionary, each pointing at the same shared
				// rankingRecord field value at the time it is added.
				adapter.Add(new ScrollMenuOptionRanking.Content(_rankingFloor, rankingRecord, SortType.NONE));
			}
		}
	}

	private void CheckAssets()
	{
		// Loads with false here and unloads with true in UnloadAssets, pairing WillEnter with
		// OnDestroy.
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
	}

	private void UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
	}
}
