/*
 * Lets the player pick up to five cards for an arena defense team, using a multi-select card grid
 * with a footer showing the current picks. Setup turns the incoming team into slot IDs, using -1
 * for empty slots, and stores them in a SelectionGridView on shared runtime data that every other
 * method reads. The grid lists only cards flagged for the defense team that meet the level
 * requirement for the arena rank. While the grid is built, each card's scroll offset is recorded
 * so that tapping a footer slot can scroll to that card. Each selection change recomputes the
 * chosen boss skill types and restyles every item, since one pick can block others. OK returns the
 * team only when all five slots hold cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;
using TOS;

public class Arena_SelectMultiDefenseTeammate_View : Arena_Inventory_Selection_View
{
    #region OVERRIDES

    /// <summary>
    /// Backs the base class's scroll position with a static field so it survives the view being
    /// recreated.
    /// </summary>
    public override void SetStoredPosition(float i) { _storedPosition = i; }
    public override float GetStoredPosition() { return _storedPosition; }

    /// <summary>
    /// Stored in runtime data under the arena defense team slot. An unknown stored value falls back
    /// to the first entry, ARENA_DEFENSE_CARD_BOSS_SKILL.
    /// </summary>
    private SortType _sortType
    {
        get
        {
            var type = (SortType)Game.runtimeData.currentSortingType.arenaDefenseTeam;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }
        set { Game.runtimeData.currentSortingType.arenaDefenseTeam = (int)value; }
    }
    protected override bool _ShowFilter()
    {
        return true;
    }

    #endregion

    #region Variables
    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.ARENA_DEFENSE_CARD_BOSS_SKILL,
        SortType.NEW_GET,
        SortType.FAVOUR,
        SortType.ATTRIBUTE,
        SortType.RACE,
        SortType.RARITY
    };

    private Card[] _cards;
    private ViewIndex _backViewIndex = ViewIndex.NONE;
    /// <summary>
    /// Holds the distinct boss skill types of the selected cards and is used to stop a second card
    /// of the same type from being picked.
    /// </summary>
    private MIntArray _selectedArenaSkillType = new MIntArray(0);
    public Arena_DefenseTeamMultiSelection_FooterPanel footerPanel;
    private int _masterRank = 0;
    private int totalCost;
    public tk2dSpriteCollectionData eaIconCollection;
    public tk2dSlicedSprite outerBackground_Sprite; 
    private static float _storedPosition = 0;
    private float footerBufferY = Common.ARENA_SELECT_MULTIDEFENCE_FOOTER_BUFFER_Y;
    private WorldMap_PlayConfirm_View.MyViewObject viewObject;
    protected override List<SortType> _GetAvailableSortType() { return _availableSortType; }
    protected override SortType _GetCurrentSortType() { return _sortType; }
    protected override void _SetAvailableSortType(SortType sortType) { _sortType = sortType; }
    string overCost_Text = string.Empty;
    /// <summary>
    /// Maps card ID to grid scroll offset. It is rebuilt whenever the grid list is created and read
    /// by footer taps.
    /// </summary>
    public Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();
    /// <summary>
    /// Starts at DateTime's default value, so the first footer tap always passes the time check.
    /// </summary>
    private DateTime nextResponseTime = new DateTime();
    #endregion

    #region OVERRIDES

    public override void InfoPressed()
    {
        PresetDialog.Show.Arena_ArenaDescription(()=> {return;}, "DIALOG_518");
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_32");
        // The team array must hold at least five entries, because the loop below reads indexes 0
        // to 4.
        _cards = data.paramObject<Card[]>(ArenaManager.KEY_MANAGE_DEFENSE_TEAM);
        
        // Uses the master rank from view data when given, otherwise the selected arena floor's.
        var rankResult = data.paramObject<int?>(ArenaManager.KEY_MASTER_RANK);
        if (rankResult == null)
            _masterRank = ArenaManager.GetInstance().selectedArenaFloor.masterRank;
        else
            _masterRank = rankResult.Value;
        _backViewIndex = data.backViewIndex;

        var selectedIds = new int[5];
        for(int i = 0; i < 5; ++i)
        {
            // Null slots and card ID 0 both count as empty: they become -1 in the IDs and null in
            // _cards.
            if (_cards[i] == null || _cards[i].cardId == 0)
            {
                selectedIds[i] = -1;
                _cards[i] = null;
            }
            else
            {
                selectedIds[i] = (_cards[i].cardId);
            }
        }
        Game.runtimeData.selectionGridView = new SelectionGridView(true, 5, false, selectedIds);           
        UpdateSelectedArenaSkillID();
        _scrollAreaRect = new Rect(15f, 260f, 625f, 490f);
        footerPanel.title_TC.Text = Locale.t("LABEL_446");
        footerPanel.button.SetUp(Locale.t("LABEL_OK"), "dialog_green_btn", "", "dialog_green_btn_hover");
        footerPanel.button.onTap = () =>
        {
            SetTeamConfirm();
        };
    }

    public override void WillEnter()
    {
        _UpdateSelection();
        base.WillEnter();
    }

    /// <summary>
    /// Only IDs above zero count as cards, so -1 and 0 both read as empty.
    /// </summary>
    bool teamHasCards()
    {
        for(int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
            {
                return true;
            }
        }
        return false;
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        itemPositionMap = new Dictionary<int, float>();
        List<DataCardIcon> dataCards = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // Sorts the shared inventory before filtering, so grid order follows the current sort
        // type.
        Game.SortInventory(_sortType, SortCardsFor.SET_TEAM);
        var index = 0;
        foreach(var card in Game.GetFilteredInventory())
        {
            if (card.isArenaDefenseTeam == 1 && ReachLevelRequirement(card))
            {
                // Only included cards advance index, and the grid has five per row. For example,
                // the seventh included card (index 6) is in row floor(6 / 5) = 1, one grid spacing
                // down.
                var itemPosition = Mathf.FloorToInt(index / 5f) * Common.NORMALIZED_GRID_SPACING;
                itemPositionMap.Add(card.cardId, itemPosition);
                index++;
                dataCards.Add(new DataCardIcon(card));
            }
        }
        return dataCards;
    }

    /// <summary>
    /// Arena ranks 6 and 7 require level 69, rank 8 requires level 99, and any other rank has no
    /// level requirement. For example, a level 80 card is hidden at rank 8.
    /// </summary>
    public bool ReachLevelRequirement(Card card)
    {
        var arenaRank = ArenaManager.GetInstance().arenaUser.rank;
        switch (arenaRank)
        {
            case 6:
            case 7:
                if (card.level < 69) return false;
                break;
            case 8:
                if (card.level < 99) return false;
                break;
        }

        return true;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);
    }

    void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;

        // Boss Skill Attribute icon 표시
        if (data.card.arenaSkillId > 0)
        {
            prefab.addOn.additionalIcon_Sprite.gameObject.SetActive(true);
            // The attribute icon depends on both the card's arena skill and the master rank.
            var icon = ArenaManager.GetInstance().GetEnemyAttributeIconByArenaSkillId(data.card.arenaSkillId, _masterRank);
            prefab.addOn.additionalIcon_Sprite.SetSprite(icon.ToString());
        }
        else
        {
            prefab.addOn.additionalIcon_Sprite.gameObject.SetActive(false);
        }

        prefab.SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.DEFENSE, ArenaManager.GetInstance().arenaUser.rank - 1);

        // Selection styling applies only to inventory cards. The checks run in order, so a
        // selected card is never blocked by its own boss skill type.
        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            if (Game.runtimeData.selectionGridView.selectedIds.Contains(data.card.cardId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);

                var cardIndex = Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId);
                prefab.addOn.selected_GO.SetActive(true);
                prefab.addOn.topText_TC.gameObject.SetActive(true);
                // Slot 0 shows "L" and other slots show their 1-based position, so a card in slot
                // 2 shows "3".
                prefab.addOn.topText_TC.Text = cardIndex == 0 ? "L" : "" + (cardIndex + 1);
                prefab.Dim(true);
                prefab.canSelect = true;
            }
            else if (_selectedArenaSkillType.IndexOf(data.card.arenaBossSkillType) != -1)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1f, 1f, 0f, 1f));
                prefab.Dim(true);
                prefab.canSelect = false;
            }
            else if ((data.card.isArenaDefenseTeam == 1 && data.card.arenaSkillId > 0) == false)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Transparent(true);
                prefab.canSelect = false;
            }
            else if (Game.runtimeData.selectionGridView.isSelectedAll)
            {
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
                prefab.canSelect = true;
            }
        }
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
        _UpdateSelection();
    }

    public override float OnEnter()
    {
        // Pins the footer's parent to the bottom of the screen safe area, keeping its x and z.
        footerPanel.gameObject.transform.parent.position = new Vector3(footerPanel.gameObject.transform.parent.position.x, Common.SCREEN_SAFE_AREA_BOTTOM, footerPanel.gameObject.transform.parent.position.z);
        return base.OnEnter();
    }

    public override bool ShouldExitScene()
    {
        return base.ShouldExitScene();
    }

    

    /// <summary>
    /// Blocks the right menu button while no slot holds a card, then redraws the footer from the
    /// current slot IDs.
    /// </summary>
    private void _UpdateSelection()
    {
        if (menuBtn_R != null)
        {
            if (!teamHasCards())
                menuBtn_R.IsBlocked = true;
            else
                menuBtn_R.IsBlocked = false;
        }

        footerPanel.Reload(Game.runtimeData.selectionGridView.selectedIds, _masterRank, eaIconCollection, (int index) => { _OnFooterItemTap(index); });
    }

    private void _OnFooterItemTap(int index)
    {
        int cardId = Game.runtimeData.selectionGridView.selectedIds[index];
        // Taps are ignored until the previous scroll animation's reported duration has passed.
        if (DateTime.UtcNow > nextResponseTime)
        {
            // A card missing from the map is not in the current filtered grid, so only a block
            // sound plays.
            if (itemPositionMap.ContainsKey(cardId))
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                var seconds = gridPrefab.GoToPosition(itemPositionMap[cardId], () =>
                {
                    // Once scrolling ends, searches the visible items for the tapped card and
                    // plays its grow effect.
                    gridPrefab.GetItems().ForEach((option) =>
                    {
                        var data = option.data as DataCardIcon;
                        if (data != null && data.card != null && data.card.cardId == cardId)
                        {
                            var prefab = (GridViewDataCardIcon)option;
                            if (prefab != null)
                            {
                                var cardIcon = prefab.cardIcon;
                                if (cardIcon != null)
                                {
                                    cardIcon.PlayBackgroundGrow();
                                }
                            }
                        }
                    });
                });
                nextResponseTime = DateTime.UtcNow.AddSeconds(seconds);
            }
            else
            {
                AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
            }
        }
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // Skill types are recomputed first so that _InitItemState sees the new selection.
        UpdateSelectedArenaSkillID();
        switch (data.type)
        {
            case DataCardIcon.Type.INVENTORY_CARD:
                _UpdateSelection();
                // Tapping a card that cannot be picked opens its detail popup instead.
                if (prefab.canSelect == false)
                {
                    CardViewController.PopUp(data.card, prefab, () =>
                    {
                    });
                    return;
                }

                // Every available item is restyled, because one pick can block or unblock others
                // through skill type or a full team.
                var gridOptions = gridPrefab.GetAvailableItems();
                foreach (var item in gridOptions)
                {
                    var dataCardIcon = (DataCardIcon)item.Key;
                    var gridViewCardIcon = (GridViewDataCardIcon)item.Value;
                    _InitItemState(dataCardIcon, gridViewCardIcon);
                }
                break;
        }
    }

    protected void UpdateSelectedArenaSkillID()
    {
        _selectedArenaSkillType.Clear();

        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            // Slots holding -1 are empty and skipped.
            if (Game.runtimeData.selectionGridView.selectedIds[i] >= 0)
            {
                var card = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]);
                if (card != null && card.arenaSkillId > 0)
                {
                    if (_selectedArenaSkillType.IndexOf(card.arenaBossSkillType) == -1)
                        _selectedArenaSkillType.Add(card.arenaBossSkillType); // 선택후 다시 들어갔을경우도 있으므로 Distinct 처리			
                }
            }
        }
    }

    

    /// <summary>
    /// Copies each filled slot's inventory card into _cards and stops at the first ID no longer in
    /// the inventory. No cards shows one warning; fewer than five, or a missing card, shows
    /// another. For example, four picks gives the second warning, and only five found cards are
    /// passed back under the defense team key.
    /// </summary>
    public void SetTeamConfirm()
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        var viewData = new View.ViewData();
        var totalCardCount = 0;
        var cards = new Card[_cards.Length];
        var isAllFound = true;
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] >= 0)
            {
                var card = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]);
                if (card != null)
                {
                    totalCardCount++;
                    _cards[i] = card;
                }
                else
                {
                    isAllFound = false;
                    break;
                }
            }
        }

        var dialog = new DialogBuilder();
        // 선택된 카드가 하나도 없는 경우 다음 경고창이 뜸
        if (totalCardCount <= 0)
        {
            dialog.SetMessage(Locale.t("DIALOG_20"));
            dialog.AddButton(Locale.t("LABEL_OK"));
            dialog.Show();
        }        
        else if(totalCardCount < 5 || !isAllFound)
        {
            dialog.SetMessage(Locale.t("DIALOG_510"));
            dialog.AddButton(Locale.t("LABEL_OK"));
            dialog.Show();
        }
        else
        {
            viewData.setParamObject(ArenaManager.KEY_MANAGE_DEFENSE_TEAM, _cards);
            // A back index of NONE falls back to the arena menu.
            ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.ARENA_MENU : _backViewIndex, viewData);
        }
    }

    /// <summary>
    /// Left empty, so single-select taps have no effect in this view.
    /// </summary>
    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        var viewData = new View.ViewData();
        if (viewObject != null)
        {
            viewData = viewbackData;
        }
        ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.ARENA_MENU : _backViewIndex, viewData);
    }

    public override void OnInOut(float offset)
    {
        // The outer background's alpha follows the view transition offset.
        outerBackground_Sprite.color = new Color(1f, 1f, 1f, offset);
        base.OnInOut(offset);
    }

        #endregion
    }
