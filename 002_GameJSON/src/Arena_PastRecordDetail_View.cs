/*
 * Shows the per-player rows of one past arena ranking, which arrives through view data under
 * ArenaManager.KEY_ARENA_RANKING. Setup must run before ShouldEnterScene: Setup stores the
 * ranking, loads the record-detail dialog in a hidden state and builds a three-button top bar,
 * while ShouldEnterScene reads the ranking to fill the adapter, build the scrolling list and add a
 * facility-owner row for the same ranking. Tapping a row that carries a team opens the dialog for
 * that player. Top buttons 1 and 2 request data and switch views only in their success callbacks.
 */
using UnityEngine;

public class Arena_PastRecordDetail_View : Arena_ListPrefab_View {

	public Transform ListContainer;
	public Transform DetailListContainer;
	public Transform FullListContainer;

	public Transform multiButtonTopMenuBarContainer_T;
	public Transform recordDetailDialogContainer_T;
	public Arena_RecordDetailDialog recordDetailDialog;

	ListViewAdapter adapter = new ListViewAdapter();

	public ScrollMenuOptionArenaFacilityOwner arenaFacilityOwner;
	public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

	/// <summary>
	/// Static, so every instance shares it. ShouldEnterScene sets it to 0 right before
	/// listPrefab.Setup, so each entry opens the list at the top; the Create callback only updates
	/// it after that.
	/// </summary>
	static float _storedPosition = 0;

	/// <summary>
	/// Set in Setup from the view data; _RenewAdapter makes one row from each entry of its
	/// rankingUserDetails.
	/// </summary>
	GameJSON.ArenaRanking _arenaRanking;

	public override void InfoPressed ()
	{
		PresetDialog.Show.Arena_ArenaDescription ( delegate {} ,"DIALOG_519");
	}
	public override void Setup(View.ViewData data = null) {
		base.Setup(data);
		_titleName = Locale.t ("LABEL_1218");
		// Arena_PastRecord_View stores castData.arenaRanking under this key before it switches to
		// ARENA_PAST_RECORD_DETAIL.
		_arenaRanking = data.paramObject<GameJSON.ArenaRanking>( ArenaManager.KEY_ARENA_RANKING );

		recordDetailDialog = ResourcesManager.PrefabLoader.Load<Arena_RecordDetailDialog>(ResourcesManager.PrefabLoader.ID.Arena_RecordDetailDialog_Prefab, recordDetailDialogContainer_T);
		// Init loads the dialog's sub-panels and wires its close button; Hide keeps it invisible
		// until OnItemTapped calls Show.
		recordDetailDialog.Init();
		recordDetailDialog.Hide();

		// A null ranking is only logged here, and execution carries on.
		if(_arenaRanking == null) {

			Debug.LogError("[Arena_PastRecordDetail_View] _arenaRanking is Null");
		}

		multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, multiButtonTopMenuBarContainer_T);
		// Three localized labels, with true only for the first entry of the bool array;
		// TopButtonOnTapAction receives the tapped index 0, 1 or 2.
		multiButtonTopMenuBar.Setup (new string[]{ Locale.t ("LABEL_1197"), Locale.t ("LABEL_1198"), Locale.t ("LABEL_1199") }, TopButtonOnTapAction, new bool[]{ true, false, false } );

	}

	void TopButtonOnTapAction ( int buttonIndex ) {

		// Index 0 does nothing; 1 and 2 play a click, ask Game for ranking data and change view
		// only when the request succeeds.
		switch ( buttonIndex ) {
		case 0: // 오우너 랭킹
			
			break;
		case 1: // 현재 유저 랭킹
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.GetArenaCurrentRankingList (
				delegate {
					View.ViewData viewData = new View.ViewData();
					// The back target is ARENA_MENU, so leaving the next view does not return to
					// this detail view.
					viewData.backViewIndex = ViewIndex.ARENA_MENU;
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
					viewData.backViewIndex = ViewIndex.ARENA_MENU;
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
		// The adapter is filled first so that listPrefab.Setup below gets the rows from the start.
		_RenewAdapter();

		listPrefab = ListPrefab.Create( ListContainer, delegate ( float position ) {
			_storedPosition = position;
		});

		_storedPosition = 0;

		// All three rects share origin (0, 360) and width 640; with a buffer of 0 the area is 640
		// by 440, which is 140 shorter than the 580 used by Arena_PastRecord_View.
		listPrefab.scrollAreaRect = new Rect(0, 360, 640, 440 + Common.ARENA_PAST_RECORD_DETAIL_BUFFER_Y );
		listPrefab.canvasAreaRect = new Rect(0, 360, 640, 440 + Common.ARENA_PAST_RECORD_DETAIL_BUFFER_Y );
		listPrefab.dragDetectionLayerRect = new Rect(0, 360, 640, 440 + Common.ARENA_PAST_RECORD_DETAIL_BUFFER_Y );

		Vector3 vector = listPrefab.dragDetectionLayer.transform.localPosition;

		// Rows use the ScrollMenuOptionArenaPlayer prefab, left-aligned, and start from
		// _storedPosition, which is 0 at this point.
		listPrefab.Setup(
			adapter,
			ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaPlayer_Prefab,
			_storedPosition,
			true,
			ScrollAlign.LEFT,
			35.0f,
			true
			);
		listPrefab.RefreshScrollArea ();
		// Only z changes, to 500; x and y keep the values set by Create and Setup.
		listPrefab.transform.localPosition = new Vector3 (listPrefab.transform.localPosition.x, listPrefab.transform.localPosition.y, 500);

		// The loaded prefab instance serves only as a template for Instantiate, and Destroy(gobj)
		// below removes it, so only the clone stays.
		GameObject gobj = ResourcesManager.PrefabLoader.Load<MonoBehaviour>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaFacilityOwner_Prefab).gameObject;
		arenaFacilityOwner = ((GameObject)Instantiate(gobj)).GetComponent<ScrollMenuOptionArenaFacilityOwner>();

		// The owner row shows the same _arenaRanking with SortType.NONE, and it is placed 320
		// units down inside FullListContainer.
		arenaFacilityOwner.Init ( new ScrollMenuOptionArenaFacilityOwner.Content ( _arenaRanking, SortType.NONE, false ), false );

		arenaFacilityOwner.transform.parent = FullListContainer;
		arenaFacilityOwner.transform.localPosition = new Vector3(0, -320, 0);

		Destroy ( gobj );

		// The list is moved under DetailListContainer and placed at its origin.
		ListContainer.parent = DetailListContainer;
		ListContainer.localPosition = Vector3.zero;

		// _RefreshList builds the adapter again, scrolls to the top and refreshes the list with
		// those rows.
		_RefreshList ();

		return base.ShouldEnterScene ();


	}

	public override void OnItemTapped ( object data, ScrollMenuOption listOption )
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

		ScrollMenuOptionArenaPlayer.Content dataContent = data as ScrollMenuOptionArenaPlayer.Content;

		// Rows with no detail or with an empty team string do nothing beyond the click sound; the
		// dialog parses the team into cards.
		if(dataContent.arenaRankingUserDetail!= null && !string.IsNullOrEmpty( dataContent.arenaRankingUserDetail.team ) ) {
			recordDetailDialog.Setup( dataContent.arenaRankingUserDetail );
			recordDetailDialog.Show();
		}

	}

	public override void BackPressed() {
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// A backViewIndex of 0 counts as unset, and the view falls back to ARENA_PAST_RECORD.
		ViewController.SwitchView (viewData.backViewIndex != 0 ? viewData.backViewIndex : ViewIndex.ARENA_PAST_RECORD, null, null);
		base.BackPressed();
	}

	protected void _RefreshList() {
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter, true);
	}

	void _RenewAdapter()
	{
		// A fresh adapter on each call keeps repeated calls from adding duplicate rows.
		adapter = new ListViewAdapter();

		// A null or empty array leaves the adapter empty, so the list shows no rows.
		if(_arenaRanking.rankingUserDetails != null && _arenaRanking.rankingUserDetails.Length > 0 ) {

			foreach ( GameJSON.ArenaRankingUserDetails arenaRankingUserDetails in _arenaRanking.rankingUserDetails ) {
				adapter.Add ( new ScrollMenuOptionArenaPlayer.Content ( arenaRankingUserDetails, SortType.LAST_ONLINE, true ), string.Empty, -1 );

			}
		}

	}
}
