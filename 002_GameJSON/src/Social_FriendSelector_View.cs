/// <summary>
/// Lets the player pick one friend from their friend list and hands that choice to whoever opened
/// the selector. The opener passes a SelectorContent (dialog title, selection callback, back
/// callback) and optionally a friend list through the view data. If no list is supplied,
/// ShouldEnterScene fetches one and re-enters the view with it. It bails out through the back
/// callback when there are no friends. Otherwise it builds a sorted, filtered list whose sort type
/// is kept in shared runtime data, so the choice survives between visits. Tapping a row asks for
/// confirmation before the chosen Helper is passed on.
/// </summary>
public class Social_FriendSelector_View : ListView
{
	public class SelectorContent
	{
		public string selectorTitle = string.Empty;

		public System.Action<Helper> onSelectedAction;

		public System.Action onBack;

		public SelectorContent(string selectorTitle, System.Action<Helper> onSelectedAction, System.Action onBack)
		{
			this.selectorTitle = selectorTitle;
			this.onSelectedAction = onSelectedAction;
			this.onBack = onBack;
		}
	}

	public Social_FriendSelector_View.SelectorContent _selectorContent;
	public const string KEY_TEMPORARY_CONTENT = "KEY_SELECTOR_CONTENT";
	public const string KEY_FRIENDS_LIST = "KEY_FRIENDS_LIST";
	/// <summary>
	/// Sort types offered in the sort menu; the first entry is also the fallback when the stored
	/// sort type is not one of these.
	/// </summary>
	private System.Collections.Generic.List<SortType> _availableSortType = new System.Collections.Generic.List<SortType>
	{
		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.LAST_ONLINE
	};
	/// <summary>
	/// Static, so the scroll position is shared by every instance and restored when the view is
	/// opened again.
	/// </summary>
	private static float _storedPosition = 0f;
	private MenuTitleBarSize _size;
	private ListViewAdapter adapter = new ListViewAdapter();
	public View.ViewData _viewData = new View.ViewData();
	public System.Collections.Generic.List<Helper> _friends;

	private SortType _sortType
	{
		get
		{
			// The stored value is a plain int shared with other runtime state, so it may hold a
			// type this view doesn't offer; for example LAST_ONLINE is accepted, but anything
			// outside the list falls back to ATTRIBUTE.
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.friendSelector;
			return (!this._availableSortType.Contains(sortType)) ? this._availableSortType[0] : sortType;
		}
		set
		{
			Game.runtimeData.currentSortingType.friendSelector = (int)value;
		}
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("LABEL_454");
		this._viewData = data;
		this._selectorContent = this._viewData.paramObject<Social_FriendSelector_View.SelectorContent>("KEY_SELECTOR_CONTENT");
		this._friends = this._viewData.paramObject<System.Collections.Generic.List<Helper>>("KEY_FRIENDS_LIST");
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		SortingOptions.Setup(this._CreateSortingOptions());
		this.titleBar.EnableButton(Common.GetSortingTypeName(this._sortType), MenuTitleBar.ButtonType.LIST, delegate
		{
			SortingOptions.Prompt(true, delegate
			{
				this._RenewAdapter();
				this._RefreshList();
			}, delegate
			{
			}, FilterObject.Type.CARD);
		}, 0);
	}

	public override bool ShouldEnterScene()
	{
		if (this._friends == null)
		{
			// With no list yet, fetch it and refuse entry; the success callback re-enters this
			// view with the list stored under KEY_FRIENDS_LIST, which Setup then reads, and a
			// failure leaves through onBack.
			Game.GetFriends(delegate(System.Collections.Generic.List<Helper> friends)
			{
				this._ReloadView(friends);
			}, delegate
			{
				Flow.NoListReturn(delegate
				{
					this._selectorContent.onBack();
				});
			});
			return false;
		}
		if (this._friends.Count <= 0)
		{
			new DialogBuilder().SetMessage(Locale.t("DIALOG_39"), 0f, 0f).AddButton(Locale.t("LABEL_BACK"), delegate
			{
				this._selectorContent.onBack();
			}, false, true, 500f, false, 0, false, false, string.Empty).Show(false, null, false, false, null);
			return false;
		}
		this._RenewAdapter();
		this.listPrefab = ListPrefab.Create(base.transform, delegate(float position)
		{
			Social_FriendSelector_View._storedPosition = position;
		});
		// Fixed scroll area: x 0, y 260, 640 wide, 490 high.
		this.listPrefab.scrollAreaRect = new UnityEngine.Rect(0f, 260f, 640f, 490f);
		this.listPrefab.Setup(this.adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionFriend_Prefab, Social_FriendSelector_View._storedPosition, false, ScrollAlign.LEFT, 35f, false);
		// The friend-count badge is parented to the title bar, so OnExitDidFinish moves it back
		// under this view.
		this._size = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, this.titleBar.transform, new UnityEngine.Vector3(-250f, -85f, -30f));
		// Shows how many friends are loaded against the user's capacity, e.g. "37 / 50".
		this._size.Setup(this._friends.Count.ToString() + " / " + Game.runtimeData.user.friendsCapacity, "friendslot", false);
		return base.ShouldEnterScene();
	}

	public void _ReloadView(System.Collections.Generic.List<Helper> friends)
	{
		this._viewData.setParamObject("KEY_FRIENDS_LIST", friends);
		ViewController.SwitchView(this.viewIdentifier, this._viewData);
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		// The dialog shows a copy of the tapped row so the player sees which friend they are
		// confirming; only OK triggers the selection callback, and Cancel does nothing.
		new DialogBuilder().SetMessage(this._selectorContent.selectorTitle, 0f, 0f).AddSubView(UnityEngine.Object.Instantiate(listOption.gameObject)).AddButton(Locale.t("LABEL_OK"), delegate
		{
			Helper helper = (data as ScrollMenuOptionFriend.Content).helper;
			this._selectorContent.onSelectedAction(helper);
		}, false, true, 500f, false, 0, false, false, string.Empty).AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty).Show(false, null, false, false, null);
	}

	protected void _RefreshList()
	{
		// Scrolls back to the top before rebuilding, since a new sort order makes the old scroll
		// offset meaningless.
		this.listPrefab.ForceTop();
		this._RenewAdapter();
		this.listPrefab.Refresh(this.adapter, true);
	}

	private void _RenewAdapter()
	{
		this.titleBar.SetButtonTitle(Common.GetSortingTypeName(this._sortType));
		// Sorts first, then filters, and tags each row with the sort type so the row can show the
		// value it was sorted by.
		System.Collections.Generic.List<Helper> list = Game.SortFriends(this._friends, this._sortType);
		this.adapter = new ListViewAdapter();
		foreach (Helper current in Game.GetFilteredFriend(list))
		{
			this.adapter.Add(new ScrollMenuOptionFriend.Content(current, this._sortType), string.Empty, -1);
		}
	}

	public override void OnExitDidFinish()
	{
		if (this._size != null)
		{
			// Reattach the badge to this view's transform so it is no longer left under the shared
			// title bar.
			this._size.transform.parent = base.transform;
		}
		base.OnExitDidFinish();
	}

	private System.Collections.Generic.List<SortingOptions.Option> _CreateSortingOptions()
	{
		System.Collections.Generic.List<SortingOptions.Option> list = new System.Collections.Generic.List<SortingOptions.Option>();
		using (System.Collections.Generic.List<SortType>.Enumerator enumerator = this._availableSortType.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				// Copying into a local inside the loop gives each option's closure its own sort
				// type instead of whatever the enumerator holds later.
				SortType tempSortType = enumerator.Current;
				list.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), delegate
				{
					this._sortType = tempSortType;
					this._RefreshList();
				}, 0f));
			}
		}
		return list;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		this._selectorContent.onBack();
		base.BackPressed();
	}
}
