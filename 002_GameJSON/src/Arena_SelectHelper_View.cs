/*
 * Lists the helpers available for an arena run and lets the player pick one. Setup takes the
 * helper list from view data, falls back to ArenaManager's cached list, and failing that requests
 * it and re-enters this view with the result. ShouldEnterScene refuses entry when the inventory is
 * full or there are no helpers. Otherwise it builds the list and restores the helper filter, and
 * every refresh rebuilds the adapter from the visible, sorted, filtered helpers. Choosing a helper
 * records it and returns to team selection, and keepOverrideTeam tells ShouldExitScene not to
 * reset the override team during that switch.
 */
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;
using TOS;
public class Arena_SelectHelper_View : Arena_ListView
{
    #region Static Variables
    public const string KEY_HELPERLIST = "KEY_HELPERLIST";
    public const string KEY_SELECTED_HELPER = "KEY_SELECTED_HELPER";
    #endregion

    #region Shared Variables
    private bool keepOverrideTeam = false;
    #endregion

    #region Features
    /// <summary>
    /// The sort choice is kept in shared runtime data under the ally slot, so it persists across
    /// views. A stored value not in _availableSortType falls back to the first entry, ATTRIBUTE.
    /// </summary>
    private SortType _sortType
    {
        get
        {
            var type = (SortType)Game.runtimeData.currentSortingType.ally;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }
        set { Game.runtimeData.currentSortingType.ally = (int)value; }
    }
    #endregion

    #region Variables
    private ViewIndex _backViewIndex = ViewIndex.NONE;
    /// <summary>
    /// Order matters: the first entry is the fallback sort type.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.ATTRIBUTE,
        SortType.HP,
        SortType.ATTACK,
        SortType.RECOVER,
        SortType.SIZE,
        SortType.RARITY,
        SortType.USED_TIME
    };

    private View.ViewData _viewData = new View.ViewData();
    private List<Helper> _helpers = new List<Helper>();
    ListViewAdapter adapter = new ListViewAdapter();
    /// <summary>
    /// Static so the scroll position survives the view being recreated. It is written by the scroll
    /// callback passed to ListPrefab.Create.
    /// </summary>
    public static float _storedPosition = 0;
    private bool isRefine = false;

    #endregion

    #region OVERRIDES

    public override void InfoPressed()
    {
        PresetDialog.Show.Arena_ArenaDescription(()=> {return;}, "DIALOG_513");
    }
    
    public override void Setup(View.ViewData data = null)
    {
        // Although data defaults to null, it is dereferenced right away, so callers must pass view
        // data.
        _backViewIndex = data.backViewIndex;
        _rightBtnName = Locale.t("LABEL_869");
        // A zero special-offer amount swaps the right button label for the alternative text.
        if(Game.runtimeData.userJson.user.rentHelperSpecialOfferAmount == 0)
        _rightBtnName = Locale.t("LABEL_869_1");
        haveRightButton = true;
        base.Setup(data);
        _titleName = Locale.t("MENU_47");
        _viewData = data;

        _helpers = data.paramObject<List<Helper>>(KEY_HELPERLIST);
        if (_helpers == null)
        {
            _helpers = ArenaManager.GetInstance().helpers;
            if (_helpers == null)
            {               
                // On success this view is re-entered with the fetched list in view data, so the
                // next Setup takes the first branch. On failure an empty list leads
                // ShouldEnterScene to the no-helper dialog.
                ArenaManager.GetInstance().GetArenaHelper(()=> 
                {
                    View.ViewData viewData = new View.ViewData();
                    viewData.setParamObject(KEY_HELPERLIST, ArenaManager.GetInstance().helpers);
                    ViewController.SwitchView(ViewIndex.ARENA_SELECT_HELPER, viewData); 
                }, ()=> 
                {
                    _helpers = new List<Helper>();
                });
            }
        }
    }
    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        SortingOptions.Setup(_CreateSortingOptions());
        titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST, ()=>
        {
            SortingOptions.Prompt(true, ()=>_RefreshList(), ()=> {return;});
        });
    }
    public override bool ShouldEnterScene()
    {
        Game.runtimeData.isEnteringRefineFloor = false;
        Game.runtimeData.isEnteringUltimateEvolveFloor = false;
        Game.runtimeData.isEnteringMissionFloor = false;
        ArenaManager.GetInstance().isEnabled = true;
        // With any inventory full, entry is refused, and InventoryRequire's callback re-enters
        // this view with the same data.
        if (Game.runtimeData.user.inventory.isAnyOneFull)
        {
            new InventoryRequire(delegate ()
            {
                ViewController.SwitchView(viewIdentifier, _viewData);
            });
            return false;
        }

        // With no helpers, entry is refused and the dialog's OK button returns to the stored back
        // view.
        if(_helpers.Count < 1)
        {
            DialogBuilder dialog = new DialogBuilder();
            dialog.SetTitle(Locale.t("DIALOG_384"));
            dialog.AddButton(Locale.t("LABEL_OK"), () => ViewController.SwitchView(this._viewData.backViewIndex, _viewData));
            dialog.Show();
            return false;
        }

        // Builds the adapter without saving the filter, because the filter type is not restored
        // until the steps below.
        _RenewAdapter(false);
        listPrefab = ListPrefab.Create(transform, (float position) => { _storedPosition = position; });
        // When coming from a multiplayer lobby, the list uses a taller scroll area and canvas.
        if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || _viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
        {
            listPrefab.scrollAreaRect = new Rect(0f, 220f, 640f, 720f);
            listPrefab.canvasAreaRect = new Rect(0f, 100f, 640f, 840f);
        }
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionHelper_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35.0f, false);
        // Refine mode is on only when the "isRefine" view parameter equals 1.
        isRefine = _viewData.paramInt("isRefine") == 1 ? true : false;
        // A locked helper filter is reused only outside refine mode; otherwise the filter is
        // cleared.
        if(Game.runtimeData.lock_HelperFilter && !isRefine)
        {
            Game.runtimeData.monsterfilterType = Game.runtimeData.helperFilterType; // Setup Helper FilterType
        }
        else
        {
            Game.runtimeData.monsterfilterType = InventoryFilter.FilterType.None;
        }
        
        // The filter is loaded and the list refreshed only with two or more helpers; a single
        // helper is shown from the adapter built above.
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
        if(Game.runtimeData.lock_HelperFilter && !isRefine)
        FilterObject._instance.ShowResultOnly(Game.runtimeData.monsterfilterType);
        
        return base.OnEnter();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // Back always returns to arena team selection, whatever _backViewIndex holds.
        ViewController.SwitchView(ViewIndex.ARENA_SELECT_TEAM);
        base.BackPressed();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        // Tapped data is expected to be the helper Content that _RenewAdapter puts in the adapter.
        var helper = (data as ScrollMenuOptionHelper.Content).helper;
        var options = new List<CardOptions_View.Option>();

        options.Add(new CardOptions_View.Option(Locale.t("MENU_39"), () =>
        {
            // Setting keepOverrideTeam before the switch stops ShouldExitScene from resetting the
            // override team.
            Game.SetCurrentSelectedHelper(helper, false);
            keepOverrideTeam = true;
            ViewController.SwitchView(ViewIndex.ARENA_SELECT_TEAM, _viewData);
        }, true));

        options.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () =>
        {
            CardViewController.PopUp(helper.helperCard, CardOptions_View.cardIcon, () => { });
        }));

        CardOptions_View.Prompt(helper, helper.helperCard, helper.helperRune, options);
    }

    protected void _RefreshList()
    {
        // Scrolls to the top before swapping in the rebuilt adapter.
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter, true);
    }

    /// <summary>
    /// Keeps helpers whose shouldShowHelper is set, sorts them by the current sort type, passes
    /// them through the global helper filter, and wraps each in list content. When saveFilter is
    /// true, the current filter is also stored as the helper filter (except in refine mode) and
    /// written to PlayerPrefs.
    /// </summary>
    private void _RenewAdapter(bool saveFilter = true)
    {
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        var helpers = new List<Helper>();
        for(int i = 0; i < _helpers.Count; ++i)
        {
            if (_helpers[i].shouldShowHelper) helpers.Add(_helpers[i]);
        }
        helpers = Game.SortHelpers(helpers, _sortType);

        adapter = new ListViewAdapter();
        foreach(var helper in Game.GetFilteredHelper(helpers))
        {
            adapter.Add(new ScrollMenuOptionHelper.Content(helper, _sortType, View.ViewType.ARENA));
        }

        if (!saveFilter) return;

        if (!isRefine)
        {
            Game.SetHelperFilterType(InventoryFilter.GetFilters());            
        }
      
        UnityEngine.PlayerPrefs.SetInt("RUNTIME_DATA_HELPER_FILTER_TYPE", (int)Game.runtimeData.helperFilterType);
        UnityEngine.PlayerPrefs.Save();
    }

    private List<SortingOptions.Option> _CreateSortingOptions()
    {
        var options = new List<SortingOptions.Option>();
        foreach (var type in _availableSortType)
        {
            // Copies the loop value so each option's callback applies its own sort type.
            var tempSortType = type;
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
        // Clears the helper lock on the shared filter object when leaving.
        FilterObject._instance.SetLockType(FilterObject.LockType.NOTINIT);
        return base.OnExit();
    }

    public override bool ShouldExitScene() 
    {
        ArenaManager.GetInstance().isEnabled = false;
        
        if (Arrow.instance != null)
        {
            Arrow.instance.Kill();
        }

        // The override team is reset on exit unless a helper was just chosen or a refine or
        // ultimate-evolve floor is being entered.
        if (!keepOverrideTeam && !Game.runtimeData.isEnteringRefineFloor && !Game.runtimeData.isEnteringUltimateEvolveFloor)
        {
            Game.ResetOverrideTeam();
        }

        return base.ShouldExitScene();
    }

    public override void RightPressed()
    {
        // The right button opens teammate invites and first sets the shared view data's back index
        // to the arena facility detail view.
        _viewData.backViewIndex = ViewIndex.ARENA_FACILITY_DETAIL;        
        ViewController.SwitchView(ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE, _viewData);
        base.RightPressed();
    }

    #endregion
}
