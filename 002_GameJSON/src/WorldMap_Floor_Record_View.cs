/*
 * Shows the ranking records of one floor as a sortable, scrollable list, with a footer that can
 * scroll to the player's own entry and a popup per entry that leads to a report dialog. Setup
 * reads the floor, records and default sort from the view data. ShouldEnterScene either fetches
 * missing records and re-enters this same view with them, or builds the adapter and list. The
 * chosen sort type lives in Game.runtimeData.currentSortingType.rankList rather than in this view,
 * so it carries over between visits. On replay-challenge stages a right button is added that
 * resets the challenge record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldMap_Floor_Record_View : ListView {

	/// <summary>
	/// Keys under which the records, floor, default sort and replay-challenge records travel in the
	/// view data.
	/// </summary>
	public const string KEY_RANKING_LIST = "KEY_RANKING_LIST";
	public const string KEY_RANKING_FLOOR = "KEY_FLOOR";
	public const string KEY_DEFAULT_SORT = "KEY_DEFAULT_SORT";
	public const string KEY_RECHALLENGE_RECORD = "KEY_RECHALLENGE_RECORD";

	public List<RankingRecord> _rankingRecords;
	View.ViewData _viewData = new View.ViewData();
	public RankingFloor _rankingFloor;
	/// <summary>
	/// The first entry is the fallback whenever no valid sort type is stored or given.
	/// </summary>
	List<SortType> _availableSortType = new List<SortType>{
		SortType.RANK_CLEAR_INDEX,SortType.RANK_TURNS, SortType.RANK_DAMAGE, SortType.RANK_TIME, SortType.RANK_COMBO, SortType.RANK_STAR
	};
    public Social_RankingList_FooterPanel footerPanel;
    public tk2dSlicedSprite outerBackground_Sprite;


    public override void Setup(View.ViewData data = null)
    {
        // Only replay-challenge stages get the right button; RightPressed acts on the same
        // stage-type check.
        if (Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE)
        {
            haveRightButton = true;
            _rightBtnName = Locale.t("MENU_202");
        }

        base.Setup(data);
        _viewData = data;

        if (data != null) {
            _rankingRecords = _viewData.paramObject<List<RankingRecord>>(KEY_RANKING_LIST);
            _rankingFloor = _viewData.paramObject<RankingFloor>(KEY_RANKING_FLOOR);

            // An absent or empty ranking list falls back to the replay-challenge records passed
            // under their own key, when such records were passed.
            if (_rankingRecords == null || _rankingRecords.Count == 0)
            {
                List<RankingRecord> rechallengeRecords = _viewData.paramObject<List<RankingRecord>>(KEY_RECHALLENGE_RECORD);
                if (rechallengeRecords != null)
                    _rankingRecords = rechallengeRecords;
            }

            // A positive value replaces the stored sort type, while zero or below resets it to
            // RANK_CLEAR_INDEX; either way the choice is written to runtime data through
            // _sortType.
            int defaultSort = _viewData.paramObject<int>(KEY_DEFAULT_SORT);
			if (defaultSort > 0)
				_sortType = (SortType)defaultSort;
			else
				_sortType = _availableSortType[0];

		}

		_titleName = Locale.t("MENU_201");
	}

	/// <summary>
	/// The setter stores any int, but the getter returns RANK_CLEAR_INDEX for any stored value
	/// outside _availableSortType, so an unknown value never reaches sorting.
	/// </summary>
	SortType _sortType {
		get {
			SortType type = (SortType)Game.runtimeData.currentSortingType.rankList;
			return (_availableSortType.Contains(type)) ? type : _availableSortType[0];
		}
		set {
			Game.runtimeData.currentSortingType.rankList = (int)value;
		}
	}

	public override void SetupTitleBar() {
		base.SetupTitleBar();

		// The options are rebuilt on each title bar setup, so they follow the current stage type.
		SortingOptions.Setup(_CreateSortingOptions());

		titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST, 
			delegate {
				SortingOptions.Prompt(false, delegate {
					_RefreshList();
				}, delegate {
				});
			}
		);
	}

	public override bool ShouldEnterScene() {

		// With no floor there is nothing to show or fetch, so entry is refused.
		if(this._rankingFloor == null)
		{
			PresetDialog.Show.Action_Fail(ViewIndex.PREFERENCES_RANKING_FLOOR);
			return (false);
		}

		// Records are fetched asynchronously, then this view is switched to again with them stored
		// in the view data, so the next Setup and ShouldEnterScene pass finds them; this pass
		// refuses entry.
		if(this._rankingRecords == null)
		{
			Game.GetRankingRecords(this._rankingFloor.floorId, delegate(List<RankingRecord> rankingRecords, int defaultSort) {
				this._rankingRecords = rankingRecords;
				this._viewData.setParamObject(KEY_RANKING_LIST, this._rankingRecords);
				this._viewData.setParamObject(KEY_DEFAULT_SORT, defaultSort);				

				ViewController.SwitchView(viewIdentifier, this._viewData );
			});
			return false;
		}
		else if(_rankingRecords.Count <= 0)
		{
			new DialogBuilder().
				SetMessage(Locale.t("LABEL_463")).
				AddButton(Locale.t("LABEL_BACK"), delegate {
					
					if(this._viewData.backViewIndex != ViewIndex.NONE)
						ViewController.SwitchView(this._viewData.backViewIndex);
					else					
						ViewController.SwitchView(ViewIndex.PREFERENCES_RANKING_FLOOR);
                })
				.Show();

			return (false);
		}

		_RenewAdapter();

		// The list reports its scroll position into the static _storedPosition, which is passed
		// back on the next build so the scroll is restored.
		listPrefab = ListPrefab.Create(transform, delegate(float position) {
			_storedPosition = position;
		});

		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRanking_Prefab, _storedPosition);

		return base.ShouldEnterScene();
	}

	ListViewAdapter adapter = new ListViewAdapter();
	public Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();
	/// <summary>
	/// Sorts the records, gives them 1-based ranks in sorted order and records each user's scroll
	/// offset. For example, the third record gets index 2, offset 2 × 122 = 244 and rank 3.
	/// </summary>
	void _RenewAdapter() {

		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        bool IsUnlimitedFloor = false;
        
        if(_rankingFloor != null && _rankingFloor.stage != null && _rankingFloor.stage.type == Stage.Type.UNLIMITED)
        {
            IsUnlimitedFloor = true;
        }

        bool IsUnlimitedLoopFloor = false;

        if (_rankingFloor != null && _rankingFloor.stage != null && _rankingFloor.stage.type == Stage.Type.UNLIMITED_LOOP)
        {
            IsUnlimitedLoopFloor = true;
        }


		// The unlimited and unlimited-loop flags are passed to the sort; both stay false when the
		// floor or its stage is null.
		_rankingRecords = Game.SortRankingList(_rankingRecords, _sortType, IsUnlimitedFloor, IsUnlimitedLoopFloor);

		itemPositionMap = new Dictionary<int, float>();
		adapter = new ListViewAdapter();
		int index = 0;
		_rankingRecords.ForEach( delegate (RankingRecord rankingRecord) {				
			// A user who appears more than once keeps the offset of their first, highest-placed
			// entry.
			if (!itemPositionMap.ContainsKey(rankingRecord.user.uid))
				itemPositionMap.Add(rankingRecord.user.uid, index * 122f);
			++index;
			rankingRecord.rank = index;
			adapter.Add(new ScrollMenuOptionRanking.Content(_rankingFloor , rankingRecord, _sortType));
		});

		// The footer receives the sorted list and _OnGoToMyRank as its go-to-my-rank callback.
		footerPanel.Setup(Game.Enum.FloorRankingType.NORMAL, _rankingFloor, _rankingRecords, _OnGoToMyRank);
	}

	protected void _RefreshList() {
		// The list is scrolled to the top before the re-sorted content replaces it.
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter, true);
	}

	/// <summary>
	/// Static, so the position is shared by every instance of this view.
	/// </summary>
	static float _storedPosition = 0;
	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
	}

	// for view transition
	public override void OnInOut(float offset)
	{
		// The transition offset drives the outer background's alpha.
		outerBackground_Sprite.color = new Color(1, 1, 1, offset);
		base.OnInOut(offset);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);

		// Returns to the view that opened this one, or to the floor ranking menu.
		if(this._viewData.backViewIndex != ViewIndex.NONE)
			ViewController.SwitchView(this._viewData.backViewIndex);
		else			
			ViewController.SwitchView(ViewIndex.PREFERENCES_RANKING_FLOOR);

		base.BackPressed();
	}

	public override void RightPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);

		if (Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE)
		{
			// Only after the confirm dialog's OK and a successful reset does the view switch to
			// the world map floor with empty view data; a failed reset shows the network-failure
			// dialog.
			GameJSON.ReChallengeInfo tempReChallengeInfo = Game.runtimeData.currentStage.reChallengeInfo;

            if(tempReChallengeInfo != null)
            {
                new DialogBuilder().
                    SetMessage(Locale.t("DIALOG_453")).
                    AddButton(Locale.t("LABEL_OK"), delegate {

                        Game.ResetReChallengeRecord(tempReChallengeInfo.floorId, delegate {
                            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                            View.ViewData viewData = new View.ViewData();

                            ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR, viewData);                    
                        },
                        delegate {
                            PresetDialog.Create.Network_Failed(delegate {
                            }, null).Show();
                        });
                    }, true, false, 0f, true, PresetDialog.DIALOG_WAIT_TIME)
                    .AddButton(Locale.t("LABEL_CANCEL"), delegate {
                    })
                    .Show();

            }



		}

		base.RightPressed();
	}

	DateTime nextResponseTime;
	void _OnGoToMyRank() {
		// Taps are ignored until the previous scroll's returned delay has passed, and when the
		// player has no entry in the list. The field starts at DateTime.MinValue, so the first tap
		// passes.
		if (DateTime.UtcNow > nextResponseTime && itemPositionMap.ContainsKey(Game.runtimeData.user.uid)) {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			float delayTime = listPrefab.GoToPosition(itemPositionMap[Game.runtimeData.user.uid], () => {});
			nextResponseTime = DateTime.UtcNow.AddSeconds(delayTime);
		}
	}

	List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> options = new List<SortingOptions.Option>();

		foreach (SortType type in _availableSortType)
		{
			// The copy gives each option's delegate its own sort type to set.
			SortType tempSortType = type;

            // The star sort is not offered on replay-challenge stages.
            if (Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE && tempSortType == SortType.RANK_STAR)
                continue;

			options.Add(
                new SortingOptions.Option(
					Common.GetSortingTypeName(tempSortType),
				    delegate () {
					    _sortType = tempSortType;
					    _RefreshList();
				    }
                )
			);
		}

        // The blacklist entry is offered only outside replay-challenge stages, and opens the
        // blacklist with the current view data.
        if (Game.runtimeData.currentStage.type != Stage.Type.RECHALLENGE)
        {
            options.Add(
                new SortingOptions.Option(
					Locale.t("LABEL_469"),
					delegate () {
						// The blacklist key is cleared in the shared view data before it is handed
						// on.
						_viewData.setParamObject("KEY_BLACKLIST", null);
						ViewController.SwitchView(ViewIndex.SOCIAL_RANKING_BLACKLIST, _viewData);
                    }
                )
            );
        }

		return options;
	}

	void _Report(RankingRecord rankingRecord, Action onCancel) {
		DialogBuilder builder = new DialogBuilder ();
		builder.SetTitle (Locale.t ("LABEL_476"));
		builder.SetTitle (Locale.t ("LABEL_477", "@name", rankingRecord.user.name));

		builder.AddButton(Locale.t("LABEL_474"), delegate {
			ViewController.SwitchView(delegate {
				// After a successful report the record is removed locally and this view is
				// re-entered with the shortened list under KEY_RANKING_LIST.
				Game.ReportRankingUser(rankingRecord.user.uid, delegate {
					_rankingRecords.Remove(rankingRecord);
					PresetDialog.Basic.MessageOK(Locale.t("LABEL_480"), delegate {
						_viewData.setParamObject(KEY_RANKING_LIST, _rankingRecords);
						ViewController.SwitchView(viewIdentifier, _viewData);
					}).Show();
				});
			});
		}, false, false, 0f, true, 10);

		builder.AddButton (Locale.t ("LABEL_BACK"), onCancel);
		builder.Show ();

	}

    /// <summary>
    /// Opens the team popup for the tapped entry; its report action dismisses the popup and opens
    /// the report dialog, whose back button reopens the popup by calling this method again with the
    /// same arguments.
    /// </summary>
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        var content = data as ScrollMenuOptionRanking.Content;
        var panel = ResourcesManager.PrefabLoader.Load<RankingPopUpPanel>(ResourcesManager.PrefabLoader.ID.RankingPopUpPanel_Prefab);
        panel.transform.localScale = Vector3.one;

        panel.Prompt(content.rankingRecord.rankedTeam, content.rankingRecord.helperCard,
            content.rankingRecord.helperRune, delegate
            {
                panel.Dismiss();
                _Report(content.rankingRecord, delegate
                {
                    OnItemTapped(data, listOption);
                });
            }, true, false, false, true);

        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
    }

}
