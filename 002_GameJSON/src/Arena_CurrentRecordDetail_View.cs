/*
 * Shows a scrollable list of player entries from an arena ranking passed in through view data. It
 * also shows a facility-owner row for that ranking, and opens a detail dialog when a player with a
 * team is tapped. Setup must run first: it reads the ranking, loads the detail dialog in a hidden
 * state and builds the three-button top bar. ShouldEnterScene then builds the list from the
 * ranking's user details and places the facility-owner row. _RenewAdapter rebuilds the adapter
 * from the ranking each time it runs, and _RefreshList scrolls to the top before handing that
 * fresh adapter to the list.
 */
using UnityEngine;
using TOS;
using GameJSON;

public class Arena_CurrentRecordDetail_View : Arena_ListPrefab_View
{
    public Transform ListContainer;
    public Transform DetailListContainer;
    public Transform FullListContainer;    
    public Transform multiButtonTopMenuBarContainer_T;
    public Transform recordDetailDialogContainer_T;	
    public Arena_RecordDetailDialog recordDetailDialog;
    public ScrollMenuOptionArenaFacilityOwner arenaFacilityOwner;
    public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

	/// <summary>
	/// Static, so one scroll offset is shared by every instance; the list callback writes it, but
	/// ShouldEnterScene resets it to zero before Setup, so each entry starts at the top.
	/// </summary>
	private static float _storedPosition = 0;
    ListViewAdapter adapter = new ListViewAdapter();
	
	private ArenaRanking _arenaRanking;
	
	public override void InfoPressed () 
	{
        PresetDialog.Show.Arena_ArenaDescription (delegate() {}, "DIALOG_519");
	}

	public override void Setup (ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("LABEL_1218");

        // A missing ranking is only logged below and Setup carries on, so later steps that read
        // the ranking see null.
        _arenaRanking = data.paramObject<ArenaRanking>(ArenaManager.KEY_ARENA_RANKING);

        // Setup the dialog
        recordDetailDialog = ResourcesManager.PrefabLoader.Load<Arena_RecordDetailDialog>(ResourcesManager.PrefabLoader.ID.Arena_RecordDetailDialog_Prefab, recordDetailDialogContainer_T);
        // The dialog is initialised and hidden once here so OnItemTapped only has to fill it and
        // show it.
        recordDetailDialog.Init();
        recordDetailDialog.Hide();

        if (_arenaRanking == null)
        {
            Debug.LogError("[Arena_CurrentRecordDetail_View] _arenaRanking is Null");
        }

		multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, multiButtonTopMenuBarContainer_T);
        // The flag array lines up with the labels by index, with only the middle entry true;
        // button index 1 does nothing when tapped.
        multiButtonTopMenuBar.Setup(
            new string[]{ Locale.t("LABEL_1197"), Locale.t("LABEL_1198"), Locale.t("LABEL_1199") },
            TopButtonOnTapAction,
            new bool[]{false, true, false}
        );
    }

    void TopButtonOnTapAction(int buttonIndex)
    {
        switch(buttonIndex)
        {
            case 0:
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                // The ranking history is fetched first; only the success callback switches to the
                // past-record view, with back set to the arena menu, and the empty failure
                // callback leaves this view as it is.
                Game.GetArenaRankingHistory(
                    delegate() {
                        ViewData viewData = new ViewData();
                        viewData.backViewIndex = ViewIndex.ARENA_MENU;

                        ViewController.SwitchView(ViewIndex.ARENA_PAST_RECORD, viewData);
                    },
                    delegate() {}
                );
                break;
            case 1:
                break;
            case 2:
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                // Same pattern as the first button: the personal ranking is fetched, and the view
                // switches only on success.
                Game.GetArenaPersonalRanking(
                    delegate() {
                        ViewData viewData = new ViewData();
                        viewData.backViewIndex = ViewIndex.ARENA_MENU;

                        ViewController.SwitchView(ViewIndex.ARENA_USER_RECORD, viewData);
                    },
                    delegate() {}
                );
                break;                
        }
    }

    public override bool ShouldEnterScene()
    {
        // The adapter is filled before the list is created so that listPrefab.Setup receives the
        // current rows.
        _RenewAdapter();

        listPrefab = ListPrefab.Create( ListContainer, delegate(float position) {
            _storedPosition = position;
        });

        _storedPosition = 0f;
        // All three rects share origin (0, 360) and width 640, with height 460 plus a buffer
        // constant; for example, a buffer of 40 gives a 500-unit-tall area.
        listPrefab.scrollAreaRect = new Rect(0, 360, 640, 460 + Common.ARENA_CURR_RECORD_DETAIL_BUFFER_Y);
        listPrefab.canvasAreaRect = new Rect(0, 360, 640, 460 + Common.ARENA_CURR_RECORD_DETAIL_BUFFER_Y);
        listPrefab.dragDetectionLayerRect = new Rect(0, 360, 640, 460 + Common.ARENA_CURR_RECORD_DETAIL_BUFFER_Y);
        Vector3 startPos = listPrefab.dragDetectionLayer.transform.localPosition;
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaPlayer_Prefab, _storedPosition, true, ScrollAlign.LEFT, 35f, true);
        listPrefab.RefreshScrollArea();
        // Depth is forced to 500 after Setup, keeping the list's x and y.
        listPrefab.transform.localPosition = new Vector3(listPrefab.transform.localPosition.x, listPrefab.transform.localPosition.y, 500f);

        // 아레나 시설
        GameObject prefab = ResourcesManager.PrefabLoader.Load<MonoBehaviour>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaFacilityOwner_Prefab).gameObject;
        // A copy of the loaded facility-owner prefab is made and initialised with the same
        // ranking; the object returned by Load is destroyed once the copy exists.
        arenaFacilityOwner = Object.Instantiate<GameObject>(prefab).GetComponent<ScrollMenuOptionArenaFacilityOwner>();        
        arenaFacilityOwner.Init(new ScrollMenuOptionArenaFacilityOwner.Content(_arenaRanking, SortType.NONE, false), false);
        arenaFacilityOwner.transform.parent = FullListContainer;
        arenaFacilityOwner.transform.localPosition = new Vector3(0, -320f, 0);
        Destroy(prefab);

        // ListContainer is moved under DetailListContainer and reset to that parent's origin
        // before the list is refreshed.
        ListContainer.parent = DetailListContainer;
        ListContainer.localPosition = Vector3.zero;
        // This rebuilds the adapter a second time and scrolls to the top before refreshing.
        _RefreshList();

        return base.ShouldEnterScene();
    }
	
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        ScrollMenuOptionArenaPlayer.Content playerData = data as ScrollMenuOptionArenaPlayer.Content;

        // The dialog opens only for an entry whose user detail exists and has a non-empty team
        // string; otherwise the tap only plays the click sound.
        if(playerData.arenaRankingUserDetail != null && !string.IsNullOrEmpty(playerData.arenaRankingUserDetail.team))
        {
            recordDetailDialog.Setup(playerData.arenaRankingUserDetail);
            recordDetailDialog.Show();
        }
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // Goes to the back view passed in the view data, or to ARENA_CURRENT_RECORD when it is
        // NONE.
        ViewController.SwitchView(fgf.backViewIndex != ViewIndex.NONE ? fgf.backViewIndex : ViewIndex.ARENA_CURRENT_RECORD, null, null);
        base.BackPressed();
    }
	
    protected void _RefreshList()
    {
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter);
    }

    private void _RenewAdapter()
    {
        this.adapter = new ListViewAdapter();
		
		// A null or empty detail array leaves the adapter empty, so the list shows no rows;
		// otherwise there is one row per detail, in array order, each sorted by LAST_ONLINE.
		if (_arenaRanking.rankingUserDetails != null && _arenaRanking.rankingUserDetails.Length > 0)
		{
			foreach (ArenaRankingUserDetails reward in _arenaRanking.rankingUserDetails)
			{
				this.adapter.Add(new ScrollMenuOptionArenaPlayer.Content(reward, SortType.LAST_ONLINE), string.Empty);
			}
		}
    }
}
