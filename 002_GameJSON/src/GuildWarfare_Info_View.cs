/*
 * Shows the guild's current warfare event name, rank and score above a ranked list of guild
 * members, with a horizontal strip of panels that can be paged by swiping. ShouldEnterScene
 * requests warfare info. In its success callback it fills the texts, rebuilds the member adapter
 * and offsets, builds the list and footer, and sets up paging when there is more than one page. On
 * failure it shows an error and returns to the guild main view. Finger events feed
 * iScroll_Horizon, _OnFingerUp picks the target page index, and Update eases the strip toward that
 * page each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dic_Uid_Position = System.Collections.Generic.Dictionary<int, float>;

public class GuildWarfare_Info_View : GuildWarfare_ListView {
	public Guild_RankingList_FooterPanel footerPanel;
	public Button detectArea;
	public Transform scrollRoot_T;
	public List<GameObject> eventContainers;
		
	public TextContent	currEvent_TC;
	public TextContent	currRanking_TC;
	public TextContent	currScore_TC;
		
	public TextContent	prevEvent_TC;
	public TextContent	prevRanking_TC;
	public TextContent	prevScore_TC;
	
	public SimpleMovementObject arrow_L;
	public SimpleMovementObject arrow_R;
		
	/// <summary>
	/// A swipe turns the page when its per-move delta exceeds QUICK_MOVE_LIMIT; otherwise the delta
	/// at release must exceed MOVE_LIMIT.
	/// </summary>
	private float QUICK_MOVE_LIMIT = 30f;
	private float MOVE_LIMIT = 250f;
	private iScroll_Horizon scroll;
	private bool autoMoving = false;

	private int scroll_page;
	private int index;
	/// <summary>
	/// Replaced by _RenewAdapter; the list is set up with whichever instance is current at the
	/// time.
	/// </summary>
	private ListViewAdapter adapter = new ListViewAdapter ();
	/// <summary>
	/// Until this time passes, _OnGoToMyRank ignores taps; the default value lets the first tap
	/// through.
	/// </summary>
	private DateTime nextResponseTime = new DateTime ();

	private static float _storedPosition = 0;
	
	/// <summary>
	/// Maps each member uid to that member's list offset, for use by _OnGoToMyRank.
	/// </summary>
	private Dic_Uid_Position itemPositionMap = new Dic_Uid_Position ();

	protected MenuTitleBarSize _size;
	protected float contentWidth = 0;
	
	private int currDetailDisplayed;
	
	private float footerBufferY;
	private float listPrefabBufferY;
	private float prefabBufferY;

	protected SortType _sortType {
		get {
			// Falls back to the first available type when the stored type isn't in the list. With
			// the single entry shown, the getter always returns GUILD_WARFARE_EVENT_POINTS. The
			// setter writes the shared guildMemberList sort setting.
			SortType st = Game.runtimeData.currentSortingType.guildMemberList;
			return (_availableSortType.Contains (st)) ? st : _availableSortType [0];
		}
		set {
			Game.runtimeData.currentSortingType.guildMemberList = value;
		}
	}
	
	private List<SortType> _availableSortType = new List<SortType> () {
		SortType.GUILD_WARFARE_EVENT_POINTS
	};

	public GuildWarfare_Info_View() {}

	public override void Setup (View.ViewData data) {
		this._titleName = Locale.t ("LABEL_189");
			
		footerBufferY = Common.GUILD_MEMBER_FOOTER_BUFFER_Y;
		// Of these buffers, listPrefabBufferY sets the list's vertical position in
		// ShouldEnterScene.
		listPrefabBufferY = Common.GUILD_WARFARE_MEMBER_BUFFER_Y;
		prefabBufferY = Common.GUILD_WARFARE_MEMBER_LIST_PREFAB_Y;
		
		base.Setup (data);
	}

	public override void SetupTitleBar () {
		base.SetupTitleBar ();
		// The announcement button is added only while the server is enabled.
		if (GuildWarfareManager.GetInstance().isServerEnabled) {
			titleBar.EnableButton(Locale.t("LABEL_1418"), MenuTitleBar.ButtonType.LIST, ()=>{
				DialogBuilder db = new DialogBuilder();
				db.SetScrollText(GuildWarfareManager.GetInstance().currEventAnnouncement);
				db.AddButton(Locale.t("LABEL_OK"), null);
				db.Show ();
			});
		} 
	}

	public override bool ShouldEnterScene () {
		// All setup runs in the success callback; _CheckAssets and the base call are made right
		// after the request is issued.
		Game.GuildWarfareGetInfo (() => {
			this.DetailSetUp ();
			this._RenewAdapter();
			
			if(scroll_page > 1) {
				// Each page is 605 wide, so three pages give a strip 1815 wide.
				contentWidth = 605 * scroll_page;
				scroll = new iScroll_Horizon (scrollRoot_T.gameObject, contentWidth, detectArea.collider.bounds.size.x);
				scroll.OMIT_MOVE_X_LIMIT = 30f;
				// Finger handlers are attached only when paging is used; OnDestroy detaches them.
				detectArea.onFingerDown += this._OnFingerDown;
				iTouch.onGlobalFingerMove += this._OnFingerMove;
				iTouch.onGlobalFingerUp += this._OnFingerUp;
			}
			
			footerPanel.Setup(this._sortType, Game.GetFilteredGuildMember (), this._OnGoToMyRank);
			
			this.listPrefab = ListPrefab.Create(this.transform, (float position) => {
				_storedPosition = position;
			});
			
			this._ResetScrollingPage();

			// Places the list at y -635 plus listPrefabBufferY.
			this.listPrefab.gameObject.transform.localPosition = new Vector3(0, -635+this.listPrefabBufferY, 0);
			this.listPrefab.gameObject.transform.localScale = Vector3.one;
			
			this.listPrefab.dragDetectionLayerRect		= new Rect(Common.LIST_PREFAB_DRAG_X, Common.GUILD_WARFARE_LIST_PREFAB_DRAG_Y, Common.LIST_PREFAB_DRAG_WIDTH, Common.LIST_PREFAB_DRAG_HEIGHT);
			this.listPrefab.scrollAreaRect				= new Rect(Common.LIST_PREFAB_SCROLL_X, Common.GUILD_WARFARE_LIST_PREFAB_SCROLL_Y, Common.LIST_PREFAB_SCROLL_WIDTH, Common.LIST_PREFAB_SCROLL_HEIGHT-120f);
			this.listPrefab.canvasAreaRect				= new Rect(Common.LIST_PREFAB_CANVAS_X, Common.GUILD_WARFARE_LIST_PREFAB_CANVAS_Y, Common.LIST_PREFAB_CANVAS_WIDTH, Common.LIST_PREFAB_CANVAS_HEIGHT);
			
			this.listPrefab.Setup(this.adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35, true);
			this._size = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize> (ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3 (-250, -85, -30));
			// The size badge is loaded under the title bar and shows the current member count over
			// the maximum, for example "24 / 30".
			this._size.Setup (Game.runtimeData.user.guild.members.Count + " / " + Game.runtimeData.user.guild.maxMember, "friendslot", false);
			
			SetArrowVisible();
		}, () => {
			// On failure, the error dialog sends the player back to the guild main view.
			PresetDialog.Show.Action_Fail(() => {
				ViewController.SwitchView(ViewIndex.GUILD_MAIN);
			});
		});
		_CheckAssets();
		return base.ShouldEnterScene ();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption) {
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		// The tap data is expected to be a Helper; the single option offered opens that member's
		// helper card.
		Helper guildMember = data as Helper;
		List<CardOptions_View.Option> opList = new List<CardOptions_View.Option>();									
		opList.Add (new CardOptions_View.Option(Locale.t("MENU_40"), () => {
			CardViewController.PopUp(guildMember.helperCard, CardOptions_View.cardIcon, ()=>{}, null);
		}));	
		CardOptions_View.PromptHelperInfo(guildMember, opList);
	}

	public override void BackPressed() {
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP);
		base.BackPressed ();
	}

	public override float OnEnter () {
		// Before entering, pins the footer's parent to the safe-area bottom in world space.
		this.footerPanel.gameObject.transform.parent.position = new Vector3(this.footerPanel.gameObject.transform.parent.position.x, Common.SCREEN_SAFE_AREA_BOTTOM, this.footerPanel.gameObject.transform.parent.position.z);

		return base.OnEnter ();
	}

	public override float OnExit () {
		this.footerPanel.OnExit (null);
		return base.OnExit ();
	}
		
	public override void OnExitDidFinish () {
		if (this._size != null) {
			// Moves the size badge from under the title bar back under this view.
			this._size.transform.parent = this.transform;
		}
		
		base.OnExitDidFinish ();
	}

	public void OnDestroy () {
		detectArea.onFingerDown -= this._OnFingerDown;
		iTouch.onGlobalFingerMove -= this._OnFingerMove;
		iTouch.onGlobalFingerUp -= this._OnFingerUp;
		_UnloadAssets();
	}

	void Update() {
		if (scroll != null && !autoMoving) {
			// During the rune tutorial's PHASE1_SET_LEADER step, once the strip stops with page 1
			// selected, finger input is detached, scrolling is disabled and the strip is pinned at
			// x -605.
			if (Game.runeTutorialMode && index == 1 &&  RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && !scroll.moving) {
				detectArea.onFingerDown -= this._OnFingerDown;
				iTouch.onGlobalFingerMove -= this._OnFingerMove;
				iTouch.onGlobalFingerUp -= this._OnFingerUp;
				scroll.SetEnable(false);
				scrollRoot_T.localPosition = new Vector3(-605*index, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
			} else{
				// Snaps toward -605 per page, matching the pinned position and content width.
				scroll.OnUpdate(-605*index, false);
			}
		}
	}

	private void DetailSetUp() {
		this.currEvent_TC.Text = GuildWarfareManager.GetInstance().warfareDetail.displayName;
		this.currEvent_TC.Commit();
		this.currRanking_TC.Text = GuildWarfareManager.GetInstance().warfareUser.guildRank.ToString();
		this.currRanking_TC.Commit();
		this.currScore_TC.Text = GuildWarfareManager.GetInstance().warfareUser.guildScore.ToString();
		this.currScore_TC.Commit();
	}

	private void _RenewAdapter () {
		Game.SortGuildMembers (this._sortType);
		this.adapter = new ListViewAdapter ();
		this.itemPositionMap = new Dic_Uid_Position ();
		int i= 0;
		foreach(Helper guildMember in Game.GetFilteredGuildMember ()) {
			// Offsets step by 122 per row, so the third member sits at 244.
			itemPositionMap.Add (guildMember.uid, i*122f);
			i++;
			this.adapter.Add (guildMember, "");
		}
	}

	private void _ResetScrollingPage () {
		listPrefab.RefreshScrollArea();
	}

	private void _OnGoToMyRank () {
		// The next tap is accepted only after the scroll time that GoToPosition returns. Nothing
		// happens if the user is not in the list.
		if (DateTime.UtcNow > nextResponseTime) {
			if (itemPositionMap.ContainsKey (Game.runtimeData.user.uid)) {
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				float time = listPrefab.GoToPosition (itemPositionMap [Game.runtimeData.user.uid], () => {});
				nextResponseTime = DateTime.UtcNow.AddSeconds (time);
			}
		}
	}

	private void _OnFingerDown (Vector2 fingerPos) {
		scroll.OnFingerDown (fingerPos.getRelativeVector());
	}
		
	private void _OnFingerMove (Vector2 fingerPos) {
		scroll.OnFingerMove (fingerPos.getRelativeVector());
	}
		
	private void _OnFingerUp () {
		scroll.OnFingerUp ();
		
		// Example: on page 1 of 3, a quick move of -40 (past 30) gives page 2, and a slow drag
		// released at +300 (past 250) gives page 0. The quick-move check wins when both apply, and
		// the result is clamped to the page range.
		int tempIndex = this.index;
		if (Mathf.Abs (scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT) {
			if (scroll.deltaPosition_FG_Move.x > 0)
				tempIndex--;
			else
				tempIndex++;
		} else if (Mathf.Abs (scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT) {
			if (scroll.deltaPosition_FG_UP.x > 0)
				tempIndex--;
			else
				tempIndex++;
		}
		tempIndex = Mathf.Clamp (tempIndex, 0, scroll_page - 1);
		this.index = tempIndex;
		scroll.ResetFingerPostion();
		SetArrowVisible();
	}
	
	private void SetArrowVisible() {
		// With one page or none, both arrows are hidden. The first page shows only the right
		// arrow, the last page only the left, and middle pages show both.
		if (scroll_page <= 1) {
			arrow_L.Hide ();
			arrow_R.Hide ();
		} else {
			if (index == 0) {
				arrow_L.Hide ();
				arrow_R.Show ();
			} else if (index == scroll_page - 1) {
				arrow_L.Show ();
				arrow_R.Hide ();
			} else {
				arrow_L.Show ();
				arrow_R.Show ();
			}
		}
	}

	void _CheckAssets () {
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.liquidableAssets);
	}

	void _UnloadAssets () {
		// Unloads this view's UI textures at once, when the view is destroyed.
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(this.liquidableAssets, true);
	}
}
