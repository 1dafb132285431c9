/*
 * Lets the player pick a helper for a battle. Setup takes the helper list from the view data, then
 * from the manager's cache, and otherwise requests it and re-enters this view with the result in
 * view data. ShouldEnterScene rejects entry when any inventory is full or no helper exists, and
 * otherwise builds the list. The list is rebuilt through _RenewAdapter, which hides, sorts and
 * filters helpers, and optionally saves the current filter to PlayerPrefs. Choosing a helper sets
 * it as current and returns; keepOverrideTeam then stops ShouldExitScene from resetting the
 * override team.
 */
using System.Collections.Generic;
using TOS;
using UnityEngine;


public class BuDoBattle_SelectHelper_View : ListView
{

    /// <summary>
    /// Static so that the scroll offset carries over to the next instance of this view.
    /// </summary>
    public static float _storedPosition = 0;

    public const string KEY_HELPERLIST = "KEY_HELPERLIST";
    public const string KEY_SELECTED_HELPER = "KEY_SELECTED_HELPER";

    private ViewData _viewData = new ViewData();

    private List<Helper> _helpers = new List<Helper>();
    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.ATTRIBUTE, SortType.HP, SortType.ATTACK, SortType.RECOVER, SortType.SIZE, SortType.RARITY, SortType.USED_TIME
    };

    private bool keepOverrideTeam;

    ListViewAdapter adapter = new ListViewAdapter();
    /// <summary>
    /// The sort choice is stored in the shared ally slot of runtime data. A stored value not listed
    /// in _availableSortType reads back as ATTRIBUTE, the first entry.
    /// </summary>
    private SortType _sortType
    {
        get
        {
            SortType sortType = (SortType)Game.runtimeData.currentSortingType.ally;
            return (this._availableSortType.Contains(sortType)) ? sortType : this._availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.ally = (int)value;
        }
    }

    private ViewIndex _backViewIndex;

    public override void Setup(ViewData data = null)
    {
        // data must be non-null, since it is dereferenced here and again further down.
        _backViewIndex = data.backViewIndex;

        base._rightBtnName = Locale.t("LABEL_869");

        this.haveRightButton = true;
        // A different right-button label is used when the special rent offer amount is zero.
        if (Game.runtimeData.userJson.user.rentHelperSpecialOfferAmount == 0)
        {
            base._rightBtnName = Locale.t("LABEL_869_1");
        }
       
        base.Setup(data);

        this._titleName = Locale.t("MENU_47");
       
        this._viewData = data;
        this._helpers = data.paramObject<List<Helper>>(KEY_HELPERLIST);
        if (this._helpers == null)
        {
            // When the manager also has no list, an empty list keeps _helpers non-null until the
            // request answers.
            _helpers = BudoBattleManager.GetInstance().helpers;

            if (this._helpers == null)
            {
                _helpers = new List<Helper>();
                BudoBattleManager.GetInstance().GetBudoHelper(
                (helpers) =>
                {
                    View.ViewData viewData = new View.ViewData();
                    viewData.setParamObject(KEY_HELPERLIST, helpers);
                    // Re-entering this same view with the fetched list in view data makes the next
                    // Setup take the first branch.
                    ViewController.SwitchView(ViewIndex.BUDO_BATTLE_SELECT_HELPER, viewData);

                }, () =>
                {
                    // After a failed request the list stays empty, so ShouldEnterScene shows the
                    // no-helper dialog.
                    _helpers = new List<Helper>(); ;
                });
            }
            
        }
    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();

        SortingOptions.Setup(_CreateSortingOptions());
        titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST, () =>
        {
            SortingOptions.Prompt(true, () =>
            {
                _RefreshList();
            }, () => { }, FilterObject.Type.CARD);
        });
    }

    public override bool ShouldEnterScene()
    {
        // when enter the helper select view, reset these flags
        Game.runtimeData.isEnteringRefineFloor = false;
        Game.runtimeData.isEnteringUltimateEvolveFloor = false;
        Game.runtimeData.isEnteringMissionFloor = false;

        // The check runs before anything is built. Once space is made, the player returns to this
        // view with the same data.
        if (Game.runtimeData.user.inventory.isAnyOneFull)
        {
            new InventoryRequire(() =>
            {
                ViewController.SwitchView(viewIdentifier, this._viewData);
            });
            return false;
        }

        if (this._helpers.Count < 1)
        {
            DialogBuilder dialog = new DialogBuilder();
            dialog.SetTitle(Locale.t("DIALOG_384"));
            dialog.AddButton(Locale.t("LABEL_OK"), () =>
            {
                // This goes back through the saved view data's back index, not through
                // _backViewIndex.
                ViewController.SwitchView(this._viewData.backViewIndex, this._viewData);
            });
            dialog.Show();
            return false;
        }


        // The first build passes false, so entering the view does not overwrite the saved filter.
        this._RenewAdapter(false);

        listPrefab = ListPrefab.Create(this.transform, (float position) =>
        {
            _storedPosition = position;
        });
        listPrefab.Setup(this.adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionHelper_Prefab, _storedPosition);

        // With the helper filter locked, the saved helper filter is reused. Otherwise filtering
        // starts from None.
        if (Game.runtimeData.lock_HelperFilter == true)
        {
            Game.runtimeData.monsterfilterType = Game.runtimeData.helperFilterType;
        }
        else
        {
            Game.runtimeData.monsterfilterType = InventoryFilter.FilterType.None;
        }


        // Filter setup and the refresh run only with two or more helpers. A single helper keeps
        // the list built above, and the filter is then never locked to HELPER.
        if (_helpers.Count > 1)
        {
            InventoryFilter.LoadFilterType(Game.runtimeData.monsterfilterType);
            //Lock Filter
            FilterObject._instance.SetLockType(FilterObject.LockType.HELPER);
            FilterObject._instance.SettingRestore(Game.runtimeData.monsterfilterType);
            _RefreshList();
        }

        return base.ShouldEnterScene();
    }
    public override float OnEnter()
    {
        if (Game.runtimeData.lock_HelperFilter == true)
        {
            FilterObject._instance.ShowResultOnly(Game.runtimeData.monsterfilterType);
        }

        return base.OnEnter();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        
        // A back index of 0 counts as unset and falls back to the helper selection view.
        ViewController.SwitchView((_backViewIndex == 0 ? ViewIndex.INVENTORY_HELPERSELECTION : this._backViewIndex));
        
        base.BackPressed();
    }

    public override void OnItemTapped(System.Object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        // Every adapter item is a ScrollMenuOptionHelper.Content built in _RenewAdapter, so the
        // cast gets the helper it wraps.
        Helper helper = (data as ScrollMenuOptionHelper.Content).helper;
        List<CardOptions_View.Option> options = new List<CardOptions_View.Option>();
        options.Add(new CardOptions_View.Option( Locale.t("MENU_39"), () =>
        {
            Game.SetCurrentSelectedHelper(helper, false);
            // Set before switching so that ShouldExitScene keeps the override team the selection
            // just made.
            keepOverrideTeam = true;
            ViewController.SwitchView((this._backViewIndex == 0 ? ViewIndex.INVENTORY_HELPERSELECTION : this._backViewIndex));
        }, true));
        options.Add(new CardOptions_View.Option( Locale.t("MENU_40"), () =>
        {
            CardViewController.PopUp(helper.helperCard, CardOptions_View.cardIcon, () => { });
            
        }));

        CardOptions_View.Prompt(helper, helper.helperCard, helper.helperRune, options);
    }

    protected void _RefreshList()
    {
        listPrefab.ForceTop();

        this._RenewAdapter();

        listPrefab.Refresh(this.adapter);
    }
    /// <summary>
    /// Helpers with shouldShowHelper false are dropped, then the rest are sorted and filtered. For
    /// example, 5 helpers with 2 hidden give 3 sorted entries before filtering. The title button
    /// label is updated to match the sort.
    /// </summary>
    private void _RenewAdapter(bool saveFilter = true)
    {
        titleBar.SetButtonTitle(Common.GetSortingTypeName(this._sortType));

        var list = new List<Helper>();
        for (int i = 0; i < this._helpers.Count; i++)
        {
            if (this._helpers[i].shouldShowHelper)
            {
                list.Add(this._helpers[i]);
            }
        }

        list = Game.SortHelpers(list, this._sortType);

       
        this.adapter = new ListViewAdapter();
        foreach (Helper helper in Game.GetFilteredHelper(list))
        {
            adapter.Add(new ScrollMenuOptionHelper.Content(helper, this._sortType, ViewType.NORMAL));
        }
        if (saveFilter)
        {
            // The active filters are saved to runtime data and to PlayerPrefs, so the choice
            // persists across sessions.
            Game.SetHelperFilterType(InventoryFilter.GetFilters());

            PlayerPrefs.SetInt("RUNTIME_DATA_HELPER_FILTER_TYPE", (int)Game.runtimeData.helperFilterType);
            PlayerPrefs.Save();
        }
       
    }
    private List<SortingOptions.Option> _CreateSortingOptions()
    {
        var options = new List<SortingOptions.Option>();

        foreach (SortType sortType in this._availableSortType)
        {
            // The local copy gives each option's callback its own sort type to assign.
            SortType tempSortType = sortType;
            options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () =>
                {
                    this._sortType = tempSortType;
                    this.listPrefab.ForceTop();
                    this._RefreshList();
                }
            ));
        }

        return options;
    }

    public override float OnExit()
    {
        // This undoes the HELPER lock set on entry, so other screens get the filter unlocked.
        FilterObject._instance.SetLockType(FilterObject.LockType.NOTINIT);

        return base.OnExit();
    }

    public override bool ShouldExitScene()
    {
        if (Arrow.instance != null)
        {
            Arrow.instance.Kill();
        }

        // The override team is reset unless a helper was chosen or a refine or ultimate-evolve
        // floor is being entered. ShouldEnterScene cleared those floor flags on entry.
        if (!keepOverrideTeam && !Game.runtimeData.isEnteringRefineFloor && !Game.runtimeData.isEnteringUltimateEvolveFloor)
        {
            Game.ResetOverrideTeam();
        }
        
        return base.ShouldExitScene();
    }

    public override void RightPressed()
    {
        // Jump to friend select and back to budo tournament
       
        _viewData.backViewIndex = ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET;
        // _viewData is the object received in Setup, so its parameters go along to the invite view
        // with the new back index.
        ViewController.SwitchView(ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE, _viewData); ;
        base.RightPressed();
    }
}
