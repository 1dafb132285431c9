/*
 * Multi-select screen for selling rune essences. The selection lives in _runeslist, a fixed-size
 * array of essence ids where 0 or less marks a free slot. It is taken from KEY_TEMPORARY_RUNES
 * when present, otherwise 20 empty slots. ShouldEnterScene sorts and filters the essence inventory
 * and refuses entry with a dialog when nothing is left. Each selection change re-styles the
 * visible icons through _InitItemState and recomputes the count and coin total in
 * _UpdateInformation. RightPressed confirms, warns about high-rarity essences, sells, then clears
 * and refreshes everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TOS;
using static Core;
using ResourcesManager;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RunesEssence_Sell_View : Runes_Selection_View
{
    /// <summary>
    /// Static, so the scroll position outlives any single instance of this view.
    /// </summary>
    private static float _storedPosition = 0;

    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.NEW_GET,
        SortType.RARITY,
        SortType.SELL_COIN
    };

    public TextContent sellPrice_TC;

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    /// <summary>
    /// True only when no slot holds 0 or less, that is, no room for another pick. With 20 slots,
    /// the twentieth id makes it true.
    /// </summary>
    private bool isSelectedAll
    {
        get
        {
            for (int i = 0; i < _runeslist.Length; i++)
            {
                if (_runeslist[i] <= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
	
	private SortType _sortType
	{
		get
		{
			// The stored int is read back as a SortType. Any value outside the three allowed types
			// falls back to NEW_GET, the first in the list.
			var sortType = (SortType)Game.runtimeData.currentSortingType.essenceSell;
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
        set
        {
            Game.runtimeData.currentSortingType.essenceSell = (int)value;
        }
	}
	
	private SortType _lastSortType
	{
		get
		{
			var sortType = (SortType)Game.runtimeData.currentSortingType.lastEssenceInventory;
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
        set
        {
			// SKILL is never recorded as the last sort type.
			if (value != SortType.SKILL) {
            	Game.runtimeData.currentSortingType.lastEssenceInventory = (int)value;
			}
        }
	}

	protected override List<SortType> _GetAvailableSortType ()
	{
		return _availableSortType;
	}

	protected override SortType _GetCurrentSortType ()
	{
		return _sortType;
	}

	protected override void _SetAvailableSortType (SortType sortType)
	{
		_sortType = sortType;
	}

	protected override bool _ShowFilter()
	{
		return true;
	}

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
		_titleName = Locale.t ("LABEL_999");
		_rightBtnName = Locale.t ("LABEL_493");
		// Moves the grid down from the base rect, top 210 to 260, and shortens it from 550 to 490.
		_scrollAreaRect = new Rect(15, 260, 625, 490);
        _isMultiSelect = true;

        if (data.containsParamWithKey(KEY_TEMPORARY_RUNES))
        {
            _runeslist = data.paramObject<int[]>(KEY_TEMPORARY_RUNES);
        }
        else
        {
            // Twenty slots cap a single sale at twenty essences.
            _runeslist = new int[20];
            for (int i = 0; i < _runeslist.Length; i++)
            {
                _runeslist[i] = 0;
            }
        }
    }
	
	public override bool ShouldEnterScene ()
	{
		// Sorting first makes the filtered inventory current before the emptiness check. An empty
		// result shows a dialog whose button returns to the essence tab list.
		Game.SortRuneEssenceInventory(_sortType, _lastSortType, SortCardsFor.SELL, false);
		if (Game.GetFilteredRuneEssenceInventory().Count <= 0) {
			DialogBuilder builder = new DialogBuilder ();
			builder.SetMessage (Locale.t ("LABEL_1025"));
			builder.AddButton (Locale.t ("LABEL_BACK"), () => {
				ViewController.SwitchView(ViewIndex.RUNES_ESSENCE_TAB_LIST);
			});
			builder.Show ();
			return false;
		}

		// Runs only once entry is allowed, so the subtitle and the sell button reflect a preloaded
		// selection.
		SetUpSubTitle ();
        _UpdateInformation();
        return base.ShouldEnterScene ();
	}

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        var list = new List<DataCardIcon>();
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

		// Sorts with the previous last type, then records the current type as last for the next
		// sort.
		Game.SortRuneEssenceInventory(_sortType, _lastSortType, SortCardsFor.SELL, false);
		_lastSortType = _sortType;

		foreach ( RuneEssence essence in Game.GetFilteredRuneEssenceInventory() ) {
            list.Add(new DataCardIcon(essence));
        }
        return list;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);
        prefab.ShowSkillIcon(RuneInventoryFilter.showSkillIcon);
    }

    private void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;

        // A selected icon shows its 1-based slot, for example "1" for the id in slot 0, and is
        // dimmed rather than made transparent.
        if (_runeslist.Contains(data.essence.runeEssenceId))
        {
            prefab.addOn.selected_GO.SetActive(true);
            prefab.addOn.topText_TC.gameObject.SetActive(true);
            prefab.addOn.topText_TC.Text = (_runeslist.GetIndexOf(data.essence.runeEssenceId) + 1) + "";
            prefab.Transparent(false);
            prefab.Dim(true);
        }
        else if (isSelectedAll)
        {
            prefab.addOn.selected_GO.SetActive(false);
            prefab.addOn.topText_TC.gameObject.SetActive(false);
            prefab.canSelect = false;
            prefab.Dim(false);
            prefab.Transparent(true);
        }
        else
        {
            prefab.addOn.selected_GO.SetActive(false);
            prefab.addOn.topText_TC.gameObject.SetActive(false);
            prefab.Transparent(false);
            prefab.Dim(false);
        }
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // Re-styles every item the grid reports as available, not just the tapped one. Filling or
        // freeing the last slot flips all the others between selectable and blocked.
        Dictionary<object, GridOption> availableItems = gridPrefab.GetAvailableItems();
        foreach (var item in availableItems)
        {
            DataCardIcon newData = (DataCardIcon)item.Key;
            GridViewDataCardIcon newPrefab = (GridViewDataCardIcon)item.Value;
            _InitItemState(newData, newPrefab);
        }
        _UpdateInformation();
    }

    public override float OnEnter()
    {
        // Blocked on entry unless at least one slot holds an id; _UpdateInformation keeps it in step.
        menuBtn_R.IsBlocked = !_runeslist.Any(id => id > 0);
        return base.OnEnter();
    }

    public override float OnExit()
    {
        // Clears the shared skill-icon flag so the next screen does not inherit it.
        RuneInventoryFilter.showSkillIcon = false;
        return base.OnExit();
    }

    void _ClearRunesList()
    {
        for (int i = 0; i < _runeslist.Length; i++)
        {
            _runeslist[i] = 0;
        }
    }

    /// <summary>
    /// Counts the filled slots and sums their sellCoin. For example, ids in two slots worth 100 and
    /// 250 give a price of 350 and the button text "(2)". With none, the button is blocked and
    /// shows no count.
    /// </summary>
    void _UpdateInformation()
    {
        int count = 0;
        int sellCoins = 0;
		for (int i = 0; i < _runeslist.Length; i++) {
			if (_runeslist [i] > 0) {
				count++;
				var essence = Game.runtimeData.user.runesEssenceInventory.getRuneEssenseById (_runeslist [i]);
				sellCoins += essence.sellCoin;
			}
		}
        sellPrice_TC.Text = Common.number(sellCoins);
        if (count > 0)
        {
            menuBtn_R.IsBlocked = false;
            menuBtn_R.title_TC.Text = Locale.t("LABEL_493") + " (" + count + ")";
        }
        else
        {
            menuBtn_R.IsBlocked = true;
            menuBtn_R.title_TC.Text = Locale.t("LABEL_493");
        }
    }

    /// <summary>
    /// Left empty: this screen always runs in multi-select mode.
    /// </summary>
    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {

    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.RUNES_ESSENCE_TAB_LIST);
        base.BackPressed();
    }

    public override void RightPressed()
    {
        DialogBuilder builder = new DialogBuilder();
        // Only filled slots count toward the number in the dialog title.
        int count = _runeslist.Where(id => id > 0).ToList().Count;
		builder.SetTitle(Locale.t("LABEL_1022", "@num", count));
        bool isWarning = false;
        List<RuneEssence> essences = new List<RuneEssence>();
        for (int i = 0; i < _runeslist.Length; i++)
        {
            if (_runeslist[i] > 0)
            {
                var essence = Game.runtimeData.user.runesEssenceInventory.getRuneEssenseById(_runeslist[i]);
                essences.Add(essence);

                // Each essence at or above the warning rarity adds a disabled icon to the dialog.
                // The first one also turns on the warning message.
                if (essence.rare >= Core.Config.MIN_RARE_WARNING_RUNE_ESSENCE)
                {
                    EssenceIcon essenceIcon = EssenceIcon.Create(essence);
                    essenceIcon.enable = false;
                    builder.AddSubView(essenceIcon.gameObject);
                }

                if (essence.rare >= Core.Config.MIN_RARE_WARNING_RUNE_ESSENCE && !isWarning)
                {
                    isWarning = true;
                }
            }
        }

        if (isWarning)
        {
            builder.SetMessage(Locale.t("LABEL_1023"));
        }

        builder.AddButton(Locale.t("LABEL_OK"), () =>
        {
            // The sale callback re-sorts with the last argument set to true. If the inventory is
            // now empty, it switches views with a dialog back to the tab list. Either way it then
            // clears the slots, rebuilds the grid and refreshes the subtitle and totals.
            Game.SellEssences(essences.ToArray(), () =>
            {
                AudioController.sfx.Play(SfxId.SOLD);
                Game.SortRuneEssenceInventory(_sortType, _lastSortType, SortCardsFor.SELL, true);
		        if ( Game.GetFilteredRuneEssenceInventory().Count <= 0 ) {
			        ViewController.SwitchView(() => {
				        DialogBuilder dBuilder = new DialogBuilder ();
				        dBuilder.SetMessage (Locale.t ("LABEL_1025"));
				        dBuilder.AddButton (Locale.t ("LABEL_BACK"), () => {
					        ViewController.SwitchView(ViewIndex.RUNES_ESSENCE_TAB_LIST);
				        });
				        dBuilder.Show ();
			        });
		        }
                _ClearRunesList();
                _RefreshList();
                _UpdateSubTitle();
                _UpdateInformation();
            });
        });
        builder.AddButton(Locale.t("LABEL_CANCEL"));
        builder.Show();

        // Applied after Show, and only when warning, turning the message text to the red beating
        // material.
        if (PopUpDialog.instance.message_TM != null && isWarning)
        {
            PopUpDialog.instance.message_TM.GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
        }
    }

    public void SetUpSubTitle()
    {
        // Loads the capacity widget under the title bar at a fixed offset. The base
        // OnExitDidFinish reparents it back under this view.
        _titleSize = PrefabLoader.Load<MenuTitleBarSize>(PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250.0f, -85.0f, -30.0f));
        _UpdateSubTitle();
    }

    public void _UpdateSubTitle()
    {
        // Shows essence capacity as current over max, for example "180/200".
        _titleSize.Setup(Game.runtimeData.user.runesEssenceInventory.currentCapacity + "/" + Game.runtimeData.user.runesEssenceInventory.maxCapacity, "box");
    }
}
