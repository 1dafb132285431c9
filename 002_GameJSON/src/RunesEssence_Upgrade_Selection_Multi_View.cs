/*
 * Selection screen that picks rune essences as material for the rune furnace. The slots start from
 * Game.runtimeData.idForRuneFurnaceMaterials, or three empty slots when that list is empty, and
 * are snapshotted into _oldRunesList. Only NEW_GET and RARITY are offered, and the choice is kept
 * in fields separate from the sell screen's. A single tap puts the id in slot 0 and confirms at
 * once. Confirming writes the slots back to the runtime data and returns to RUNE_FURNACE_NEW with
 * fgf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TOS;
using static Core;
using ResourcesManager;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RunesEssence_Upgrade_Selection_Multi_View : Runes_Selection_View
{
    private static float _storedPosition = 0;
    /// <summary>
    /// Copy of the slots taken in Setup, element by element, so later edits to _runeslist do not
    /// change it.
    /// </summary>
    private int[] _oldRunesList;

    public TextContent exp_TC, gold_TC;

    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.NEW_GET,
        SortType.RARITY,
    };

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }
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
			// Falls back to NEW_GET when the stored value is not one of the two allowed types.
			var sortType = (SortType)Game.runtimeData.currentSortingType.essenceInventoryUpgrade;
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
        set
        {
            Game.runtimeData.currentSortingType.essenceInventoryUpgrade = (int)value;
        }
	}
	
	private SortType _lastSortType
	{
		get
		{
			var sortType = (SortType)Game.runtimeData.currentSortingType.lastEssenceInventoryUpgrade;
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
        set
        {
			if (value != SortType.SKILL) {
            	Game.runtimeData.currentSortingType.lastEssenceInventoryUpgrade = (int)value;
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
		_titleName = Locale.t ("LABEL_32");
		_rightBtnName = Locale.t ("LABEL_OK");
		_scrollAreaRect = new Rect(15, 260, 625, 490);
        _isMultiSelect = true;
        // The array length follows the stored list. Two earlier ids give two slots, so
        // isSelectedAll becomes true as soon as both hold ids.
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
	
	public override bool ShouldEnterScene ()
	{
		Game.SortRuneEssenceInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP, false);
		if (_sortType == SortType.RECOMMAND_MERGE && Game.GetFilteredRuneEssenceInventory().Count <= 0) {
			_sortType = SortType.NEW_GET;
			Game.SortRuneEssenceInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP, false);
		}
		// Builds the list only to test for emptiness after the rarity filter. An empty list shows
		// a dialog that returns to the furnace with viewData.
		if (_CreateDataCardList ().Count <= 0) {
			DialogBuilder builder = new DialogBuilder ();
			builder.SetMessage (Locale.t ("DIALOG_443"));
			builder.AddButton (Locale.t ("LABEL_BACK"), () => {
				ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW, viewData);
			});
			builder.Show ();
			return false;
		}
		SetUpSubTitle ();
		return base.ShouldEnterScene ();
	}

    protected override List<DataCardIcon> _CreateDataCardList()
    {
		Game.SortRuneEssenceInventory(_sortType, _lastSortType, SortCardsFor.LEVEL_UP, false);

        var list = new List<DataCardIcon>();
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		_lastSortType = _sortType;
		foreach (RuneEssence essence in Game.GetFilteredRuneEssenceInventory ()) {
			// For a RUNE_ESSENCE_RARE_3 target, essences of rare 1 or lower are skipped, for
			// example rare 1 dropped and rare 2 kept.
			if (Game.runtimeData.targetRuneFuranceRare == RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_3 && essence.rare <= 1) {
				continue;
			}
			list.Add (new DataCardIcon (essence));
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

        // Only INVENTORY_ESSENCE entries are styled. Others keep enable and canSelect set to true.
        if (data.type == DataCardIcon.Type.INVENTORY_ESSENCE)
        {
            if (_runeslist.Contains(data.essence.runeEssenceId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(true);
                prefab.addOn.topText_TC.gameObject.SetActive(true);
                // The label is the 1-based slot index, so the id in slot 2 shows "3".
                prefab.addOn.topText_TC.Text = (_runeslist.GetIndexOf(data.essence.runeEssenceId) + 1) + "";
                prefab.Dim(true);
                prefab.canSelect = true;
            }
            else if (isSelectedAll)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                // With every slot full, each unselected essence turns transparent and cannot be
                // picked.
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
        // Taps on blocked icons are ignored without re-styling the grid.
        if (!prefab.canSelect)
        {
            return;
        }
        Dictionary<object, GridOption> availableItems = gridPrefab.GetAvailableItems();
        foreach (var item in availableItems)
        {
            DataCardIcon newData = (DataCardIcon)item.Key;
            GridViewDataCardIcon newPrefab = (GridViewDataCardIcon)item.Value;
            _InitItemState(newData, newPrefab);
        }
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if (!prefab.canSelect)
        {
            return;
        }
        if (data.essence != null)
        {
            // Overwrites slot 0 only, then confirms straight away through RightPressed.
            _runeslist[0] = data.essence.runeEssenceId;
        }
        RightPressed();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // Returns to the furnace with the data this view was set up with, kept in fgf by the base
        // Setup.
        ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW, fgf);
        base.BackPressed();
    }

    public override void RightPressed()
    {
        // Copies every slot into a new list, empty slots included, and marks the material as rune
        // essence before switching back.
        Game.runtimeData.idForRuneFurnaceMaterials = _runeslist.ToList();
        Game.runtimeData.runeFuranceMaterialType = RunesFurnaceViewMaterialType.RUNE_ESSENCE;
        ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW, fgf);
    }

    public void SetUpSubTitle()
    {
        _titleSize = PrefabLoader.Load<MenuTitleBarSize>(PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250.0f, -85.0f, -30.0f));
        UpdateSubTitle();
    }

    public void UpdateSubTitle()
    {
        // Shows essence capacity as current over max. It is refreshed only when SetUpSubTitle
        // runs.
        _titleSize.Setup(Game.runtimeData.user.runesEssenceInventory.currentCapacity + "/" + Game.runtimeData.user.runesEssenceInventory.maxCapacity, "box");
    }
}
