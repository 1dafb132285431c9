/*
 * Lists guild warfare helpers for the player to pick before a battle. Setup takes the helper list
 * from the view data, then from the manager cache, and fetches it only when both are null; the
 * fetch callback switches back into this view with the result. ShouldEnterScene refuses entry
 * until a list exists, then builds a sorted, filtered adapter and restores the remembered filter,
 * or shows a dialog when the list is empty. Picking a helper sets it as current and returns to the
 * back view. On exit the override team is reset unless a helper was chosen or a refine or ultimate
 * evolve floor is being entered.
 */
using System;
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class GuildWarfare_SelectHelper_View : GuildWarfare_ListView {
	/// <summary>
	/// Static so the scroll position carries across instances; ListPrefab's callback updates it,
	/// and the next list opens there.
	/// </summary>
	public static float _storedPosition = 0;

    public const string KEY_HELPERLIST = "KEY_HELPERLIST";
	public const string KEY_SELECTED_HELPER = "KEY_SELECTED_HELPER";

    /// <summary>
    /// Set when a helper is chosen, so ShouldExitScene keeps the override team.
    /// </summary>
    private bool keepOverrideTeam;
    private ViewIndex _backViewIndex;
    private View.ViewData _viewData = new View.ViewData();

    private List<SortType> _availableSortType = new List<SortType>()
	{
		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.SIZE,
		SortType.RARITY,
		SortType.USED_TIME
	};


    private List<Helper> _helpers = new List<Helper>();

	/// <summary>
	/// Backed by the shared ally sort setting in Game.runtimeData. A stored value not in
	/// _availableSortType reads as ATTRIBUTE, the first entry, while the setter writes the value
	/// unchanged.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			SortType type = (SortType)Game.runtimeData.currentSortingType.ally;
			return _availableSortType.Contains(type) ? type : _availableSortType[0];
		}
		set
		{
			Game.runtimeData.currentSortingType.ally = (int)value;
		}
	}
	private ListViewAdapter adapter = new ListViewAdapter();
	
	public override void Setup(View.ViewData data = null)
	{
		// data is dereferenced at once despite the null default, so callers must pass view data.
		_backViewIndex = data.backViewIndex;
        base.Setup(data);
		
		_titleName = Locale.t("MENU_47");

        _viewData = data;
        _helpers = data.paramObject<List<Helper>>(KEY_HELPERLIST);
        if (_helpers == null)
        {
            _helpers = GuildWarfareManager.GetInstance().helpers;
            if (_helpers == null)
            {
                // On success, switches to a new ViewData carrying the fetched list. On failure,
                // stores an empty list in the current data and switches back, which
                // ShouldEnterScene turns into the no-helpers dialog.
                GuildWarfareManager.GetInstance().GetGuildWarfareHelper((helpers) =>
                {
                    View.ViewData data_1 = new View.ViewData();
                    data_1.setParamObject(KEY_HELPERLIST, helpers);
                    ViewController.SwitchView(ViewIndex.GUILD_WARFARE_SELECT_HELPER, data_1);
                },
                () =>
                {
                    data.setParamObject(KEY_HELPERLIST, new List<Helper>());
                    ViewController.SwitchView(ViewIndex.GUILD_WARFARE_SELECT_HELPER, data);
                });
            }
        }
	}
	
	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		
		// Sort options are rebuilt on each title bar setup. The list button shows the current sort
		// name and opens the prompt, which refreshes the list on confirm.
		SortingOptions.Setup(_CreateSortingOptions());
		titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST,
							  () => {
                                SortingOptions.Prompt(true, () => 
                                {
                                    _RefreshList();
                                }, () => 
                                {

                                }, FilterObject.Type.CARD);
							  }, 0);
	}

	public override bool ShouldEnterScene()
	{
        GuildWarfareManager.GetInstance().isEnabled = true;

        // A full inventory blocks entry and reopens this view with the same data once
        // InventoryRequire calls back.
        if (Game.runtimeData.user.inventory.isAnyOneFull)
        {
            new InventoryRequire(() => { ViewController.SwitchView(viewIdentifier, _viewData); });
            return false;
        }

        // While the helper fetch is pending, entry waits; the fetch callback switches back here.
        if (_helpers == null)
        {
            return false;
        }

        // An empty list shows a dialog whose OK returns to the back view with the same data.
        if (_helpers.Count < 1)
        {
            DialogBuilder db = new DialogBuilder();
			db.SetTitle(Locale.t("DIALOG_384"));
            db.AddButton(Locale.t("LABEL_OK"), () =>
            {
                ViewController.SwitchView(_viewData.backViewIndex, _viewData);
            });
            db.Show();
            return false;
        }
        // The adapter is built without saving the filter, so entering does not overwrite the
        // stored helper filter type.
        _RenewAdapter(false);
		
		listPrefab = ListPrefab.Create(transform, (position) => { _storedPosition = position; });
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionHelper_Prefab, _storedPosition, false);
		//remember the previous filter
        if (Game.runtimeData.lock_HelperFilter)
        {
            Game.runtimeData.monsterfilterType = Game.runtimeData.helperFilterType;
        }
        else 
        {
            // Without the lock, the filter resets to None on every entry.
            Game.runtimeData.monsterfilterType = InventoryFilter.FilterType.None;
        }

        // Filter restore and refresh run only with two or more helpers; with exactly one, the
        // adapter built above is shown as is.
        if (_helpers.Count > 1)
        {
            InventoryFilter.LoadFilterType(Game.runtimeData.monsterfilterType);
            FilterObject._instance.SetLockType(FilterObject.LockType.HELPER);
            FilterObject._instance.SettingRestore(Game.runtimeData.monsterfilterType);
            _RefreshList();
        }

		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
        if (Game.runtimeData.lock_HelperFilter)
        {
            FilterObject._instance.ShowResultOnly(Game.runtimeData.monsterfilterType);
        }
		
		return base.OnEnter();
	}

	public override void BackPressed() 
	{
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // ViewIndex.NONE falls back to the team selection view.
        ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.GUILD_WARFARE_SELECT_TEAM : _backViewIndex);
        base.BackPressed();
    }
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        Helper helper = (data as ScrollMenuOptionHelper.Content).helper;
		List<CardOptions_View.Option> _optionList = new List<CardOptions_View.Option>();

		_optionList.Add(new CardOptions_View.Option(Locale.t("MENU_39"),
													() => {
														Game.SetCurrentSelectedHelper(helper, false);
                                                        // Set before switching so it is already true when
                                                        // this view's exit check reads it.
                                                        keepOverrideTeam = true;
														ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.GUILD_WARFARE_SELECT_TEAM : _backViewIndex);
													}
													, primaryButton: true
													)
					  );


		_optionList.Add(new CardOptions_View.Option(Locale.t("MENU_40"),
													() => {
                                                        CardViewController.PopUp(helper.helperCard, CardOptions_View.cardIcon, () => {});
													},
													primaryButton: false
													)
					  );

		CardOptions_View.Prompt(helper, helper.helperCard, helper.helperRune,
								_optionList
		);
	}

    protected void _RefreshList()
    {
        // Scrolls to the top, rebuilds the adapter with the filter saved, then hands the new
        // adapter to the list.
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter);
    }

    private void _RenewAdapter(bool saveFilter = true)
    {
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // Helpers with shouldShowHelper false are dropped before sorting, then
        // Game.GetFilteredHelper applies the active filter; each remaining helper becomes one row
        // tagged with the current sort type.
        List<Helper> helpers = new List<Helper>();
        for (int i = 0; i < _helpers.Count; i++)
        {
            if (_helpers[i].shouldShowHelper)
            {
                helpers.Add(_helpers[i]);
            }
        }
        helpers = Game.SortHelpers(helpers, _sortType);
        adapter = new ListViewAdapter();
        foreach (Helper h in Game.GetFilteredHelper(helpers))
        {
            adapter.Add(new ScrollMenuOptionHelper.Content(h, _sortType, ViewType.NORMAL));
        }
        // Stores the current filter in runtime data and persists it to PlayerPrefs under
        // RUNTIME_DATA_HELPER_FILTER_TYPE.
        if (saveFilter)
        {
            Game.SetHelperFilterType(InventoryFilter.GetFilters());
            PlayerPrefs.SetInt("RUNTIME_DATA_HELPER_FILTER_TYPE", (int)Game.runtimeData.helperFilterType);
            PlayerPrefs.Save();
        }
    }

	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> options = new List<SortingOptions.Option>();
		foreach (SortType sortingType in _availableSortType)
		{
			// Each option's closure captures its own copy of the sort type; choosing it stores
			// that type and refreshes the list.
			SortType tempSortType = sortingType;
			options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () =>
			{
				_sortType = tempSortType;
				listPrefab.ForceTop();
				_RefreshList();
			}));
		}
		return options;
	}

	public override float OnExit()
	{
        // Undoes the HELPER lock set in ShouldEnterScene.
        FilterObject._instance.SetLockType(FilterObject.LockType.NOTINIT);
        return base.OnExit();
	}

    public override bool ShouldExitScene()
    {
        // The isEnabled flag, set true on entry, is cleared on every exit before the override-team
        // check.
        GuildWarfareManager.GetInstance().isEnabled = false;
        if (Arrow.instance != null)
            Arrow.instance.Kill();
        if (!keepOverrideTeam && !Game.runtimeData.isEnteringRefineFloor && !Game.runtimeData.isEnteringUltimateEvolveFloor)
        {
            Game.ResetOverrideTeam();
        }
        return base.ShouldExitScene();
    }
}
