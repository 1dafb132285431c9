/*
 * Lists the arena ranking history held in ArenaManager.GetInstance().rankHistoryList, one
 * facility-owner row per ranking. Setup builds the three-button top bar, and ShouldEnterScene
 * fills the adapter and creates the scrolling list. Tapping a row requests that ranking's history
 * detail by arenaId and generation. On success it opens ARENA_PAST_RECORD_DETAIL with the ranking
 * in the view data and this view as the back target; on failure it shows a network-failed dialog.
 */
using UnityEngine;

public class Arena_PastRecord_View : Arena_ListPrefab_View {

	public Transform ListContainer;
	public Transform DetailListContainer;
	public Transform FullListContainer;

	ListViewAdapter adapter = new ListViewAdapter();

	public Transform multiButtonTopMenuBarContainer_T;

	public bool ListExpanded = false;

	public ScrollMenuOptionArenaFacilityOwner arenaFacilityOwner;
	public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

	/// <summary>
	/// Static and shared across instances; ShouldEnterScene resets it to 0 before Setup, so the
	/// list always opens at the top.
	/// </summary>
	static float _storedPosition = 0;

	public override void InfoPressed ()
	{
		PresetDialog.Show.Arena_ArenaDescription ( delegate {} ,"DIALOG_519");
	}
	public override void Setup(View.ViewData data = null) {
		base.Setup(data);
		_titleName = Locale.t ("LABEL_1218");

		multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, multiButtonTopMenuBarContainer_T);
		multiButtonTopMenuBar.Setup (new string[]{ Locale.t ("LABEL_1197"), Locale.t ("LABEL_1198"), Locale.t ("LABEL_1199") }, TopButtonOnTapAction, new bool[]{ true, false, false } );
	}

	void TopButtonOnTapAction ( int buttonIndex ) {

		switch ( buttonIndex ) {
		case 0: // 오우너 랭킹
			break;
		case 1: // 현재 유저 랭킹
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.GetArenaCurrentRankingList (
				delegate {
					View.ViewData viewData = new View.ViewData();
					// Unlike the same branch in Arena_PastRecordDetail_View, this one sets no
					// backViewIndex.
					ViewController.SwitchView ( ViewIndex.ARENA_CURRENT_RECORD, viewData );
				},
				delegate {

				}
			);
			break;
		case 2: // 내 랭킹 히스토리
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.GetArenaPersonalRanking (
				delegate {
					View.ViewData viewData = new View.ViewData();
					ViewController.SwitchView ( ViewIndex.ARENA_USER_RECORD, viewData );
				},
				delegate {

				}
			);
			break;
		}

	}

	public override bool ShouldEnterScene ()
	{
		_RenewAdapter();

		listPrefab = ListPrefab.Create( ListContainer, delegate ( float position ) {
			_storedPosition = position;
		});

		_storedPosition = 0;

		// The same origin and width as the detail view, but with a base height of 580 plus the
		// buffer, because no owner row sits above this list.
		listPrefab.scrollAreaRect = new Rect(0, 360, 640, 580 + Common.ARENA_PAST_RECORD_BUFFER_Y );
		listPrefab.canvasAreaRect = new Rect(0, 360, 640, 580 + Common.ARENA_PAST_RECORD_BUFFER_Y );
		listPrefab.dragDetectionLayerRect = new Rect(0, 360, 640, 580 + Common.ARENA_PAST_RECORD_BUFFER_Y );

		Vector3 vector = listPrefab.dragDetectionLayer.transform.localPosition;

		// Each row is a facility-owner prefab, right-aligned, with the fourth argument false,
		// where the detail view passes true.
		listPrefab.Setup(
			adapter,
			ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaFacilityOwner_Prefab,
			_storedPosition,
			false,
			ScrollAlign.RIGHT,
			35.0f,
			true
			);
		listPrefab.RefreshScrollArea ();
		listPrefab.transform.localPosition = new Vector3 (listPrefab.transform.localPosition.x, listPrefab.transform.localPosition.y, 500);

		return base.ShouldEnterScene ();


	}

	public override void OnItemTapped ( object data, ScrollMenuOption listOption )
	{

		ScrollMenuOptionArenaFacilityOwner.Content castData = data as ScrollMenuOptionArenaFacilityOwner.Content;

		// Data of another type or a row with no ranking is ignored, and no click sound plays.
		if(castData != null && castData.arenaRanking != null) {
			Game.GetArenaRankingHistoryDetail ( castData.arenaRanking.arenaId, castData.arenaRanking.generation,
				delegate {
					View.ViewData viewData = new View.ViewData();
					// viewIdentifier becomes the back target, so BackPressed in the detail view
					// returns here instead of using its ARENA_PAST_RECORD fallback.
					viewData.backViewIndex = viewIdentifier;
					viewData.setParamObject( ArenaManager.KEY_ARENA_RANKING, castData.arenaRanking );
					ViewController.SwitchView ( ViewIndex.ARENA_PAST_RECORD_DETAIL, viewData );

				},
				delegate {
					PresetDialog.Create.Network_Failed ( delegate {}, null );

				}
			);
		}

	}

	public override void BackPressed() {
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// A backViewIndex of 0 counts as unset and falls back to ARENA_MENU.
		ViewController.SwitchView (viewData.backViewIndex != 0 ? viewData.backViewIndex : ViewIndex.ARENA_MENU, null, null);
		base.BackPressed();
	}

	protected void _RefreshList() {
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter, true);
	}

	void _RenewAdapter()
	{
		adapter = new ListViewAdapter();

		// The list is read from the manager each time, so a refresh picks up changes made to
		// rankHistoryList since the last build.
		foreach ( GameJSON.ArenaRanking arenaRanking in ArenaManager.GetInstance().rankHistoryList ) {
			adapter.Add ( new ScrollMenuOptionArenaFacilityOwner.Content ( arenaRanking, SortType.LAST_ONLINE, false ), string.Empty, -1 );

		}

	}

}
