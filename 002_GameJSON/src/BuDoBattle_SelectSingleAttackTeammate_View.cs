/*
 * Lets the player fill or clear one team slot. The screen lists a remove entry followed by the
 * sorted, filtered inventory. Setup reads the working team list, the target TeamSlot and an
 * optional last-of-team flag from view data. Each refresh rebuilds the list through _RenewAdapter,
 * and OnItemInit decides whether each card can be picked, based on deck membership and remaining
 * team cost. A valid pick writes into the shared TeamSlot and switches back to the previous view,
 * or to team select, passing the teams and the slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuDoBattle_SelectSingleAttackTeammate_View : BuDoBattle_Inventory_Selection_View
{

	public BuDoBattle_SelectSingleAttackTeammate_View()
    {
    }

    private List<Team> _temporaryTeams;
    /// <summary>
    /// Static, so every instance of this view shares one scroll position and returning to the
    /// screen restores it.
    /// </summary>
    private static float _storedPosition = 0;

    private TeamSlot		_teamSlot;
	private ViewIndex		_backViewIndex;

	private List<SortType> _availableSortType = new List<SortType>(){ SortType.NEW_GET, SortType.FAVOUR,
		SortType.ATTRIBUTE, SortType.HP, SortType.ATTACK, SortType.RECOVER, SortType.RACE, SortType.SIZE, SortType.RARITY};

	/// <summary>
	/// Reads the team sort type from runtime data and falls back to the first entry, NEW_GET, when
	/// the stored type is not in the list. The setter writes back, so the choice persists.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			SortType ret = (SortType)Game.runtimeData.currentSortingType.team;
			return _availableSortType.Contains(ret) ? ret : _availableSortType[0];
		}
		set
		{
			Game.runtimeData.currentSortingType.team = (int)value;
		}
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

    protected override void _SetAvailableSortType( SortType sortType )
    {
        _sortType = sortType;
    }

    /// <summary>
    /// Stays null when the key is absent, and then the remove guard in _SingleSelected does not
    /// fire, because null == true is false.
    /// </summary>
    private System.Nullable<bool> _lastOfTeam;

    public override void SetStoredPosition(float i) { _storedPosition = i; }
    public override float GetStoredPosition() { return _storedPosition; }
    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
		_temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
		_teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
        _lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");

        _backViewIndex = data.backViewIndex;
        _titleName = Locale.t("MENU_32");
        _scrollAreaRect = new Rect(15f, 260f, 625f, 690f);

        Game.runtimeData.selectionGridView = new SelectionGridView( false, 0 );
    }

    public override void WillEnter()
    {
        //Show current status
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250f,-85f, -30f));
		// Shows the current team's total cost against the user's team size for the team at
		// uiTeamIndex.
		_titleSize.Setup(_temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost + "/" + Game.runtimeData.user.teamSize, "teamIcon");
        base.WillEnter();
    }
	
    public override float OnEnter()
    {
        FilterObject._instance.ShowResultOnly(InventoryFilter.FilterType.None);
        return base.OnEnter();
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        List<DataCardIcon> ret = new List<DataCardIcon>();

        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        // The remove entry always sits first, ahead of every inventory card.
        ret.Add(new DataCardIcon(DataCardIcon.Type.REMOVE));

        Game.SortInventory(_sortType, SortCardsFor.SET_TEAM_SPECIFIC_MONSTER);
        foreach (Card r_card in Game.GetFilteredInventory())
            ret.Add(new DataCardIcon(r_card));

        return ret;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        prefab.enable = true;
        prefab.canSelect = true;

        // Cost freed by replacing the slot's current card, or 0 if the slot is empty. For example,
        // with teamSize 100, totalCost 95, a candidate of size 12 and a slotted card of size 8,
        // the result is 100-95-12+8 = 1, so the card is selectable. With an empty slot the result
        // is -7, and the card is marked as over the limit.
        int sizeToBeReplaced = _teamSlot.card == null ? 0 : _teamSlot.card.size;

        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            // The deck check runs before the cost check, so a card already in the team gets the
            // in-team label and never the over-cost one.
            if (_temporaryTeams[Game.runtimeData.uiTeamIndex].IsInDeck(data.card.cardId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1.0f, 1.0f, 0.0f,1.0f));
                prefab.Dim(true);
                prefab.canSelect = false;
            }
            else if (Game.runtimeData.user.teamSize - _temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost - data.card.size + sizeToBeReplaced < 0)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_141"), new Color(1.0f, 0.2f, 0.2f, 1.0f));
                prefab.Transparent(true);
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
        // When the slot holds the team's last member, removal is refused with a dialog and the
        // view stays open.
        if (_lastOfTeam == true && data.type == DataCardIcon.Type.REMOVE)
        {
            var builder = new DialogBuilder();
            builder.SetMessage(Locale.t("DIALOG_20"));
            builder.AddButton(Locale.t("LABEL_OK"));
            builder.Show();
            return;
        }

        switch (data.type)
        {
            case DataCardIcon.Type.INVENTORY_CARD:
                // Cards that can't be picked open a detail popup instead of being assigned.
                if (!prefab.canSelect)
                {
                    CardViewController.PopUp(data.card, prefab, () => { });
                    return;
                }
                // The TeamSlot object is the one passed in through view data, so this assignment
                // changes it directly for the receiving view.
                _teamSlot.card = data.card;
                break;
            case DataCardIcon.Type.REMOVE:
                _teamSlot.card = null;
                break;
        }

        View.ViewData viewData = new View.ViewData();
        viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        viewData.setParamObject("KEY_TARGET_SLOT", _teamSlot);
        // A back index of NONE falls back to the team-select view.
        ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.BUDO_BATTLE_SELECT_TEAM : _backViewIndex, viewData);
    }

    protected override void _RefreshList()
	{
		_RenewAdapter();
        gridPrefab.Refresh( adapter, true );
	}

	/// <summary>
	/// Builds a fresh adapter on each refresh and gives every item OnItemInit as its init action,
	/// so selectability is worked out per item.
	/// </summary>
	protected virtual void			_RenewAdapter()
	{
		adapter = new ListViewAdapter();
		foreach( var card in CreateDataCardList())
		{
			card.SetInitAction(OnItemInit);
			adapter.Add (card);
		}
		Game.SetInvFilterType( InventoryFilter.GetFilters() );
	}

    public override void BackPressed()
    {
        AudioController.sfx.Play( TOS.SfxId.BACK_PRESS );
		    // Unlike a selection, going back passes only the teams and no target slot.
		    View.ViewData viewData = new View.ViewData();
		    viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
		    ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.BUDO_BATTLE_SELECT_TEAM : _backViewIndex, viewData);
    }

    public override float OnExit()
    {
        // Resets the filter lock to NOTINIT when leaving this view.
        FilterObject._instance.SetLockType(FilterObject.LockType.NOTINIT);
        return base.OnExit();
    }

}
