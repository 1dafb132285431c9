/*
 * Lets the player pick owned cards to sell, sorted by a persisted sort type, and shows the soul
 * and coin totals for the pick. The selection is Game.runtimeData.selectionGridView, also used by
 * the ingredient sell view. Slots whose selectedIngredients entry is non-null are ingredient picks
 * made there; they count toward the totals and the sale here but do not mark any card. Entry is
 * refused with a dialog when no cards pass the filter. Each pick rebuilds all item states and
 * totals. A confirmed sale resets the selection, re-sorts, and refreshes the list, the capacity
 * subtitle and the totals.
 */
using UnityEngine; 
using System.Collections.Generic; 
using System.Linq; 

public class Inventory_Sell_View : Inventory_Selection_View
{ 
    public TextContent sellCount_TC;
    public TextContent sellPrice_TC;
    public GameObject soul_GO;
    public GameObject soulNone_GO;
    /// <summary>
    /// Sort types offered in this view. The first entry is the fallback used when the stored sort
    /// type is not in this list.
    /// </summary>
    List<SortType> _availableSortType = new List<SortType>() { 
         SortType.NEW_GET,
            SortType.ATTRIBUTE,
            SortType.HP,
            SortType.ATTACK,
            SortType.RECOVER,
            SortType.RACE,
            SortType.SELL_COIN, 
            SortType.EXTRACTABLE_SOUL
    };

    /// <summary>
    /// Static, so every instance of this view shares one value through SetStoredPosition and
    /// GetStoredPosition.
    /// </summary>
    static private float _storedPosition = 0;
    private int sellCardLimit = 10;
    /// <summary>
    /// Backed by runtimeData.currentSortingType.sell as an int, so the choice persists beyond this
    /// view. A stored value outside _availableSortType reads back as NEW_GET.
    /// </summary>
    private SortType _sortType
    {
        get
        {
            var sortType = (SortType)Game.runtimeData.currentSortingType.sell;
            return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.sell = (int)value;
        }
    }

    public Inventory_Sell_View() : base() { 

    } 
      
    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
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
    /// Loads the two-button switch bar, with only the first button's light sprite shown, and routes
    /// its taps to TopButtonOnTapAction. As in the ingredient view, a non-empty selection is kept
    /// and a null or empty one is replaced with a 20-slot SelectionGridView.
    /// </summary>
    public override void Setup(View.ViewData data = null) 
    {
        base.Setup(data);
      
        _titleName = Locale.t("LABEL_494");
        _rightBtnName = Locale.t("LABEL_493"); 
        _scrollAreaRect = new Rect(15, 260, 625, 490);

        multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Inventory_SwitchButton>(ResourcesManager.PrefabLoader.ID.Inventory_SwitchButton_Prefab, multiButtonTopMenuBarContainer_T); 
        multiButtonTopMenuBar.Setup(TopButtonOnTapAction, new bool[] {true, false}, false); 
         
        sellCardLimit = 20;
         
        if (Game.runtimeData.selectionGridView == null || Game.runtimeData.selectionGridView.TotalSelectedCount <= 0) 
        { 
            Game.runtimeData.selectionGridView = new SelectionGridView(true, sellCardLimit, true); 
        }
        _UpdateInformation();
        
    } 

    /// <summary>
    /// Opens the ingredient sell view only when some ingredient quantity exists; otherwise it shows
    /// the LABEL_495 message with a Back button that does nothing more.
    /// </summary>
    public void TopButtonOnTapAction()
    {
        if (Game.runtimeData.TotalIngredientQuantity <= 0)
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            var dialog2 = new DialogBuilder();
            dialog2.SetMessage(Locale.t("LABEL_495"));
            dialog2.AddButton(Locale.t("LABEL_BACK"), () =>
            {
            });
            dialog2.Show();
        }
        else
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            var data = new ViewData();
            ViewController.SwitchView(ViewIndex.INVENTORY_SELL_INGREDIENT, data);
        }
    }

    /// <summary>
    /// Sorts before checking, so the count reflects the current sort and filter. With no cards,
    /// entry is refused. The dialog's Back button goes to the ingredient sell view when ingredient
    /// or other picks are still held, and to the inventory tab otherwise.
    /// </summary>
    public override bool ShouldEnterScene() 
    {
        Game.SortInventory(_sortType, SortCardsFor.SELL);
        if (Game.GetFilteredInventory().Count <= 0)
        {
			var dialog = new DialogBuilder();
			dialog.SetMessage(Locale.t("LABEL_495"));
			dialog.AddButton(Locale.t("LABEL_BACK"), () =>
            {
                if (Game.runtimeData.selectionGridView.TotalSelectedCount > 0){
                    ViewController.SwitchView(ViewIndex.INVENTORY_SELL_INGREDIENT);
                }else{
                    ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
                }
			});
            dialog.Show();
            return false;
        }

        // A new capacity subtitle prefab is loaded on each successful entry check.
        SetUpSubTitle();
        
        return base.ShouldEnterScene(); 
    }

    public override void OnEnterDidFinish()
    {
        _UpdateInformation();
        base.OnEnterDidFinish();
    }
     
    /// <summary>
    /// Also updates the title bar's sort button label, so the label and the list order come from
    /// the same _sortType.
    /// </summary>
    protected override List<DataCardIcon> _CreateDataCardList()
    {
        var dataList = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        Game.SortInventory(_sortType, SortCardsFor.SELL);

        foreach (var card in Game.GetFilteredInventory())
        {
            dataList.Add(new DataCardIcon(card));
        }

        return dataList;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab); 
    }

    /// <summary>
    /// A card counts as picked only if its id is in selectedIds and the slot holding it has no
    /// ingredient. The badge is that slot's 1-based index: a card in slot 2 shows "3".
    /// </summary>
    void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab) {
        prefab.enable = true;
        prefab.canSelect = true;

        if (Extensions.Contains(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId)
            && Game.runtimeData.selectionGridView.selectedIngredients[Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId)] == null)
        {
            prefab.addOn.selected_GO.SetActive(true);
            prefab.addOn.topText_TC.gameObject.SetActive(true);
            prefab.addOn.topText_TC.Text = (Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId) + 1).ToString();
            prefab.Transparent(false); 
            prefab.Dim(true);

        }
        else if (Game.runtimeData.selectionGridView.isSelectedAll)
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

    /// <summary>
    /// Picking may fill or free the selection, which changes every item's look, so all available
    /// items are rebuilt before the totals.
    /// </summary>
    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        var allItems = gridPrefab.GetAvailableItems();
        foreach (var pair in allItems)
        {
            var data_Item = (DataCardIcon)pair.Key;
            var prefab_Item = (GridViewDataCardIcon)pair.Value; 
            _InitItemState(data_Item, prefab_Item);
        }
        _UpdateInformation();
    }

    public override float OnEnter()
    {
        sellCount_TC.Text = 0 + ""; 
        menuBtn_R.IsBlocked = true;
        return base.OnEnter(); 
    }

    /// <summary>
    /// Same slot walk as in the ingredient view. Here, ingredient slots take extractableSoul and
    /// baseSellCoin from IngredientMonster rather than from a card built from the ingredient.
    /// Example: one card with 20 soul/500 coin plus one ingredient with 0 soul/50 coin gives soul
    /// 20, price 550, and "LABEL_493 (2)".
    /// </summary>
    private void _UpdateInformation()
    {
        int selectedCount = 0;
        int soulCount = 0;
        int priceCount = 0;

        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
            {
				selectedCount++;
                if (Game.runtimeData.selectionGridView.selectedIngredients[i] != null)
                {
                    soulCount += Game.runtimeData.selectionGridView.selectedIngredients[i].IngredientMonster.extractableSoul;
                    priceCount += Game.runtimeData.selectionGridView.selectedIngredients[i].IngredientMonster.baseSellCoin;

                }
                else
                {
                    soulCount += Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]).extractableSoul;
                    priceCount += Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]).sellCoin;
                } 
            }
        }

        sellCount_TC.Text = Common.number(soulCount);
        sellPrice_TC.Text = Common.number(priceCount);

        if (selectedCount > 0)
        { 
            menuBtn_R.IsBlocked = false;
            menuBtn_R.title_TC.Text = Locale.t("LABEL_493") + " (" + selectedCount + ")";
        }
        else
        {
            menuBtn_R.IsBlocked = true;
            menuBtn_R.title_TC.Text = Locale.t("LABEL_493");
        }

        soul_GO.SetActive(soulCount > 0);
        soulNone_GO.SetActive(soulCount <= 0);
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    /// <summary>
    /// Discards the selection before returning to the inventory tab, so the picks do not carry into
    /// the ingredient view.
    /// </summary>
    public override void BackPressed()
    { 
        Game.runtimeData.selectionGridView = new SelectionGridView(true, sellCardLimit, true);
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST); 

        base.BackPressed(); 
    }

    /// <summary>
    /// Each selected slot becomes a Card. Ingredients become built cards and other slots the owned
    /// card. Cards at or above Config.MIN_RARE_WARNING stars, or with hasPotentialUpgrade, are
    /// shown as icons and trigger the warning message unless their monsterId is white-listed. The
    /// token count is read before SellCards so the cutscene can show the gain.
    /// </summary>
    public override void RightPressed()
    {
        DialogBuilder dialog = new DialogBuilder(); 
        int usedSlotCount = Game.runtimeData.selectionGridView.selectedIds.Where(id => id > 0).ToList().Count;
        dialog.SetTitle(Locale.t("LABEL_830", "@num", usedSlotCount)); 
        bool shouldWarnUser = false;

        List<Card> cards = new List<Card>();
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
                
                cards.Add(card);
                if (card.star >= Config.MIN_RARE_WARNING && !Config.SELL_CARD_WARN_WHITE_LIST.Contains(card.monsterId))
                { 
                      var cardIcon = CardIcon.Create(card);
                      cardIcon.enable = false; 
                      dialog.AddSubView(cardIcon.gameObject); 
                }else if (card.hasPotentialUpgrade && !Config.SELL_CARD_WARN_WHITE_LIST.Contains(card.monsterId))
				{
					var cardIcon = CardIcon.Create(card);
					cardIcon.enable = false; 
		              dialog.AddSubView(cardIcon.gameObject); 
				}

                if (card.star >= Config.MIN_RARE_WARNING && !shouldWarnUser && !Config.SELL_CARD_WARN_WHITE_LIST.Contains(card.monsterId))
                {
                    shouldWarnUser = true; 
                }else if (card.hasPotentialUpgrade && !shouldWarnUser && !Config.SELL_CARD_WARN_WHITE_LIST.Contains(card.monsterId))
				{
					shouldWarnUser = true; 
				}
            }
        }
        if (shouldWarnUser)
        {
            dialog.SetMessage(Locale.t("LABEL_928"));
        }

        dialog.AddButton(Locale.t("LABEL_OK"), () =>
        {
            int tokenBefore = Game.runtimeData.user.drawToken;
            Game.SellCards(cards.ToArray(), () =>
            {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SOLD));
                Game.runtimeData.selectionGridView = new SelectionGridView(true, sellCardLimit, true);
                // Re-sorts with the extra flag after the sale. When the filtered inventory is then
                // empty, a dialog offering a return to the inventory tab appears once any token
                // cutscene has finished.
                Game.SortInventory(_sortType, SortCardsFor.SELL, true);
                if (Game.GetFilteredInventory().Count <= 0)
                {
                    ViewController.SwitchView(() =>
                    {
                        DialogBuilder _db = new DialogBuilder();
                        _db.SetMessage(Locale.t("LABEL_495"));
                        _db.AddButton(Locale.t("LABEL_BACK"), () =>
                        {
                            ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
                        });

                        if (Game.runtimeData.user.drawToken - tokenBefore > 0)
                        {
                            CutsceneAnimationController.Create.GetLuckyDrawToken((Game.runtimeData.user.drawToken - tokenBefore), () =>
                            {
                                _db.Show();
                            });
                        }
                        else
                        {
                            _db.Show();
                        }

                    });
                }
                else
                {
                    if (Game.runtimeData.user.drawToken - tokenBefore > 0)
                    {
                        CutsceneAnimationController.Create.GetLuckyDrawToken(Game.runtimeData.user.drawToken - tokenBefore);
                    }
                }

                // Unlike the ingredient view, no view switch follows; the list, capacity subtitle
                // and totals are refreshed in place.
                _RefreshList();
                _UpdateSubTitle();
                _UpdateInformation();
            });
        });
        dialog.AddButton(Locale.t("LABEL_CANCEL"));

        dialog.Show();
        if (PopUpDialog.instance.message_TM != null && shouldWarnUser)
        {
            PopUpDialog.instance.message_TM.GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
        }
    }
     
    public void SetUpSubTitle()
    {
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250, -85, -30));
		_UpdateSubTitle();
    }

    public void _UpdateSubTitle()
    {
        // Shows the inventory's current capacity over its maximum, for example "45/200".
        _titleSize.Setup(Game.runtimeData.user.inventory.currentCapacity + "/" + Game.runtimeData.user.inventory.maxCapacity, "box", false);
    }
} 
