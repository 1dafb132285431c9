/*
 * Shows the ranking records for one co-op floor, sortable by turns, damage, time or combo. On the
 * first entry there are no records, so ShouldEnterScene fetches them, stores them with the
 * server's default sort in the view data and reloads the view; Setup then reads them back and the
 * second pass builds the list. Changing the sort re-sorts and renumbers the records and rebuilds
 * the adapter and footer. Tapping a row opens a team pop-up from which the player can report that
 * record's user.
 */
using System;
using System.Collections.Generic;

using ResourcesManager;
using TOS;

public class CoopPlay_RankingList_View : ListView 
{
	private static float _storedPosition = 0;
	
	private View.ViewData _viewData = new View.ViewData();
	public List<RankingRecord> _rankingRecords;
	public RankingFloor _rankingFloor;
	/// <summary>
	/// Only these four sort types are offered; a stored type outside the list reads back as
	/// RANK_TURNS, the first entry.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>{ 
		SortType.RANK_TURNS,
		SortType.RANK_DAMAGE,
		SortType.RANK_TIME,
		SortType.RANK_COMBO,
	};
	
	/// <summary>
	/// Maps each user's uid to the scroll offset of their row, 122 units per row, so the footer's
	/// my-rank action can scroll to the current user.
	/// </summary>
	public Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();
	public Social_RankingList_FooterPanel footerPanel;
	public tk2dSlicedSprite outerBackground_Sprite;
	private ListViewAdapter adapter = new ListViewAdapter();
	/// <summary>
	/// Starts at DateTime's minimum value, so the first my-rank tap is never held back.
	/// </summary>
	private DateTime nextResponseTime = new DateTime();

	public CoopPlay_RankingList_View() {}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);

		_viewData = data;
		if (data != null)
		{
			_rankingRecords = _viewData.paramObject<List<RankingRecord>>("KEY_RANKING_LIST");
			_rankingFloor = _viewData.paramObject<RankingFloor>("KEY_FLOOR");

			var defaultSort = _viewData.paramObject<int>("KEY_DEFAULT_SORT");
			// Only a positive default sort overrides the stored sort type; zero or less leaves it
			// as it is.
			if (defaultSort > 0)
			{
				_sortType = (SortType)defaultSort;
			}
		}

		_titleName = Locale.t("MENU_65");
	}

	/// <summary>
	/// Backed by the shared runtime sorting data, so the chosen order carries over to later visits
	/// of this view.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.rankList;
			return (_availableSortType.Contains(sortType)) ? sortType : _availableSortType[0];
		}
		set { Game.runtimeData.currentSortingType.rankList = (int)value; }
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		SortingOptions.Setup(_CreateSortingOptions());
		titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST, () => {
			SortingOptions.Prompt(false, () => {
				_RefreshList();
			}, () => {}, FilterObject.Type.CARD );
		}, 0);
	}

	public override bool ShouldEnterScene()
	{
		if (_rankingFloor == null)
		{
			// Without a floor there is nothing to fetch, so a failure dialog points back to the
			// grouped stage view and entry is refused.
			PresetDialog.Show.Action_Fail(ViewIndex.COOPPLAY_RANKINGGROUPEDSTAGE);
			return false;
		}
		else
		{
			if (_rankingRecords == null)
			{
				MenuLayer.GetHeader().SetCoorp(true);
				// Entry is refused while records load; the callback stores the records and default
				// sort in the view data and switches to this view again, so Setup picks them up
				// and this branch is skipped on that pass.
				Game.GetRankingRecords(_rankingFloor.floorId, (List<RankingRecord> rankingRecords, int defaultSort) => {
					_rankingRecords = rankingRecords;
					_viewData.setParamObject("KEY_RANKING_LIST", _rankingRecords);
					_viewData.setParamObject("KEY_DEFAULT_SORT", defaultSort);
					ViewController.SwitchView(viewIdentifier, _viewData);
				}, true);
				return false;
			}
			else if (_rankingRecords.Count <= 0)
			{
				// An empty result shows a message whose back button returns the same way
				// BackPressed does.
				var _dialog = new DialogBuilder();
				_dialog.SetMessage(Locale.t("LABEL_463"));
				_dialog.AddButton(Locale.t("LABEL_BACK"), () => {
					if (_viewData.backViewIndex != ViewIndex.EMPTY_VIEW)
						ViewController.SwitchView(_viewData.backViewIndex);
					else
						ViewController.SwitchView(ViewIndex.COOPPLAY_RANKINGFLOOR);
				});
				_dialog.Show();
				return false;
			}
		}

		_RenewAdapter();

		listPrefab = ListPrefab.Create(transform, (float position) =>
		{
			_storedPosition = position;
		});
		listPrefab.Setup(adapter, PrefabLoader.ID.ScrollMenuOptionRanking_Prefab, _storedPosition);

		return base.ShouldEnterScene();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		ScrollMenuOptionRanking.Content content = data as ScrollMenuOptionRanking.Content;
		RankingPopUpPanel_CoopPlay panel = PrefabLoader.Load<RankingPopUpPanel_CoopPlay>(PrefabLoader.ID.RankingPopUpPanel_CoopPlay_Prefab);
		// The pop-up's last callback dismisses it and opens the report dialog; cancelling that
		// dialog calls OnItemTapped again with the same data, reopening the pop-up.
		panel.Prompt(content.rankingRecord.rankedTeam, content.rankingRecord.helperCard, 
		             content.rankingRecord.extras.playersID, content.rankingRecord.extras.playersName, 
		             () => {
			panel.Dismiss();
			_Report(content.rankingRecord, () => { OnItemTapped(data, listOption); });
		});

		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
	}

	private void _Report(RankingRecord rankingRecord, Action onCancel)
	{
		var dialog = new DialogBuilder();
		dialog.SetTitle(Locale.t("LABEL_476"));
		dialog.SetTitle(Locale.t("LABEL_477", "@name", rankingRecord.user.name));
		dialog.AddButton(Locale.t("LABEL_474"), () => {
			ViewController.SwitchView(() => {
				// After a successful report the record is removed locally, and once the message is
				// dismissed the shortened list goes back into the view data and the view reloads,
				// rebuilding the list without it.
				Game.ReportRankingUser(rankingRecord.user.uid, () => {
					_rankingRecords.Remove(rankingRecord);
					PresetDialog.Basic.MessageOK(Locale.t("LABEL_480"), () => {
						_viewData.setParamObject("KEY_RANKING_LIST", _rankingRecords);
						ViewController.SwitchView(viewIdentifier, _viewData);
					}).Show();
				} );
			} );
		}, false, false, 0f, true, 10);
		dialog.AddButton(Locale.t("LABEL_BACK"), onCancel);
		dialog.Show();
	}

	private void _RenewAdapter()
	{
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

		bool isUnLimited = false;
		if (_rankingFloor != null && _rankingFloor.stage != null && (_rankingFloor.stage.type == Stage.Type.UNLIMITED))
		{
			isUnLimited = true;
		}

		bool isUnLimitedLoop = false;
		if (_rankingFloor != null && _rankingFloor.stage != null && (_rankingFloor.stage.type == Stage.Type.UNLIMITED_LOOP))
		{
			isUnLimitedLoop = true;
		}

		// Game.SortRankingList is told whether the floor's stage is unlimited or unlimited-loop.
		_rankingRecords = Game.SortRankingList(_rankingRecords, _sortType, isUnLimited, isUnLimitedLoop);

		itemPositionMap = new Dictionary<int, float>();
		adapter = new ListViewAdapter();
		int i = 0;

		// Assigns 1-based ranks and row offsets in sorted order: the third record gets rank 3 and
		// offset 2 × 122 = 244. Each uid must be unique in the list, since Dictionary.Add throws
		// on a repeated key.
		_rankingRecords.ForEach(rankingRecord => {
			itemPositionMap.Add(rankingRecord.user.uid, i * 122f);
			i += 1;
			rankingRecord.rank= i; 
			adapter.Add(new ScrollMenuOptionRanking.Content(_rankingFloor, rankingRecord, SortType.NONE));
		});


		footerPanel.Setup(Game.Enum.FloorRankingType.NORMAL, _rankingFloor, _rankingRecords, _OnGoToMyRank);
	}

	protected void _RefreshList()
	{
		// Scrolls to the top before rebuilding, so the re-sorted list starts at its first row.
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter, true);
	}

	public override void OnExitDidFinish()
	{
		base.OnExitDidFinish();
	}

	public override float OnExit()
	{
		if (ViewController.nextViewIndex < ViewIndex.MULTIPLAY_LOBBY || ViewController.nextViewIndex > ViewIndex.STAGESELLING_LOBBY_15_0)
			MenuLayer.GetHeader ().SetCoorp (false);
		
		return base.OnExit();
	}

	public override void OnInOut(float offset)
	{
		// The outer background's alpha follows the in/out transition offset.
		outerBackground_Sprite.color = new UnityEngine.Color(1f, 1f, 1f, offset);
		base.OnInOut(offset);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		if (_viewData.backViewIndex != ViewIndex.EMPTY_VIEW)
			ViewController.SwitchView(_viewData.backViewIndex);
		else
			ViewController.SwitchView(ViewIndex.COOPPLAY_RANKINGFLOOR);
		
		base.BackPressed();
	}

	private void _OnGoToMyRank()
	{
		// Acts only after the previous scroll's duration has passed and only when the current user
		// is in the list; the wait in seconds returned by GoToPosition sets the next allowed time.
		if (DateTime.UtcNow > nextResponseTime && itemPositionMap.ContainsKey(Game.runtimeData.user.uid))
		{
			AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
			float waitSecond = listPrefab.GoToPosition(itemPositionMap[Game.runtimeData.user.uid], () => {});
			nextResponseTime = DateTime.UtcNow.AddSeconds(waitSecond);
		}
	}

	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		var options = new List<SortingOptions.Option>();
		foreach (var type in _availableSortType)
		{
			var tempSortType = type;
			
			// Each option writes the shared sort type and rebuilds the list with it.
			options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () => {
				_sortType = tempSortType;
				_RefreshList();
			} ));
		}

		return options;
	}

}
