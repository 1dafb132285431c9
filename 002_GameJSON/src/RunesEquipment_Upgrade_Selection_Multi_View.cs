/*
 * Lets the player pick several runes from the inventory as furnace materials and sends the picks
 * back to the furnace view. Setup restores earlier picks from runtime data into a fixed set of
 * slots, or starts with two empty slots. ShouldEnterScene sorts the inventory, builds the
 * candidate list and, when nothing qualifies, shows a dialog that leads back to the furnace. After
 * each pick, every visible icon is re-evaluated against the shared slot array. Confirming writes
 * the slots to runtime data and to the view data, while going back returns only the target monster
 * card.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class RunesEquipment_Upgrade_Selection_Multi_View : Runes_Selection_View
{
    /// <summary>
    /// Static, so the grid's scroll position survives when this view is created again.
    /// </summary>
    private static float _storedPosition = 0;

    /// <summary>
    /// Earlier picks passed in through the view data; it is an empty list when none were given.
    /// </summary>
    private List<int> _currRuneChoice;
    private Card monsterCard;
    public TextContent exp_TC;
    public TextContent gold_TC;

    public RunesEquipment_Upgrade_Selection_Multi_View()
    {
    }

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    /// <summary>
    /// True once every slot holds a rune id above zero, for example {5, 9}; {5, 0} is false.
    /// </summary>
    private bool isSelectedAll
    {
        get
        {
            for (int i = 0; i < _runeslist.Length; ++i)
            {
                if (_runeslist[i] <= 0)
                    return false;
            }
            return true;
        }
    }

    private SortType _sortType
    {
        get
        {
            // Any stored value that is not in the available list is replaced by the first entry,
            // so with one entry the getter always yields SPECIAL_CRAFT_TYPE.
            SortType st = (SortType)Game.runtimeData.currentSortingType.runeInventoryUpgrade;
            return _availableSortType.Contains(st) ? st : _availableSortType[0];
        }

        set
        {
            Game.runtimeData.currentSortingType.runeInventoryUpgrade = (int)value;
        }
    }

    private SortType _lastSortType
    {
        get
        {
            SortType st = (SortType)Game.runtimeData.currentSortingType.lastRuneInventory_Upgrade;
            return _availableSortType.Contains(st) ? st : _availableSortType[0];
        }

        set
        {
            // A SKILL sort is never written back as the last sort type.
            if (value != SortType.SKILL)
            {
                Game.runtimeData.currentSortingType.lastRuneInventory_Upgrade = (int)value;
            }
        }
    }

    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.SPECIAL_CRAFT_TYPE
    };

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
        return false;
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _titleName = Locale.t("LABEL_32");
        _rightBtnName = Locale.t("LABEL_OK");
        _scrollAreaRect = new Rect(15, 260, 625, 490);
        _isMultiSelect = true;
        // Each slot holds a rune id, and zero marks an empty slot.
        _currRuneChoice = (data.paramObject<List<int>>("currRuneChoice") != null) ? data.paramObject<List<int>>("currRuneChoice") : new List<int>();
        monsterCard = (data.paramObject(KEY_TARGET_SLOT) != null) ? data.paramObject<TeamSlot>(KEY_TARGET_SLOT).card : null;

        // Earlier materials keep their slot count; otherwise the player starts with two empty
        // slots.
        if (Game.runtimeData.idForRuneFurnaceMaterials.Count > 0)
        {
            _runeslist = Game.runtimeData.idForRuneFurnaceMaterials.ToArray();
        }
        else
        {
            _runeslist = new int[2];
        }
    }

    public override bool ShouldEnterScene()
    {
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP);
        // An empty filtered inventory triggers one re-sort with NEW_GET before the candidate list
        // is checked.
        if(Game.GetFilteredRuneInventory().Count <= 0)
        {
            _sortType = SortType.NEW_GET;
            Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP);
        }

        // With no eligible rune the view is not entered, and the dialog's only button returns to
        // the furnace.
        if (_CreateDataCardList().Count <= 0)
        {
            DialogBuilder db = new DialogBuilder();
            db.SetMessage(Locale.t("DIALOG_443"));
            db.AddButton(Locale.t("LABEL_BACK"), () =>
            {
                ViewController.SwitchView(ViewIndex.RUNES_EQUIPMENT_FURNACE);
            });
            db.Show();
            return false;
        }
        SetUpSubTitle();
        return base.ShouldEnterScene();
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP);
        List<DataCardIcon> list = new List<DataCardIcon>();
        // Sorting runs on every rebuild, and the title button shows the sort in use, which is then
        // recorded as the last sort.
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        _lastSortType = _sortType;
        foreach (Rune rune in Game.GetFilteredRuneInventory())
        {
            // Only runes with specialCraftType 2 qualify, and for the RUNE_ESSENCE_RARE_3 target a
            // rune also needs more than one star.
            if (Game.runtimeData.targetRuneFuranceRare != RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_3 || rune.star > 1)
            {
                if (rune.specialCraftType == 2)
                {
                    list.Add(new DataCardIcon(rune));
                }
            }

        }
        return list;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {//Initialize the item
        base.OnItemInit(data, prefab);

        _InitItemState(data, prefab);
        prefab.ShowSkillIcon(RuneInventoryFilter.showSkillIcon);
    }

    private void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;

        if (data.type == DataCardIcon.Type.INVENTORY_RUNES)
        {
            // A picked rune shows its 1-based slot number: a rune in slot 0 shows "1". It stays
            // selectable so it can be picked off again.
            if (_runeslist.Contains(data.rune.runeId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(true);
                prefab.addOn.topText_TC.gameObject.SetActive(true);
                prefab.addOn.topText_TC.Text = (_runeslist.GetIndexOf(data.rune.runeId) + 1) + "";
                prefab.Dim(true);
                prefab.canSelect = true;
            }
            //Already full
            else if (isSelectedAll)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Dim(true);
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
                int id = 0;
                // The last filled slot gives the reference rune. With {7, 0}, id is 7, and runes
                // whose feverId differs from rune 7's are locked.
                for (int i = 0; i < _runeslist.Length; i++)
                {
                    if (_runeslist[i] > 0)
                    {
                        id = _runeslist[i];
                    }
                }
                // While every slot is empty, any rune may be picked.
                if (id > 0)
                {
                    int targetFeverId = Game.runtimeData.user.runesInventory.GetRune(id).feverId;
                    int feverId = data.rune.feverId;
                    if (targetFeverId != feverId)
                    {
                        prefab.addOn.midText_TC.gameObject.SetActive(false);
                        prefab.addOn.selected_GO.SetActive(false);
                        prefab.addOn.topText_TC.gameObject.SetActive(false);
                        prefab.Dim(true);
                        prefab.Transparent(true);
                        prefab.canSelect = false;
                    }
                }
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

    /// <summary>
    /// One pick can fill the last slot or set the feverId, which changes which other icons may be
    /// picked, so every available item is evaluated again.
    /// </summary>
    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        var list = gridPrefab.GetAvailableItems();
        foreach (var item in list)
        {
            DataCardIcon dataTemp = (DataCardIcon)item.Key;

            GridViewDataCardIcon prefabTemp = (GridViewDataCardIcon)item.Value;

            _InitItemState(dataTemp, prefabTemp);
        }
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // A single pick fills only slot 0 and confirms at once.
        if (data.rune != null)
        {
            _runeslist[0] = data.rune.runeId;
        }
        RightPressed();
    }

    #region " Input Handler "

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Going back carries only the target monster card, so the furnace does not receive the
        // current picks.
        viewData.setParamObject(KEY_TARGET_SLOT, new TeamSlot(0, monsterCard));
        ViewController.SwitchView(ViewIndex.RUNES_EQUIPMENT_FURNACE, viewData);

        base.BackPressed();
    }

    public override void RightPressed()
    {
        // The slots are saved both in runtime data and as currRuneChoice, and the material type is
        // set to rune.
        Game.runtimeData.idForRuneFurnaceMaterials = _runeslist.ToList();
        Game.runtimeData.runeFuranceMaterialType = RunesFurnaceViewMaterialType.RUNE;
        viewData.setParamObject("currRuneChoice", _runeslist.ToList());
        viewData.setParamObject(KEY_TARGET_SLOT, new TeamSlot(0, monsterCard));
        ViewController.SwitchView(ViewIndex.RUNES_EQUIPMENT_FURNACE, viewData);
    }
    #endregion

    public void SetUpSubTitle()
    {
        // Creates the capacity label under the title bar, so it must run before UpdateSubTitle.
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250, -85, -30));
        UpdateSubTitle();

    }
    public void UpdateSubTitle()
    {
        // Shows the rune inventory as current/max capacity.
        _titleSize.Setup(Game.runtimeData.user.runesInventory.currentCapacity + "/" + Game.runtimeData.user.runesInventory.maxCapacity, "box", false);
    }
}
