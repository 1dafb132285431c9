/*
 * Grid screen for picking an essence to embed into one slot of the rune held in
 * Game.runtimeData.selectedToBeEmbedRune. The list holds the sorted, filtered essence inventory,
 * and keeps only essences whose rare value equals the target slot type. Each icon's look comes
 * from _runeslist, the current selection. Tapping a selectable icon opens two options. One embeds
 * the essence after a confirmation: on a successful Game.EssenceInsert it records the essence in
 * the slot, refreshes the rune and goes back to the embed screen. The other shows the essence's
 * details. The sort type is kept in runtime data, and the scroll position is kept in a static
 * field.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rune_Embed_Selection_View : Runes_Selection_View
{
    /// <summary>
    /// Static, so every instance shares it and the grid reopens at the last scroll position.
    /// </summary>
    private static float _storedPosition = 0;
    /// <summary>
    /// Element-by-element copy of the selection taken in Setup.
    /// </summary>
    private int[] _oldRunesList;
    private List<SortType> _availableSortType;

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    /// <summary>
    /// True only when every slot holds a positive id; an empty selection counts as all selected.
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

    /// <summary>
    /// Stored as an int in runtime data. The getter falls back to the first available type when the
    /// stored one isn't offered, so with only NEW_GET available it always returns NEW_GET.
    /// </summary>
    private SortType _sortType
    {
        set { Game.runtimeData.currentSortingType.embedSelect = (int)value; }
        get
        {
            var currentSortingType = (SortType)Game.runtimeData.currentSortingType.embedSelect;

            return _availableSortType.Contains(currentSortingType)
                ? currentSortingType
                : _availableSortType[0];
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

    public Rune_Embed_Selection_View()
    {
        // NEW_GET is the only sort order offered on this screen.
        _availableSortType = new List<SortType>() { SortType.NEW_GET };
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);

        _titleName = Locale.t("MENU_195");

        // Replaces the base area with a lower top (260 instead of 210) and a shorter height (490
        // instead of 550).
        _scrollAreaRect = new Rect(15f, 260f, 625f, 490f);
        _isMultiSelect = false;

        _runeslist = Game.runtimeData.selectedEssenceMaterialIdsForEmbed;
        _oldRunesList = new int[_runeslist.Length];
        for (int i = 0; i < _runeslist.Length; i++)
        {
            _oldRunesList[i] = _runeslist[i];
        }
    }

    /// <summary>
    /// Entry is refused when no card is left to show. The first sort uses the stored type. If the
    /// filtered inventory then comes out empty, the type is reset to NEW_GET and the sort runs
    /// again.
    /// </summary>
    public override bool ShouldEnterScene()
    {
        Game.SortRuneEssenceInventory(_sortType: _sortType,
                                      _sortType2: SortType.NEW_GET,
                                      _sortCardFor: SortCardsFor.EMBED,
                                      isSort: false);

        if (Game.GetFilteredRuneEssenceInventory().Count <= 0)
        {
            _sortType = SortType.NEW_GET;
            Game.SortRuneEssenceInventory(_sortType: _sortType,
                                          _sortType2: SortType.NEW_GET,
                                          _sortCardFor: SortCardsFor.EMBED,
                                          isSort: false);
        }

        // No essence of the slot's rarity: a message is shown, its back button goes to the embed
        // screen, and returning false keeps this view from being entered.
        if (_CreateDataCardList().Count <= 0)
        {
            DialogBuilder builder = new DialogBuilder();
            builder.SetMessage(Locale.t("DIALOG_443"));
            builder.AddButton(
                Locale.t("LABEL_BACK"),
                delegate
                {
                    ViewController.SwitchView(ViewIndex.RUNE_EMBED);
                }
            );
            builder.Show();
            return false;
        }

        // The capacity subtitle is created only once entry is allowed.
        SetUpSubTitle();

        return base.ShouldEnterScene();
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        // Sorting again on every build lets a refresh after the sorting prompt pick up the new
        // order.
        Game.SortRuneEssenceInventory(_sortType: _sortType,
                                      _sortType2: SortType.NEW_GET,
                                      _sortCardFor: SortCardsFor.EMBED,
                                      isSort: false);

        var list = new List<DataCardIcon>();
        // The title bar button shows the name of the current sort order.
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        int targetradeType = (int)Game.runtimeData.targetEmbedSlotType;

        foreach (RuneEssence essence in Game.GetFilteredRuneEssenceInventory())
        {
            // Only essences whose rare value equals the target slot type's integer value are
            // offered.
            if (essence.rare == targetradeType)
            {
                list.Add(new DataCardIcon(essence));
            }
        }

        return list;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);
        prefab.ShowSkillIcon(RuneInventoryFilter.showSkillIcon);
    }

    /// <summary>
    /// Sets one of three states. An essence already selected shows its 1-based position, is dimmed
    /// and can't be picked. When every slot is full, other essences turn transparent and can't be
    /// picked. Otherwise the icon is plain and selectable. Icons that aren't inventory essences
    /// stay enabled and selectable.
    /// </summary>
    private void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;
        if (data.type == DataCardIcon.Type.INVENTORY_ESSENCE)
        {
            if (_runeslist.Contains(data.essence.runeEssenceId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(value: false);
                prefab.addOn.selected_GO.SetActive(value: true);
                prefab.addOn.topText_TC.gameObject.SetActive(value: true);
                // An id found at index 2 shows as "3".
                prefab.addOn.topText_TC.Text = (_runeslist.GetIndexOf(data.essence.runeEssenceId) + 1) + string.Empty;
                prefab.Dim();
                prefab.canSelect = false;
            }
            else if (isSelectedAll)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(value: false);
                prefab.addOn.selected_GO.SetActive(value: false);
                prefab.addOn.topText_TC.gameObject.SetActive(value: false);
                prefab.Transparent();
                prefab.canSelect = false;
            }
            else
            {
                prefab.addOn.midText_TC.gameObject.SetActive(value: false);
                prefab.addOn.selected_GO.SetActive(value: false);
                prefab.addOn.topText_TC.gameObject.SetActive(value: false);
                prefab.Dim(false);
                prefab.Transparent(false);
                prefab.canSelect = true;
            }
        }
    }

    /// <summary>
    /// Adds nothing to the base entry.
    /// </summary>
    public override float OnEnter()
    {
        return base.OnEnter();
    }

    public override float OnExit()
    {
        // The skill-icon flag is static, so it is cleared here to keep the next screen from
        // inheriting it.
        RuneInventoryFilter.showSkillIcon = false;
        return base.OnExit();
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if (!prefab.canSelect)
        {
            return;
        }
        // Re-evaluates the state of every item the grid currently holds, so that numbers and
        // dimming stay consistent after a change.
        Dictionary<object, GridOption> diction = this.gridPrefab.GetAvailableItems();
        foreach (KeyValuePair<object, GridOption> kvp in diction)
        {
            DataCardIcon _data = (DataCardIcon)kvp.Key;
            GridViewDataCardIcon prefabCard = (GridViewDataCardIcon)kvp.Value;
            _InitItemState(_data, prefabCard);
        }
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if (!prefab.canSelect)
        {
            return;
        }
        // The slot index is checked against the selection's length so the write in the success
        // callback stays in range.
        if (data.essence != null && Game.runtimeData.targetEmbedSlotIndex < _runeslist.Length)
        {
            PopUpOverlay(data.essence, prefab);
        }
    }

    /// <summary>
    /// When the user's rune inventory holds a different object under the same rune id, the selected
    /// rune is swapped for that object, so the embed screen reads the inventory's entry.
    /// </summary>
    public void RenewSelectedRune()
    {
        if (Game.runtimeData.selectedToBeEmbedRune != null && Game.runtimeData.user.runesInventory.runes.ContainsKey(Game.runtimeData.selectedToBeEmbedRune.runeId) && Game.runtimeData.user.runesInventory.runes[Game.runtimeData.selectedToBeEmbedRune.runeId] != Game.runtimeData.selectedToBeEmbedRune)
        {
            Game.runtimeData.selectedToBeEmbedRune = Game.runtimeData.user.runesInventory.runes[Game.runtimeData.selectedToBeEmbedRune.runeId];
        }
    }

    private void _SelectDone()
    {
        // The selection is written back to runtime data before the switch so the embed screen sees
        // the new essence.
        Game.runtimeData.selectedEssenceMaterialIdsForEmbed = _runeslist;
        RenewSelectedRune();
        ViewController.SwitchView(ViewIndex.RUNE_EMBED);
    }

    public void PopUpOverlay(RuneEssence essence, GridViewDataCardIcon prefab)
    {
        var buttonOptions = new List<CardOptions_View.Option>();
        buttonOptions.Add(
            new CardOptions_View.Option(
                Locale.t("MENU_39"),
                delegate {
                    var builder = new DialogBuilder();

                    // 弹出框确认信息
                    builder.SetMessage(Locale.t("LABEL_1018"));    // 弹出框确认信息
                    builder.AddButton(
                        Locale.t("LABEL_OK"),
                        delegate
                        {
                            // The slot number is sent as index + 1, so index 0 goes out as 1.
                            Game.EssenceInsert(
                                Game.runtimeData.selectedToBeEmbedRune.runeId,
                                Game.runtimeData.targetEmbedSlotIndex + 1,
                                essence.runeEssenceId,
                                delegate
                                {
                                    Watchdog.Log("Insert Success");
                                    // The local selection changes only on success; a failure is
                                    // just logged and the screen stays put.
                                    _runeslist[Game.runtimeData.targetEmbedSlotIndex] = essence.runeEssenceId;
                                    _SelectDone();
                                },
                                delegate
                                {
                                    Watchdog.Log("Insert fail");
                                }
                            );
                        }
                    );
                    // The cancel button has no handler attached.
                    builder.AddButton(Locale.t("LABEL_CANCEL"));
                    builder.Show();
                }
            )
        );
        buttonOptions.Add(
            new CardOptions_View.Option(
                Locale.t("MENU_40"),
                delegate
                {
                    // The second option opens the detail popup for the same essence.
                    CardViewController_RuneEssence.PopUp(
                        essence,
                        CardOptions_View.essenceIcon,
                        delegate { },
                        null, null, null
                    );
                }
            )
        );

        CardOptions_View.PromptEssenceInfo(
            essence,
            buttonOptions
        );
    }

    public override void BackPressed()
    {
        // Back always leads to the embed screen, and the switch is requested before the base
        // handling runs.
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.RUNE_EMBED);
        base.BackPressed();
    }

    public void SetUpSubTitle()
    {
        // The capacity widget is loaded under the title bar at a fixed offset; the base
        // OnExitDidFinish moves it back under this view.
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250f, -85f, -30f));
        UpdateSubTitle();
    }

    public void UpdateSubTitle()
    {
        // Shows current over maximum essence capacity, for example "37/100".
        _titleSize.Setup(Game.runtimeData.user.runesEssenceInventory.currentCapacity + "/" + Game.runtimeData.user.runesEssenceInventory.maxCapacity, "box");
    }

}
