/*
 * Lets the player pick ingredients to sell, shows the soul and coin totals for the pick, and runs
 * the sale after a confirmation dialog. The picks live in Game.runtimeData.selectionGridView,
 * which the card sell view also uses. Setup keeps a non-empty selection, so switching between the
 * two sell views carries picks across; Back and a finished sale replace it with an empty one.
 * Whenever an item is picked, every visible item's state is rebuilt and the totals and right
 * button are recomputed from the selection's parallel selectedIds and selectedIngredients arrays.
 * The top switch button leads to the card sell view.
 */
using UnityEngine; 
using System.Collections.Generic; 
using System.Linq; 

public partial class Inventory_Sell_Ingredients_View : Inventory_Ingredient_Selection_View
{ 
    public TextContent sellCount_TC;
    public TextContent sellPrice_TC;
    public GameObject soul_GO;
    public GameObject soulNone_GO; 
    /// <summary>
    /// Static, so every instance of this view reads and writes one shared value through
    /// SetStoredPosition and GetStoredPosition.
    /// </summary>
    static private float _storedPosition = 0; 
    /// <summary>
    /// Setup raises this to 20 before any selection is built. BackPressed and a finished sale reuse
    /// it for the fresh SelectionGridView.
    /// </summary>
    private int sellCardLimit = 10; 
    
    public Inventory_Sell_Ingredients_View() : base() { 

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
    /// An existing selection survives only if it has at least one pick. A null or empty one is
    /// replaced with a new SelectionGridView sized to sellCardLimit (20).
    /// </summary>
    public override void Setup(ViewData data = null) 
    {
        base.Setup(data);
      
        _titleName = Locale.t("LABEL_494");
        _rightBtnName = Locale.t("LABEL_493"); 
         
        sellCardLimit = 20;
         
        if (Game.runtimeData.selectionGridView == null || Game.runtimeData.selectionGridView.TotalSelectedCount <= 0) 
        { 
            Game.runtimeData.selectionGridView = new SelectionGridView(true, sellCardLimit, true); 
        }
        
    } 

    public override void WillEnter()
    {
        // Set before base.WillEnter so the base entry logic already sees a 30-unit gap between
        // rows.
        GapBetweenRow = 30;
        base.WillEnter();
    }

    public override bool ShouldEnterScene() 
    {
        return base.ShouldEnterScene(); 
    }

    public override void OnEnterDidFinish()
    {
        // Totals are filled here, after entry, replacing the zero and blocked button that OnEnter
        // set up.
        _UpdateInformation();
        base.OnEnterDidFinish();
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab); 
    }

    /// <summary>
    /// Chooses one of three looks for an item: picked (marked and numbered), unpickable
    /// (transparent), or normal. The error log only reports a non-ingredient item; the method
    /// carries on.
    /// </summary>
    void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab) {
        if (data.type != DataCardIcon.Type.INGREDIENT)
        {
            Debug.LogError("data is not ingredient!");
        } 
        prefab.enable = true;
        prefab.canSelect = true; 

        // An ingredient can sit in several selection slots. The badge shows the highest slot it
        // holds, 1-based: indices {0, 3} give "4".
        if (prefab.addOn.IngredientSelectedQuantity > 0)
        { 
            prefab.addOn.selected_GO.SetActive(true);
            prefab.addOn.topText_TC.gameObject.SetActive(true);
            
            prefab.addOn.topText_TC.Text = (prefab.addOn.ingredientIndices.Max() + 1)+"";
            prefab.Transparent(false); 
            prefab.Dim(true);

        }
        else if (Game.runtimeData.selectionGridView.isSelectedAll || data.ingredient.Quantity <= 0)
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
    /// A pick can fill the selection and change isSelectedAll, which alters every item's state. So
    /// all available items are rebuilt, not only the tapped one. An item that can't be picked opens
    /// a card popup instead.
    /// </summary>
    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab) { 
        if (prefab.canSelect && data.ingredient.Quantity > 0)
        { 
            var allItems = gridPrefabWithTitle.GetAvailableItems();
            foreach (var pair in allItems)
            {
                var data_Item = (DataCardIcon)pair.Key;
                var prefab_Item = (GridViewDataCardIcon)pair.Value; 
                _InitItemState(data_Item, prefab_Item);
            } 
            _UpdateInformation(); 
        }
        else
        {
            CardViewController.PopUp(data.ingredient.CreateFakeCard(), prefab as iMonoBehaviour, () => { });
        } 
    }
     
    public override float OnEnter()
    {
        // sellCount_TC shows the soul total, so zero is its starting value. The right button stays
        // blocked until _UpdateInformation finds a pick.
        sellCount_TC.Text = 0 + ""; 
        menuBtn_R.IsBlocked = true;
        return base.OnEnter(); 
    }

    /// <summary>
    /// Walks the selection slots. A slot counts when its id is positive. Ingredient slots are
    /// priced through a card made from the ingredient, and other slots through the owned card with
    /// that id. Example: two ingredient slots worth 5 soul/100 coin each and one card worth 0
    /// soul/300 coin give soul 10, price 500, and the button title "LABEL_493 (3)".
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
                    Card card = Game.runtimeData.selectionGridView.selectedIngredients[i].CreateFakeCard();
                    soulCount += card.extractableSoul;
                    priceCount += card.sellCoin;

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
         
        // Exactly one of the two soul objects is active: the first when the total is above zero,
        // the other otherwise.
        soul_GO.SetActive(soulCount > 0);
        soulNone_GO.SetActive(soulCount <= 0);
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    public override void BackPressed()
    { 
        // Leaving discards the selection, so entering again starts with no picks.
        Game.runtimeData.selectionGridView = new SelectionGridView(true, sellCardLimit, true);
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.INVENTORY_TAB_INGREDIENT_LIST); 
        Game.runtimeData.newStackableMonsterList.Clear();
        Game.UserInfoUpdated();
        base.BackPressed(); 
    }

    /// <summary>
    /// Builds a confirmation dialog titled with the number of filled slots. Each picked item
    /// becomes a Card, using the same ingredient-or-owned-card rule as _UpdateInformation. A card
    /// at or above Config.MIN_RARE_WARNING stars, or one with hasPotentialUpgrade, gets its icon
    /// added to the dialog and turns on the warning message, unless its monsterId is on the warning
    /// white list.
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
            // The draw-token count is captured before the sale so the gain can be measured
            // afterwards: 3 before and 5 after plays the token cutscene for 2.
            int tokenBefore = Game.runtimeData.user.drawToken;
            Game.SellCards(cards.ToArray(), () =>
            {
                AudioController.sfx.Play(TOS.SfxId.SOLD);
                Game.runtimeData.selectionGridView = new SelectionGridView(true, sellCardLimit, true);
                Game.SortIngreditentInventory();
                // With no ingredients left, the next view shows a dialog whose Back button returns
                // to the ingredient tab. When tokens were gained, that dialog waits until the
                // token cutscene ends.
                if (Game.runtimeData.TotalIngredientQuantity <= 0)
                {
                    ViewController.SwitchView(() =>
                    {
                        var _db = new DialogBuilder();
                        _db.SetMessage(Locale.t("LABEL_495"));
                        _db.AddButton(Locale.t("LABEL_BACK"), () =>
                        {
                            ViewController.SwitchView(ViewIndex.INVENTORY_TAB_INGREDIENT_LIST);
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

                // These run after the view switches above are requested, so the list and totals
                // reflect the new empty selection and the sorted inventory.
                _RefreshList();
                UpdateTopRightColumnUIDisplay();
                _UpdateInformation();
                ViewController.SwitchView(ViewIndex.INVENTORY_SELL_INGREDIENT);
            });
        });
        dialog.AddButton(Locale.t("LABEL_CANCEL"));

        dialog.Show();
        // The warning material goes on the shared PopUpDialog instance's message mesh, not on the
        // builder, and is skipped when that mesh is null.
        if (PopUpDialog.instance.message_TM != null && shouldWarnUser)
        {
            PopUpDialog.instance.message_TM.GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
        }
    } 

    /// <summary>
    /// Splits the ingredient inventory into titled sections, starting a new one whenever an item's
    /// type differs from the one before. Grouping therefore depends on item order: types A, A, B, A
    /// give three sections, two of them titled A. The null check makes the first item open a
    /// section even when its type is NONE.
    /// </summary>
    protected override List<GridPrefabWithTitle_Title> _CreateGridPrefabWithTitleList()
    {
        var Grid_Prefab_With_Titles = new List<GridPrefabWithTitle_Title>();
        Game.SortIngreditentInventory();
        Monster.IngredientType curIngredientType = Monster.IngredientType.NONE;
        GridPrefabWithTitle_Title curGridPrefabWithTitle = null;

        foreach (var ingredient in Game.GetFilteredIngredientInventory())
        {
            if (curIngredientType != ingredient.IngredientType || curGridPrefabWithTitle == null)
            {
                curGridPrefabWithTitle = ResourcesManager.PrefabLoader.Load<GridPrefabWithTitle_Title>(ResourcesManager.PrefabLoader.ID.GridPrefabWithTitle_Title);
                curGridPrefabWithTitle.DataCardIcons = new List<DataCardIcon>();
                curIngredientType = ingredient.IngredientType;
                curGridPrefabWithTitle.Title = Common.IngredientType2Name(curIngredientType);
                Grid_Prefab_With_Titles.Add(curGridPrefabWithTitle);
                // Each section is registered with the adapter as it is created, in addition to
                // being returned in the list.
                adapter.Add(curGridPrefabWithTitle, "");
            }
            curGridPrefabWithTitle.DataCardIcons.Add(new DataCardIcon(ingredient));
        }

		return Grid_Prefab_With_Titles;  
    }

	protected override void TopButtonOnTapAction() 
	{
		// The card inventory is sorted for selling first, so the emptiness check below counts what
		// the card sell view would list.
		Game.SortInventory(SortType.NONE, SortCardsFor.SELL);
		if (Game.runtimeData.sortedInventory.Count <= 0) 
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
			ViewData data = new ViewData();
		ViewController.SwitchView(ViewIndex.INVENTORY_SELL, data); 
		}
	}
} 
