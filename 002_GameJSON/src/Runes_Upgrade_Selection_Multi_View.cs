/*
 * Material picker for the rune furnace. The player marks several runes, and RightPressed writes
 * the choice to Game.runtimeData.idForRuneFurnaceMaterials before switching back to the furnace
 * view. Setup reads that same list back, so reopening the picker resumes the earlier selection,
 * while BackPressed returns without saving. Taps go through the base class's _SelectCard, then
 * _MultiSelected redraws all visible icons. Only runes with craft type 0 or 1 are offered, and for
 * one target product only those above one star.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
public class Runes_Upgrade_Selection_Multi_View : Runes_Selection_View
{
    /// <summary>
    /// Element-by-element copy of the selection as it stood at Setup. It is kept apart from
    /// _runeslist, which _SelectCard edits in place.
    /// </summary>
    private int[] _oldRunesList;
    public TextContent exp_TC;
    public TextContent gold_TC;

    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.NEW_GET,
        SortType.MODE,
        SortType.ATTRIBUTE,
        SortType.RACE,
        SortType.RARITY,
        SortType.SPECIAL_CRAFT_TYPE
    };
    #region implements methods
    /// <summary>
    /// Static per class, so this view's scroll position survives across instances and stays
    /// separate from the sell view's.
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
    /// True only when no slot is zero or less; it locks the unpicked icons once the limit is
    /// reached.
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
            var type = (SortType)Game.runtimeData.currentSortingType.runeInventoryUpgrade;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.runeInventoryUpgrade = (int)value;
        }
    }
    SortType _lastSortType
    {
        get
        {
            var type = (SortType)Game.runtimeData.currentSortingType.lastRuneInventory_Upgrade;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }
        set
        {
            // SKILL is never stored as the previous sort; the earlier stored value is kept.
            if (value == SortType.SKILL)
                return;
            Game.runtimeData.currentSortingType.lastRuneInventory_Upgrade = (int)value;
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
        _titleName = Locale.t("LABEL_32");      //Upgrade
        _rightBtnName = Locale.t("LABEL_OK");
        _scrollAreaRect = new Rect(15, 260, 625, 490);
        _isMultiSelect = true;


        // A saved selection is reused, and its length becomes the limit; otherwise the picker
        // starts with three empty slots.
        if (Game.runtimeData.idForRuneFurnaceMaterials.Count > 0)
        {
            _runeslist = Game.runtimeData.idForRuneFurnaceMaterials.ToArray();
        }

        else
        {
            _runeslist = new int[3];
        }

        _oldRunesList = new int[_runeslist.Length];
        for (int i = 0; i < _runeslist.Length; i++)
        {
            _oldRunesList[i] = _runeslist[i];
        }

    }

    public override bool ShouldEnterScene()
    {
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP);
        List<Rune> runeInventory = Game.GetFilteredRuneInventory();
        // When the filter leaves nothing, the sort type is reset to NEW_GET and the inventory is
        // re-sorted before the final check.
        if (runeInventory.Count <= 0)
        {
            _sortType = SortType.NEW_GET;
            Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP);
        }

        // The check uses the furnace filtering in _CreateDataCardList. With no eligible rune, a
        // dialog offers the way back to the furnace and entry is refused.
        if (_CreateDataCardList().Count <= 0)
        {
            var d = new DialogBuilder();
            d.SetMessage(Locale.t("DIALOG_443"));
            d.AddButton(Locale.t("LABEL_BACK"), () => { ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW); });
            d.Show();
            return false;
        }


        SetUpSubTitle();
        return base.ShouldEnterScene();
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP);
        var dataSource = new List<DataCardIcon>();

        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        _lastSortType = _sortType;

        foreach (var rune in Game.GetFilteredRuneInventory())
        {
            // With RUNE_ESSENCE_RARE_3 as the target, one-star runes are dropped: a two-star rune
            // stays and a one-star rune does not. Any other target keeps all star counts.
            if (Game.runtimeData.targetRuneFuranceRare != RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_3 || rune.star > 1)
            {
                // Only craft types 0 and 1 are listed; any other value hides the rune.
                if (rune.specialCraftType == 0 || rune.specialCraftType == 1)
                {
                    dataSource.Add(new DataCardIcon(rune));
                }
            }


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
        if (data.type == DataCardIcon.Type.INVENTORY_RUNES)
        {
            // Only rune cards are restyled; other card types keep the defaults set above. A picked
            // rune shows its 1-based slot number.
            if (_runeslist.Contains(data.rune.runeId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(true);
                prefab.addOn.topText_TC.gameObject.SetActive(true);
                prefab.addOn.topText_TC.Text = (Common.GetIndexOf(_runeslist, data.rune.runeId) + 1) + "";
                prefab.Dim(true);
                prefab.canSelect = true;
            }
            else if (isSelectedAll)
            {
                // With the selection full, unpicked runes turn transparent and unselectable, so
                // only picked runes can be tapped, which removes them.
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Transparent(true);
                prefab.canSelect = false;
            }
            else
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Dim(false);
                prefab.Transparent(false);
                prefab.canSelect = true;
            }
        }
    }

    public override float OnEnter()
    {
        return base.OnEnter();
    }

    public override float OnExit()
    {
        RuneInventoryFilter.showSkillIcon = false;
        return base.OnExit();
    }
    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // An unselectable tap also skipped _SelectCard in OnIconTapped, so nothing changed and no
        // redraw is needed.
        if (!prefab.canSelect)
            return;

        var items = gridPrefab.GetAvailableItems();
        foreach (var item in items)
        {
            var dataOption = (DataCardIcon)item.Key;
            var prefabOption = (GridViewDataCardIcon)(object)item.Value;
            _InitItemState(dataOption, prefabOption);
        }

    }
    /// <summary>
    /// Writes the rune into the first slot, replacing whatever was there, and commits the selection
    /// at once through RightPressed.
    /// </summary>
    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if (!prefab.canSelect)
            return;


        if (data.rune != null)
        {
            _runeslist[0] = data.rune.runeId;
        }
        RightPressed();
    }
    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Leaves without writing idForRuneFurnaceMaterials, so the furnace keeps its previous
        // materials.
        ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW);
        base.BackPressed();
    }

    // Selected
    public override void RightPressed()
    {
        // The saved list keeps the empty slots (zero or less) next to the picks, so Setup reads
        // back an array of the same length.
        Game.runtimeData.idForRuneFurnaceMaterials = _runeslist.ToList();
        Game.runtimeData.runeFuranceMaterialType = RunesFurnaceViewMaterialType.RUNE;

        ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW);

    }

    #endregion

    #region implements__main on scene Entered
    /// <summary>
    /// Loads the size widget under the title bar and fills it with the current and maximum
    /// capacity.
    /// </summary>
    public void SetUpSubTitle()
    {
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(
            ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab,
            titleBar.transform,
            new Vector3(-250, -85, -30));
        UpdateSubTitle();
    }
    public void UpdateSubTitle()
    {
        _titleSize.Setup(Game.runtimeData.user.runesInventory.currentCapacity + "/" + Game.runtimeData.user.runesInventory.maxCapacity, "box", false);

    }
    #endregion
}
