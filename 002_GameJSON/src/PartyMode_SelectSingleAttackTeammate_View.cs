/*
 * Lets the player pick one card for a single team slot, or clear that slot, from a list that
 * starts with a removal entry followed by the sorted, filtered inventory. Setup reads the
 * temporary teams, target slot, last-of-team flag and return view from the incoming view data.
 * WillEnter shows the edited team's cost against the user's team size, and OnItemInit decides per
 * card whether it can be chosen. _SingleSelected writes the choice into the passed TeamSlot object
 * and switches back with the teams and slot, while BackPressed returns with the teams only. The
 * sort choice lives in runtime data, and the scroll position lives in a static field.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyMode_SelectSingleAttackTeammate_View : PartyMode_Inventory_Selection_View
{
    private List<Team> _temporaryTeams;
    private TeamSlot _teamSlot;
    private ViewIndex _backViewIndex;
    /// <summary>
    /// Nullable, but only an explicit true blocks removal; null and false behave the same.
    /// </summary>
    private bool? _lastOfTeam;

    private List<SortType> _availableSortType = new List<SortType>()
        {
            SortType.NEW_GET,
            SortType.FAVOUR,
            SortType.ATTRIBUTE,
            SortType.HP,
            SortType.ATTACK,
            SortType.RECOVER,
            SortType.RACE,
            SortType.SIZE,
            SortType.RARITY,
        };

    /// <summary>
    /// The sort is stored as an int in runtime data. A stored value outside _availableSortType
    /// falls back to the first entry, NEW_GET.
    /// </summary>
    private SortType _sortType {
        get{
            var res = (SortType)Game.runtimeData.currentSortingType.team;
            return _availableSortType.Contains(res) ? res : _availableSortType[0];
        }
        set{ Game.runtimeData.currentSortingType.team = (int)value; }
    }


    protected override bool _ShowFilter()
    {
        return true;
    }

    protected override List<SortType> _GetAvailableSortType()
    {
        return _availableSortType;
    }

    protected override SortType _GetCurrentSortType()
    {
        return _sortType;
    }

    protected override void _SetAvailableSortType(SortType sortType) {
        this._sortType = sortType;
    }

    /// <summary>
    /// Static, so the scroll position survives across instances of this view.
    /// </summary>
    static float _storedPosition = 0;
    public override void SetStoredPosition(float i) {
        _storedPosition = i;
    }
    public override float GetStoredPosition() {
        return _storedPosition;
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        // Requires non-null data, since its parameters are read directly.
        _temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
        _teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
        _lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");
        _backViewIndex = data.backViewIndex;

        _titleName = Locale.t("MENU_32");

        _scrollAreaRect = new Rect(15f, 260f, 625f, 690f);
        Game.runtimeData.selectionGridView = new SelectionGridView();
    }

    public override void WillEnter()
    {
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>( ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab,
                                                                titleBar.transform,
                                                                new Vector3(-250f, -85f, -30f)  );
        
        
        // The title reads "totalCost/teamSize" for the team at uiTeamIndex, e.g. "18/20".
        this._titleSize.Setup(_temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost + "/" + Game.runtimeData.user.teamSize,
                              "teamIcon", false);

        base.WillEnter();
    }

    public override float OnEnter()
    {
        FilterObject._instance.ShowResultOnly(InventoryFilter.FilterType.None);

        return base.OnEnter();
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        var dataCardList = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType)); 

        // NOTE : 삭제 버튼은 공통 : 맨 앞
        dataCardList.Add(new DataCardIcon(DataCardIcon.Type.REMOVE, 0));

        // Sorting runs before the filtered inventory is fetched, so the list comes out in the
        // chosen order.
        Game.SortInventory(_sortType, SortCardsFor.SET_TEAM);

        var invList = Game.GetFilteredInventory(); 
        foreach (var card in invList)
            dataCardList.Add(new DataCardIcon(card));

        return dataCardList;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        prefab.enable = true;
        prefab.canSelect = true;

        // The card already in the slot is swapped out, so its size is credited back. With teamSize
        // 20, totalCost 18 and a slot card of size 3, a size-5 card gives 20-18-5+3=0 and can be
        // picked. A size-6 card gives -1, so it is faded, labelled and made unselectable.
        int recoup = _teamSlot.card == null ? 0 : _teamSlot.card.size;

        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            // A card already in the team's deck is dimmed with a yellow label and cannot be picked
            // again.
            if (_temporaryTeams[Game.runtimeData.uiTeamIndex].IsInDeck(data.card.cardId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1.000f, 1.000f, 0.000f));
                prefab.Dim();
                // 팀에 이미 있는 카드이면 선택 불가
                prefab.canSelect = false;
            }
            else if (Game.runtimeData.user.teamSize - _temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost - data.card.size + recoup < 0)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_141"), new Color(1.000f, 0.200f, 0.200f));
                prefab.Transparent();
                prefab.canSelect = false;
            }
            else
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.Dim(false);
                prefab.canSelect = true;
            }
        }
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
       
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // When this is the last card of the team, removal is refused with a dialog and the view
        // stays open.
        if (_lastOfTeam == true)
        {
            if(data.type == DataCardIcon.Type.REMOVE)
            {
                var dlg = new DialogBuilder();

                dlg.SetMessage(Locale.t("DIALOG_20"));
                dlg.AddButton(Locale.t("LABEL_OK"), null);

                dlg.Show();
                return;
            }
        }

        switch(data.type)
        {

            case DataCardIcon.Type.INVENTORY_CARD:
                // An unselectable card opens its detail popup instead, without changing the slot
                // or leaving the view.
                if (!prefab.canSelect)
                {
                    CardViewController.PopUp(data.card, prefab, () => { }, null);
                    return;
                }
                else
                {
                    _teamSlot.card = data.card;
                }
                break;
            case DataCardIcon.Type.REMOVE:
                _teamSlot.card = null;
                break;
        }
        View.ViewData viewData = new View.ViewData();
        viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        viewData.setParamObject("KEY_TARGET_SLOT", _teamSlot);
        // A zero back index falls back to the team selection view.
        ViewController.SwitchView( _backViewIndex == 0 ? ViewIndex.PARTY_MODE_SELECT_TEAM
                                                       : _backViewIndex, viewData);
    }

    protected override void _RefreshList()
    {
        _RenewAdapter();

        gridPrefab.Refresh(adapter);
    }

    /// <summary>
    /// Rebuilds the adapter from the base list builder. Each item gets OnItemInit as its init
    /// action, so selectability is recomputed on refresh. The current filters are applied
    /// afterwards.
    /// </summary>
    protected virtual void _RenewAdapter()
    {
        adapter = new ListViewAdapter();
        foreach (var data in CreateDataCardList())
        {
            DataCardIcon d = data;
            d.SetInitAction(OnItemInit);
            adapter.Add(d);
        }
        Game.SetInvFilterType(InventoryFilter.GetFilters());
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Unlike a selection, only the teams are passed back, not the slot.
        View.ViewData viewData = new View.ViewData();
        viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        ViewController.SwitchView( _backViewIndex == 0 ? ViewIndex.PARTY_MODE_SELECT_TEAM
                                                       : _backViewIndex, viewData);
    }

    public override float OnExit()
    {
        // Resets the filter lock before leaving.
        FilterObject._instance.SetLockType(FilterObject.LockType.NOTINIT);
        return base.OnExit();
    }
}
