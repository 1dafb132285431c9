/*
 * Lists the inventory cards whose monster id appears in the convertible-ingredient list, lets the
 * player pick up to convertMax of them, and sends the picked card ids to Game.MoveInventoryItem
 * after a preview dialog. Selection state lives in Game.runtimeData.selectionGridView, which is
 * shared with the base view. It is recreated in Setup when nothing is picked, on back, and after a
 * successful move. _InitItemState decides each grid cell's lock, dim and number from the level and
 * skill-level requirements. _UpdateInformation turns the count of picked ids into the right
 * button's label. A second button, cloned from the right button in WillEnter, picks every eligible
 * card or clears the selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class Inventory_Convert_Ingredients_View : Inventory_Selection_View
{
    public ConvertIngredientsDialog convertIngredientsPanel;
    public MenuButton_Prefab extraRightBtn;
    /// <summary>
    /// Only these sorts are offered. _sortType falls back to the first entry, NEW_GET, when the
    /// stored value is not in this list.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType>(){
        SortType.NEW_GET,
        SortType.ATTRIBUTE,
        SortType.HP,
        SortType.ATTACK,
        SortType.RECOVER,
        SortType.SELL_COIN,
        SortType.MERGE_EXP
    };

    /// <summary>
    /// Static, so the scroll position survives across instances of this view.
    /// </summary>
    private static float _storedPosition = 0;

    public override void SetStoredPosition(float i) { _storedPosition = i; }
    public override float GetStoredPosition() { return _storedPosition; }

    /// <summary>
    /// Rebuilt by _CreateDataCardList and read by the extra button's select-all loop. It stays null
    /// until the list is first built.
    /// </summary>
    private List<DataCardIcon> dataCardIcons;

    private List<ConvertibleIngredient> _convertibleIngredientList;
    public List<ConvertibleIngredient> convertibleIngredientList
    {
        get
        {
            // Read lazily from ConvertibleIngredient's static list on first access, unless the
            // setter supplied a list earlier.
            if(_convertibleIngredientList == null) _convertibleIngredientList = ConvertibleIngredient.convertibleIngredientList;
            return _convertibleIngredientList;
        }
        set { _convertibleIngredientList = value; }
    }

    private List<int> _selectableCardId;
    public List<int> selectableCardId
    {
        get
        {
            // Never returns null; an empty list is created on first read.
            if(_selectableCardId == null) _selectableCardId = new List<int>();
            return _selectableCardId;
        }
        set { _selectableCardId = value; }
    }

    /// <summary>
    /// Capacity passed to every SelectionGridView this view creates.
    /// </summary>
    public int convertMax = 50;

    private SortType _sortType
    {
        get
        {
            // The sort is persisted as an int in runtime data and cast back here.
            SortType sortType = (SortType)Game.runtimeData.currentSortingType.convertIngredient;
            return (_availableSortType.Contains(sortType)) ? sortType : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.convertIngredient = (int)value;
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

    /// <summary>
    /// Single selection does nothing; all picking goes through _MultiSelected.
    /// </summary>
    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        return;
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        dataCardIcons = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // The inventory is sorted before it is filtered, so the grid follows _sortType.
        Game.SortInventory(_sortType, SortCardsFor.CONVERTINGREDIENTS);

        List<ConvertibleIngredient> convertibleIngredients = convertibleIngredientList;

        // Flattens the monster ids of every ingredient entry; duplicates are harmless because only
        // Contains is used.
        List<int> ids = new List<int>();

        foreach (ConvertibleIngredient ci in convertibleIngredients)
        {
            foreach (int id in ci.monsterId)
            {
                ids.Add(id);
            }
        }

        // Cards that fail their requirement are still listed; _InitItemState locks them instead.
        foreach (Card card in Game.GetFilteredInventory())
        {
            if (ids.Contains(card.monsterId))
            {
                dataCardIcons.Add(new DataCardIcon(card));
            }
            
        }

        UpdateExtraButtonLabel();

        return dataCardIcons;
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // One toggle can shift the numbering of other picks or reach the cap, so every visible
        // cell is re-evaluated, not only the tapped one.
        Dictionary<object, GridOption> selectableDataCardIcons = gridPrefab.GetAvailableItems();
        foreach (KeyValuePair<object, GridOption> availableItem in selectableDataCardIcons)
        {
            DataCardIcon data_ = (DataCardIcon)availableItem.Key;
            GridViewDataCardIcon prefab_ = (GridViewDataCardIcon)availableItem.Value;
            _InitItemState(data_, prefab_);
        }     
        _UpdateInformation();
        UpdateExtraButtonLabel();
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        this._titleName = Locale.t("LABEL_1717");
        this._rightBtnName = Locale.t("LABEL_1711");
        this._leftBtnName = Locale.t("LABEL_1710");
        this._scrollAreaRect = new Rect(15f, 260f, 625f, 490f);
        // Keeps a selection that already holds at least one pick; otherwise starts an empty one
        // capped at convertMax.
        if(Game.runtimeData.selectionGridView == null || Game.runtimeData.selectionGridView.TotalSelectedCount <= 0)
        {
            Game.runtimeData.selectionGridView = new SelectionGridView(true, convertMax,true);
        }

        // These entries are only logged here.
        List<string> Params = Game.runtimeData.inventoryMoveData;
        for(int i = 0; i < Params.Count; i++)
        {
            Debug.Log(Params[i]);
        }

        // Makes the right button reflect any selection carried over.
        _UpdateInformation();
        
    }

    public override bool ShouldEnterScene()
    {
        blockScreen.SetActive(false);
        // With an empty filtered inventory, entry is refused and the message's only button returns
        // to the inventory tab list.
        if (Game.GetFilteredInventory().Count <= 0)
        {
            DialogBuilder errorMessage = new DialogBuilder();
            errorMessage.SetMessage(Locale.t("LABEL_495"), 0f, 0f);
            errorMessage.AddButton(Locale.t("LABEL_BACK"), () => { ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST, null, null); });
            errorMessage.Show();
            return false;
        }
        else
        {
            SetUpSubTitle();
            return base.ShouldEnterScene();
        }
    }

    public override void OnEnterDidFinish()
    {
        _UpdateInformation();
        base.OnEnterDidFinish();
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);
    }

    public void UpdateExtraButtonLabel()
    {
        // extraRightBtn is null until WillEnter creates it, so both branches check it.
        if(Game.runtimeData.selectionGridView.TotalSelectedCount > 0 && extraRightBtn != null)
        {
            extraRightBtn.title_TC.Text = Locale.t("MENU_202");
        }
        else if (extraRightBtn != null)
        {
            extraRightBtn.title_TC.Text = Locale.t("LABEL_1709");
        }
        
    }
    private void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;

        int state = 0;
        Card card = data.card;

        // requirements[0] is compared with level and requirements[1] with skill level, and each
        // check is waived when the card is at max. Example: requirement {50, 3}, a level 40 card
        // that is not max and skill 1 that is not max: state becomes 1, then 2, so the skill
        // message wins when both fail.
        int[] requirements = GetRequirementByMonsterId(card.monsterId);
        // With no matching entry, canSelect stays true from the lines above.
        if (requirements != null)
        {
            if (card.level < requirements[0] && !card.isLevelMax) state = 1;
            if (card.skillLevel < requirements[1] && !card.isSkillLevelMax) state = 2;

            if (state > 0)
            {
                prefab.canSelect = false;
                GridViewDataCardIcon.MidTextType msgId = GridViewDataCardIcon.MidTextType.REQUIREMENT_FAIL_LEVEL;
                switch (state)
                {
                    case 1:
                        msgId = GridViewDataCardIcon.MidTextType.REQUIREMENT_FAIL_LEVEL;
                        break;
                    case 2:
                        msgId = GridViewDataCardIcon.MidTextType.REQUIREMENT_FAIL_SKILLLEVEL;
                        break;
                }
                prefab.SetMidText(msgId);
            }
            else
            {
                prefab.canSelect = true;
            }
        }
        
        // The cell counts as picked only when its id is in selectedIds and the same slot of
        // selectedIngredients is null. It shows its 1-based slot, e.g. index 2 shows "3".
        if(Game.runtimeData.selectionGridView.selectedIds.Contains(data.card.cardId) 
            && Game.runtimeData.selectionGridView.selectedIngredients[Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId)] == null)
        {
            prefab.addOn.selected_GO.SetActive(true);
            prefab.addOn.topText_TC.gameObject.SetActive(true);
            prefab.addOn.topText_TC.Text = Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId) + 1 + string.Empty; 
            prefab.Transparent(false);
            prefab.Dim(true);
        }
        else if (Game.runtimeData.selectionGridView.isSelectedAll || !prefab.canSelect)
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

    private void _UpdateInformation()
    {
        // Slots holding zero or less are empty; only positive ids are counted.
        int totalAvailable = 0;
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
            {
                totalAvailable += 1;
            }
        }

        if (totalAvailable > 0)
        {
            menuBtn_R.IsBlocked = false;
            // Example: three picks give the label text followed by " (3)".
            menuBtn_R.title_TC.Text = Locale.t("LABEL_1711") + " (" + totalAvailable + ")";
        }
        else
        {
            menuBtn_R.IsBlocked = true;
            menuBtn_R.title_TC.Text = Locale.t("LABEL_1711");
        }
    }

    public override float OnEnter()
    {
        // Stays blocked until OnEnterDidFinish runs _UpdateInformation; meanwhile the extra button
        // slides in.
        menuBtn_R.IsBlocked = true;
        _ExtraRightBtnAnimation(0, 0, 1);
        return base.OnEnter();
    }

    public override void WillEnter()
    {
        // The extra button is cloned before base.WillEnter. paddingRow then grows by one on each
        // call, and the grid is refreshed.
        ExtraRightBtn();
        base.WillEnter();
        gridPrefab.paddingRow++;
        gridPrefab.Refresh(true);
    }

    public override void BackPressed()
    {
        // Drops the selection so the next visit starts empty.
        Game.runtimeData.selectionGridView = new SelectionGridView(true, convertMax, true);
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
        base.BackPressed();
    }


    public override void RightPressed()
    {
        // Re-enabled only by the OK or Cancel handler below.
        menuBtn_R.collider.enabled = false;
        DialogBuilder previewDialog = new DialogBuilder();
        int selectedCount = Game.runtimeData.selectionGridView.selectedIds.Where(id => id > 0).ToList().Count;
        previewDialog.SetTitle(Locale.t("LABEL_1714", "@num", selectedCount), 0f, 0f);

        List<Card> materials = new List<Card>();
        // Each used slot yields one preview card: built with CreateFakeCard when an ingredient
        // object fills the slot, otherwise looked up by card id in the user's inventory.
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
            {
                Card card = null;
                if (Game.runtimeData.selectionGridView.selectedIngredients[i] != null)
                {
                    card = Game.runtimeData.selectionGridView.selectedIngredients[i].CreateFakeCard();
                }
                else
                {
                    card = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]);
                }
                materials.Add(card);
            }
        }

        GameObject cardIconParent_GO = new GameObject("Card Icon Parent");
        CardIcon cardIcon;
        // Layout is six icons per row with 15-unit gaps, scaled to 0.7. Example: the seventh icon
        // lowers tempY by the icon height plus 15 and resets tempX to 0.
        float tempX = 0, tempY = 0, maxX = 0;
        int _itemPerLine = 6, count = 0;
        float bufferX = 15, bufferY = 15, scaleMultiplier = 0.7f;

        tempY += bufferY;
        float cardSizeY = 0;

        materials.ForEach(delegate (Card card)
        {
            // Cards with monsterId 0 or less are skipped and do not advance count.
            if (card.monsterId > 0)
            {
                cardIcon = CardIcon.Create(card, null);
                cardIcon.enable = false;
                cardSizeY = cardIcon.GetComponent<BoxCollider>().size.y;
                if (count % _itemPerLine == 0 && count != 0)
                {
                    tempY -= (cardSizeY + bufferY);
                    tempX = 0;
                }
                cardIcon.gameObject.transform.parent = cardIconParent_GO.transform;
                cardIcon.gameObject.transform.localScale = Vector3.one * scaleMultiplier;
                // The position is multiplied by the same scale as the icon, so spacing shrinks
                // with it.
                cardIcon.gameObject.transform.localPosition = new Vector3(tempX, tempY, 0) * scaleMultiplier;
                tempX += cardIcon.GetComponent<BoxCollider>().size.x + bufferX;
                maxX = tempX > maxX ? tempX : maxX;
                count += 1;
                cardIcon.collider.enabled = false;
            }
        });

        BoxCollider boxCollider = cardIconParent_GO.AddComponent<BoxCollider>();
        // Width is 460 plus bufferX, i.e. 475. Height is 80 per row, and count / _itemPerLine is
        // already integer division. Example: 7 icons give 7/6 = 1, so 2 rows and a height of 160.
        boxCollider.size = new Vector3(460 + bufferX, (Mathf.RoundToInt(count / _itemPerLine) + 1) * 80);
        // The center is offset so the box reaches right and down from the parent's origin, raised
        // by 10.
        boxCollider.center = new Vector3(boxCollider.size.x / 2, -boxCollider.size.y / 2 + 10);

        previewDialog.AddLinearSubView_V(cardIconParent_GO, null);

        blockScreen.SetActive(true);

        previewDialog.AddButton(Locale.t("LABEL_OK"), () =>
        {
            menuBtn_R.collider.enabled = true;
            int curDrawToken = Game.runtimeData.user.drawToken;

            // Sends the whole selectedIds array, empty slots included. On success the selection is
            // reset, the inventory is re-sorted, a success dialog reuses selectedCount, and the
            // list, capacity subtitle and right button are refreshed. On failure only the block
            // screen is lifted.
            Game.MoveInventoryItem(Game.runtimeData.selectionGridView.selectedIds.ToList(), () =>
            {
                Game.runtimeData.selectionGridView = new SelectionGridView(true, convertMax, true);
                Game.SortInventory(_sortType, SortCardsFor.CONVERTINGREDIENTS, true);
                DialogBuilder successDialog = new DialogBuilder();
                successDialog.SetTitle(Locale.t("LABEL_1716", "@num", selectedCount), 0f, 0f);
                successDialog.AddButton(Locale.t("LABEL_OK"), () => { blockScreen.SetActive(false); });
                successDialog.Show();
                _RefreshList();
                _UpdateSubTitle();
                _UpdateInformation();
            }, () =>
            {
                blockScreen.SetActive(false);
            });
        }, false);

        previewDialog.AddButton(Locale.t("LABEL_CANCEL"), () =>
        {
            menuBtn_R.collider.enabled = true;
            blockScreen.SetActive(false);
        }
        );

        // The subview scrolls once its content is taller than 300.
        previewDialog.linearSubViewScrollTriggerHeight = 300f;
        previewDialog.isSubviewScroll = true;
        previewDialog.Show();


        // Applies the shared text material to the popup's message when that popup has one.
        if (PopUpDialog.instance.message_TM != null)
        {
            PopUpDialog.instance.message_TM.GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
        }

        // Show has reparented the icon holder, so its z is set by the parent's name: -35 under
        // DialogBase, 35 otherwise.
        if (cardIconParent_GO.transform.parent.name == "DialogBase")
        {
            cardIconParent_GO.transform.localPosition = new Vector3(-boxCollider.center.x - 5, cardIconParent_GO.transform.localPosition.y - 15, -35);
        }
        else
        {
            cardIconParent_GO.transform.localPosition = new Vector3(-boxCollider.center.x - 5, cardIconParent_GO.transform.localPosition.y - 15, 35);
        }
    }

    public GameObject blockScreen;
    public bool resetButton = false;
    private bool firstTime = true;

    public void ExtraRightBtn()
    {
        // A clone of the right button, under the same parent and placed 100 units above it.
        extraRightBtn = Instantiate(menuBtn_R);
        extraRightBtn.name = "ExtraRightBtn";
        extraRightBtn.transform.SetParent(menuBtn_R.transform.parent);

        // GetComponentsInChildren includes the title transform itself at index 0. After detaching,
        // only entries from 1 onward are destroyed, so the title object survives.
        Transform[] allChildrenTransforms = extraRightBtn.title_TC.transform.GetComponentsInChildren<Transform>();
        extraRightBtn.title_TC.transform.DetachChildren();
        if (allChildrenTransforms.Length > 1)
        {
            for(int i = 1; i < allChildrenTransforms.Length; i++)
            {
                Destroy(allChildrenTransforms[i].gameObject);
            }
        }
        extraRightBtn.SetUp(Locale.t("LABEL_1709"), false, true);
        extraRightBtn.transform.localPosition = menuBtn_R.transform.localPosition + new Vector3(0, 100, 0);
        extraRightBtn.transform.localScale = Vector3.one;
        extraRightBtn.onTap = delegate ()
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            // With nothing picked, eligible cards are written in dataCardIcons order into the slot
            // at TotalSelectedCount, which starts from 0, until the selection is full. With
            // anything picked, a tap clears all slots.
            if(Game.runtimeData.selectionGridView.TotalSelectedCount == 0)
            {
                if (dataCardIcons == null || dataCardIcons.Count == 0)
                {
                    return;
                }
                foreach (DataCardIcon dci in dataCardIcons)
                {
                    int id = dci.card.cardId;
                    // MeetRequirement rejects cards with no ingredient entry, so select-all skips
                    // them.
                    if(!Game.runtimeData.selectionGridView.selectedIds.Contains(id) && MeetRequirement(dci.card))
                    {
                        if (Game.runtimeData.selectionGridView.isSelectedAll) break;
                        Game.runtimeData.selectionGridView.selectedIds[Game.runtimeData.selectionGridView.TotalSelectedCount] = id;
                    }        
                }
            }
            else
            {
                Game.runtimeData.selectionGridView.ResetSelectedIds();
            }
             
            // Same full re-evaluation as in _MultiSelected, since a tap can change every cell.
            Dictionary<object, GridOption> selectableDataCardIcons = gridPrefab.GetAvailableItems();
            foreach (KeyValuePair<object, GridOption> availableItem in selectableDataCardIcons)
            {
                DataCardIcon data_ = (DataCardIcon)availableItem.Key;
                GridViewDataCardIcon prefab_ = (GridViewDataCardIcon)availableItem.Value;
                _InitItemState(data_, prefab_);
            }
            _UpdateInformation();
            UpdateExtraButtonLabel();
        };
    }

    /// <summary>
    /// Tweens val over 0.25s and sets x = 645 - 255 * val. val 0 gives x 645 and val 1 gives x 390;
    /// OnEnter runs 0→1 and OnExit 1→0.
    /// </summary>
    private void _ExtraRightBtnAnimation(float delay, float from, float to, System.Action onComplete = null)
    {
        if (extraRightBtn == null)
        {
            return;
        }
        float val = 0f;
        iTween.ValueTo(extraRightBtn.gameObject, iTween.Hash("delay", delay, "from", from, "to", to, "time", 0.25f, "easetype", iTween.EaseType.easeInSine,
        "oncomplete", (Action<object>)((newVal) => { if (onComplete != null) onComplete(); }),
        "onupdate", (Action<object>)((newVal) =>
        {
            val = (float)newVal;
            extraRightBtn.transform.localPosition = new Vector3(645 - 255 * val, extraRightBtn.transform.localPosition.y, extraRightBtn.transform.localPosition.z);
        })));
    }

    public void SetUpSubTitle()
    {
        // Loads the capacity box under titleBar at a fixed offset; it runs on every
        // ShouldEnterScene that succeeds.
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, 
                        titleBar.transform, new Vector3(-250, -85, -30));
        _UpdateSubTitle();
    }

    public void _UpdateSubTitle()
    {  
        // Shows current over max capacity, e.g. "180/200".
        _titleSize.Setup(Game.runtimeData.user.inventory.currentCapacity + "/" + Game.runtimeData.user.inventory.maxCapacity, "box", false);
    }

    public override float OnExit()
    {
        _ExtraRightBtnAnimation(0, 1, 0);
        return base.OnExit();
    }



    /// <summary>
    /// Returns the requirement of the first ingredient entry whose Contains accepts the id, or null
    /// when none does.
    /// </summary>
    public int[] GetRequirementByMonsterId(int monsterId)
    {
        int[] result = null;
        foreach (ConvertibleIngredient ci in convertibleIngredientList)
        {
            if (ci.Contains(monsterId))
            {
                result = ci.requirement;
                break;
            }
        }
        return result;
    }

    public bool MeetRequirement(Card card)
    {
        // Uses the same level and skill checks as _InitItemState, but a card with no matching
        // entry counts as failing.
        bool result = true;
        int[] requirements = GetRequirementByMonsterId(card.monsterId);
        if (requirements != null)
        {
            if (card.level < requirements[0] && !card.isLevelMax) result = false;
            if (card.skillLevel < requirements[1] && !card.isSkillLevelMax) result = false;
        }
        else
        {
            result = false;
        }
        return result;
    }

    private void SetupIngredientsPanel(List<ConvertibleIngredient> cIs)
    {
        // Destroys any earlier panel so only one exists at a time.
        if (convertIngredientsPanel != null)
            Destroy(convertIngredientsPanel.gameObject);

        convertIngredientsPanel = ResourcesManager.PrefabLoader.Load<ConvertIngredientsDialog>(ResourcesManager.PrefabLoader.ID.ConvertIngredientsDialog_Prefab);
        convertIngredientsPanel.Show(cIs, gameObject.transform);
    }

    public override void LeftPressed()
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        // Opens the panel with every convertible ingredient, not only those held.
        SetupIngredientsPanel(convertibleIngredientList);
    }
}
