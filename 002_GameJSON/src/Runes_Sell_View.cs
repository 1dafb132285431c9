/*
 * Sell screen for runes. The player marks up to as many runes as _runeslist has slots (20 by
 * default), sees the total coin value and confirms a sale. Each tap goes through the base class's
 * _SelectCard; then _MultiSelected redraws every visible icon with _InitItemState, and
 * _UpdateInformation recomputes the price and the button state. The sort order is read from and
 * written to Game.runtimeData, so it persists between visits. A pending selection can be passed in
 * through view data under KEY_TEMPORARY_RUNES. After a successful sale the slots are cleared and
 * the grid, capacity subtitle and totals are rebuilt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
public class Runes_Sell_View : Runes_Selection_View
{

    public TextContent sellPrice_TC;

    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.NEW_GET,
        SortType.MODE,
        SortType.ATTRIBUTE,
        SortType.RACE,
        SortType.RARITY,
        SortType.SELL_COIN,
        SortType.SPECIAL_CRAFT_TYPE

    };

    #region implements methods
    /// <summary>
    /// Static, so the stored scroll position outlives each instance of this view and is shared by
    /// all of them.
    /// </summary>
    static float _storedPosition = 0;

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }
    public override float GetStoredPosition()
    {
        return _storedPosition;
    }
    #endregion


    /// <summary>
    /// True only when every slot holds an id, so with 20 slots it means 20 runes are picked. It is
    /// used to lock the remaining icons.
    /// </summary>
    bool isSelectedAll
    {
        get
        {
            for (int i = 0; i < _runeslist.Length; i++)
            {
                if (_runeslist[i] <= 0)
                    return false;
            }
            return true;
        }
    }

    SortType _sortType
    {
        get
        {
            var type = (SortType)Game.runtimeData.currentSortingType.runeSell;
            // A stored value that is not in the list falls back to the first entry, NEW_GET.
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.runeSell = (int)value;
        }
    }
    SortType _lastSortType
    {
        get
        {
            var type = (SortType)Game.runtimeData.currentSortingType.lastRuneInventory;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }
        set
        {
            // SKILL is never stored as the previous sort; the earlier stored value is kept
            // instead.
            if (value == SortType.SKILL)
                return;
            Game.runtimeData.currentSortingType.lastRuneInventory = (int)value;
        }
    }

    protected override List<SortType> _GetAvailableSortType()
    {
        return _availableSortType;
    }
    protected override SortType _GetCurrentSortType()
    {
        return _sortType;
    }
    protected override void _SetAvailableSortType(SortType sortType)
    {
        _sortType = sortType;
    }


    protected override bool _ShowFilter()
    {
        return true;
    }

    #region implements APIs

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("LABEL_998");      //sell
        _rightBtnName = Locale.t("LABEL_493");
        _scrollAreaRect = new Rect(15, 260, 625, 490);
        _isMultiSelect = true;

        // A passed-in array is used as is, so its length sets the selection limit; otherwise the
        // view starts with 20 empty slots.
        if (data.containsParamWithKey(KEY_TEMPORARY_RUNES))
            _runeslist = data.paramObject<int[]>(KEY_TEMPORARY_RUNES);
        else
        {
            _runeslist = new int[20];
            for (int i = 0; i < _runeslist.Length; i++)
                _runeslist[i] = 0;
        }

    }

    public override bool ShouldEnterScene()
    {
        // Sorts first, then refuses entry with a dialog leading back to the rune tab list when the
        // filtered inventory holds no runes.
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.SELL);

        List<Rune> runeInventory = Game.GetFilteredRuneInventory();
        if (runeInventory.Count <= 0)
        {
            var d = new DialogBuilder();
            d.SetMessage(Locale.t("LABEL_1024"));
            d.AddButton(Locale.t("LABEL_BACK"), () => { ViewController.SwitchView(ViewIndex.RUNES_TAB_LIST); });
            d.Show();
            return false;
        }

        SetUpSubTitle();
        _UpdateInformation();
        return base.ShouldEnterScene();
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        var dataSource = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // _lastSortType is read before it is updated, so the sort still sees the previous type;
        // the current type then becomes the previous one for the next rebuild.
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.SELL);
        _lastSortType = _sortType;

        foreach (var rune in Game.GetFilteredRuneInventory())
        {
            dataSource.Add(new DataCardIcon(rune));
        }
        return dataSource;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);

        prefab.ShowSkillIcon(RuneInventoryFilter.showSkillIcon);
    }
    void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {

        prefab.enable = true;
        prefab.canSelect = true;

        //selected
        if (_runeslist.Contains(data.rune.runeId))
        {
            // A picked rune shows the marker and its 1-based slot number; an id in slot index 2
            // shows "3".
            prefab.addOn.selected_GO.SetActive(true);
            prefab.addOn.topText_TC.gameObject.SetActive(true);
            prefab.addOn.topText_TC.Text = (Common.GetIndexOf(_runeslist, data.rune.runeId) + 1) + "";

            prefab.Transparent(false);
            prefab.Dim(true);
        }
        else if (isSelectedAll)
        {
            // With all slots taken, unpicked icons turn transparent and unselectable. OnIconTapped
            // then skips _SelectCard for them, while picked icons can still be tapped to remove
            // them.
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
        // Every visible icon is redrawn, because one tap can shift the other slot numbers and
        // change the full state.
        var items = gridPrefab.GetAvailableItems();
        foreach (var item in items)
        {
            var dataOption = (DataCardIcon)item.Key;
            var prefabOption = (GridViewDataCardIcon)(object)item.Value;
            _InitItemState(dataOption, prefabOption);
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
        // Resets the shared skill-icon flag so it does not carry over to the next screen.
        RuneInventoryFilter.showSkillIcon = false;
        return base.OnExit();
    }
    /// <summary>
    /// Counts filled slots and sums their sellCoin from the user's rune inventory. Two picked runes
    /// worth 100 and 250 give 350, and the button title gains "(2)". With no picks the button is
    /// blocked and shows its plain title.
    /// </summary>
    void _UpdateInformation()
    {
        int runesAmount = 0;
        int sellPrice = 0;
        for (int i = 0; i < _runeslist.Length; i++)
        {
            if (_runeslist[i] > 0)
            {
                runesAmount++;
                sellPrice += Game.runtimeData.user.runesInventory.GetRune(_runeslist[i]).sellCoin;
            }
        }
        sellPrice_TC.Text = Common.number(sellPrice) + "";
        if (runesAmount > 0)
        {
            menuBtn_R.IsBlocked = false;
            menuBtn_R.title_TC.Text = Locale.t("LABEL_493") + " (" + runesAmount + ")";
        }

        else
        {
            menuBtn_R.IsBlocked = true;
            menuBtn_R.title_TC.Text = Locale.t("LABEL_493");
        }


    }
    /// <summary>
    /// Setup always turns on multi-select, so OnIconTapped never routes taps here; the method has
    /// no body.
    /// </summary>
    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Returns to the view that opened this one, or to the rune tab list when none was
        // recorded.
        ViewController.SwitchView((viewData.backViewIndex == ViewIndex.INVALID) ? ViewIndex.RUNES_TAB_LIST : viewData.backViewIndex);
        base.BackPressed();
    }

    public override void RightPressed()
    {
        var d = new DialogBuilder();
        // Only ids above zero count as picks; empty slots are left out of the title count.
        int selectedCount = _runeslist.Where(id => id > 0).ToList().Count;
        d.SetTitle(Locale.t("LABEL_1020", "@num", selectedCount));

        bool rare = false;

        var runes = new List<Rune>();
        for (int i = 0; i < (_runeslist.Length); i++)
        {
            if (_runeslist[i] > 0)
            {
                Rune r = Game.runtimeData.user.runesInventory.GetRune(_runeslist[i]);
                runes.Add(r);

                // Runes at or above the rare-warning star threshold appear as non-interactive
                // icons inside the confirmation dialog and turn on the warning message.
                if (r.star >= Core.Config.MIN_RARE_WARNING_RUNE_ESSENCE)
                {
                    RuneIcon avatarIcon = RuneIcon.Create(r);
                    avatarIcon.enable = false;

                    d.AddSubView(avatarIcon.gameObject);
                }
                if (r.star >= Core.Config.MIN_RARE_WARNING_RUNE_ESSENCE && !rare)
                {
                    rare = true;
                }
            }
        }
        if (rare) d.SetMessage(Locale.t("LABEL_1021"));


        d.AddButton(Locale.t("LABEL_OK"), delegate
        {
            // Everything inside this callback runs after the sale. The slots are replaced with 20
            // fresh zeros and the inventory is re-sorted. If no runes remain, the view switches to
            // a dialog leading back to the rune tab list.
            Game.SellRunes(runes.ToArray(), delegate
            {
                _runeslist = new int[20];
                for (int i = 0; i < _runeslist.Length; i++)
                    _runeslist[i] = 0;

                AudioController.sfx.Play(TOS.SfxId.SOLD);
                Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.SELL, true);

                List<Rune> runeInventory = Game.GetFilteredRuneInventory();
                if (runeInventory.Count <= 0)
                {
                    ViewController.SwitchView(() =>
                    {
                        var d2 = new DialogBuilder();
                        d2.SetMessage(Locale.t("LABEL_1024"));
                        d2.AddButton(Locale.t("LABEL_BACK"), () => { ViewController.SwitchView(ViewIndex.RUNES_TAB_LIST); });
                        d2.Show();
                    });
                }
                // The grid, capacity subtitle and totals are rebuilt so the sold runes and the
                // cleared selection show at once.
                _RefreshList();

                _UpdateSubTitle();
                _UpdateInformation();

            });

        });

        d.AddButton(Locale.t("LABEL_CANCEL"), null);
        d.Show();


        // The message text is tinted only when a rare rune is in the sale and the dialog has a
        // message object.
        if ((PopUpDialog.instance.message_TM != null) && rare)
        {
            PopUpDialog.instance.message_TM.GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
        }
    }

    #endregion

    #region implements__main on scene Entered
    /// <summary>
    /// Loads the title-bar size widget at a fixed offset under the title bar, then fills it with
    /// capacity text.
    /// </summary>
    public void SetUpSubTitle()
    {
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(
            ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab,
            titleBar.transform,
            new Vector3(-250, -85, -30));
        _UpdateSubTitle();
    }
    public void _UpdateSubTitle()
    {
        // Shows the current and maximum rune capacity, such as "45/200"; it is re-run after a sale
        // so the count drops.
        _titleSize.Setup(
            Game.runtimeData.user.runesInventory.currentCapacity + "/" +
            Game.runtimeData.user.runesInventory.maxCapacity, "box", false);
    }
    #endregion

}
