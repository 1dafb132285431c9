/*
 * Shows the soul shop: merchandise of category 2 that is bought with the user's soul.
 * ShouldEnterScene sorts the shared runtime merchandise list and loads the adapter with category-2
 * items that have not expired. If none are left, it shows an empty-shop dialog and refuses entry.
 * WillEnter builds the grid from that adapter and restores the last scroll offset, which is held
 * in a static field. Tapping an item runs soul, inventory and expiry checks before a purchase
 * popup opens. The back and inventory-full paths both fetch the merchandise list again before
 * switching view, and fall back to the purchase menu if the network fails.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;
using Dialog = DialogBuilder;

public class Shop_Merchant_Soul_Exchange_View : GridView {
    [SerializeField]
    public GameObject Containter_GO;
    [SerializeField]
    public tk2dSlicedSprite ContainerSprite;
    [SerializeField]
    public GameObject bottomMask_GO;
    protected MenuTitleBarSize _titleSize;

    ListViewAdapter adapter = new ListViewAdapter();
    List<Merchandise> merchantMarketList = new List<Merchandise>();

    List<DataCardIcon> dataCardIcon;

    bool haveSoulDisplay;
    GameObject soul_go;

    float yExtend = Common.SHOP_SOUL_EXCHANGE_EXTEND_Y;
    float xTranslate = Common.SHOP_SOUL_EXCHANGE_TRANSLATE_X;

    ViewIndex fromVP;

    /// <summary>
    /// Static, so the scroll offset outlives this view instance: the grid's scroll callback writes
    /// it, and the next WillEnter passes it back to the grid.
    /// </summary>
    private static float _storedPosition = 0;

    public void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public float GetStoredPosition()
    {
        return _storedPosition;
    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        titleBar.DisableButton();
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        haveSoulDisplay = true;
        this._titleName = Locale.t("LABEL_1379");

        // Falls back to SHOP_MERCHANT_MENU_14_1 when no "fromVP" was passed; BackPressed hands
        // this value on to the menu it returns to.
        this.fromVP = data.paramObject("fromVP") == null ? ViewIndex.SHOP_MERCHANT_MENU_14_1 : data.paramObject<ViewIndex>("fromVP");

        Containter_GO.transform.localPosition = new Vector3(0f, -190f, -1000f);
        ContainerSprite.dimensions = new Vector2(1450f, yExtend);
        // Adds xTranslate to the mask's y coordinate only; x and z keep their current values.
        bottomMask_GO.transform.localPosition = new Vector3(bottomMask_GO.transform.localPosition.x, bottomMask_GO.transform.localPosition.y + xTranslate, bottomMask_GO.transform.localPosition.z);
    }

    public override bool ShouldEnterScene()
    {
        Game.SortMerchandise(SortType.MERCHANT_SOUL_SHOP_SORT);
        merchantMarketList = Game.runtimeData.merchandises;

        foreach (Merchandise merchandise in merchantMarketList)
        {
            if (merchandise.category == 2)
            {
                // An item is kept while the time difference to now is zero or more; an endTime of
                // 0 is kept regardless of the difference.
                if (Common.timeDifference(merchandise.endTime.GetDateTime(), Common.UtcNow).TotalSeconds >= 0 || merchandise.endTime == 0) // endTime is 0, which means umlimited, so dont worry
                {
                    adapter.Add(merchandise);
                }
            }
        }

        // Returning false keeps the scene from being entered; the dialog's back button is the only
        // way on, to the purchase menu.
        if (adapter.Count <= 0)
        {
            DisplayMerchandiseEmptyDialog();
            return false;
        }

        // gridPrefab is only created later in WillEnter, so both lock callbacks check for null
        // rather than assume the grid exists.
        ViewController.SetOnLockScroll(() => { if (gridPrefab != null) { gridPrefab.SetScrollLock(true); } });
        ViewController.SetOnUnlockScroll(() => { if (gridPrefab != null) { gridPrefab.SetScrollLock(false); } });

        return base.ShouldEnterScene();
    }

    public override void WillEnter()
    {
        _CheckAssets();
        // The grid reports each scroll position through this callback into the static field.
        gridPrefab = GridPrefab.Create(transform, (float position) => { SetStoredPosition(position); });
        gridPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.MerchandiseGridOption_Prefab, 4, GetStoredPosition(), null);
        
        SetUpSubTitle();
        base.WillEnter();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        // The merchandise list is fetched again before the switch back, so the menu opens with
        // fresh data; on failure the network dialog leads to the purchase menu instead.
        ViewController.SwitchView(() =>
        {
            Game.GetMerchandiseList(() =>
            {
                viewData.setParamObject("fromVP", fromVP);
                viewData.setParamObject("haveTopButton", true);
                ViewController.SwitchView(ViewIndex.SHOP_MERCHANT_MENU_14_1, viewData);
            }, () =>
            {
                Dialog dialog = PresetDialog.Create.Network_Failed(() =>
                {
                    ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
                });
                dialog.Show();
            });
        });
        base.BackPressed();
    }

    public override void OnExitDidFinish()
    {
        // _titleSize is only created by SetUpSubTitle, so it may still be null if the view exits
        // before WillEnter ran.
        if (_titleSize != null)
        {
            Destroy(_titleSize.gameObject);
        }
    }

    public override void OnItemTapped(object data, GridOption gridOption)
    {
        Merchandise selectedMerchandise = (Merchandise)data;
        // Blocked only when stock is used up and the item is not infinite; for example, remaining
        // 0 with isInfiniteAmount true still opens the buy dialog.
        if (selectedMerchandise.remaining <= 0 && !selectedMerchandise.isInfiniteAmount)
        {
            AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
        }
        else
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            DisplayBuyItemDialog(selectedMerchandise);
        }
    }

    protected override void _RefreshList()
    {
        _RenewAdapter();
        gridPrefab.Refresh(adapter);
    }

    #region MerchandiseDetail
    /// <summary>
    /// Unlike the filter in ShouldEnterScene, this keeps every category-2 item, expired ones
    /// included; expiry is caught later in DisplayBuyItemDialog. merchantMarketList refers to the
    /// runtime list taken at entry.
    /// </summary>
    void _RenewAdapter()
    {
        adapter = new ListViewAdapter();

        foreach (Merchandise merchandise in merchantMarketList)
        {
            if (merchandise.category == 2)
            {
                adapter.Add(merchandise);
            }
        }
    }

    protected override bool _ShowFilter()
    {
        return false;
    }
    #endregion

    #region EnergySetup
    public void SetUpSubTitle()
    {
        if (haveSoulDisplay == true)
        {
            // The soul icon and title bar element are created once and reused, so later calls only
            // update the text instead of stacking new instances.
            if (soul_go == null)
            {
                soul_go = (GameObject)Instantiate(Resources.Load("Prefabs/" + ResourcesManager.PrefabLoader.ID.SoulIcon_Prefab.ToString()));
            }

            if (_titleSize == null)
            {
                _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250f, -85f, -30f));
            }

            // Shows the user's current soul balance next to the icon.
            _titleSize.Setup(Game.runtimeData.user.soul.ToString(), soul_go);
        }
        else
        {
            soul_go = null;
            _titleSize = null;
        }
    }
    #endregion

    #region Dialogs
    void DisplayMerchandiseEmptyDialog()
    {
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetMessage(Locale.t("DIALOG_425"), 0f, 0f);
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        dialog.AddButton(Locale.t("LABEL_BACK"), () =>
        {
            ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
        }, false, true, 500f);   
        dialog.Show();
    }

    public void DisplayBuyItemDialog(Merchandise _selectedMerchandise)
    {
        // Checks run in order: soul balance, then inventory space for the item's reward type, then
        // expiry. The first failure shows its dialog and stops. int.Parse throws if requireValue
        // is not a plain integer.
        if (Game.runtimeData.user.soul < int.Parse(_selectedMerchandise.requireValue))
        {
            DisplayInsufficientSoulDialog();
            return;
        }

        if (_selectedMerchandise.merchandiseType == RewardType.CARD && Game.runtimeData.user.inventory.isFull)
        {
            DisplayInsufficientInventorySpace();
            return;
        }

        if (_selectedMerchandise.merchandiseType == RewardType.RUNE_CUSTOM || _selectedMerchandise.merchandiseType == RewardType.RUNE_INVENTORY)
        {
            if (Game.runtimeData.user.runesInventory.isFull)
            {
                DisplayInsufficientInventorySpace();
                return;
            }
        }

        if (_selectedMerchandise.merchandiseType == RewardType.RUNE_ESSENCE)
        {
            if (Game.runtimeData.user.runesEssenceInventory.isFull)
            {
                DisplayInsufficientInventorySpace();
                return;
            }
        }        

        // The entry filter keeps a difference of exactly 0 (>= 0), but here 0 counts as expired
        // (<= 0), so such an item is listed yet cannot be bought.
        if (Common.timeDifference(_selectedMerchandise.endTime.GetDateTime(), Common.UtcNow).TotalSeconds <= 0 && _selectedMerchandise.endTime != 0) // endTime is 0, which means umlimited, so dont worry
        {
            DisplayExpiredTimeDialog();
            return;
        }

        // Only items that pass every check reach the popup, which takes the selected merchandise
        // through its Setup.
        SoulPurchasePopUpDialog soulPurchasePopUpDialog = ResourcesManager.PrefabLoader.Load<SoulPurchasePopUpDialog>(ResourcesManager.PrefabLoader.ID.SoulPurchasePopUpDialog_Prefab);
        soulPurchasePopUpDialog.Setup(_selectedMerchandise);
    }

    void DisplayExpiredTimeDialog()
    {
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t("LABEL_1410"), 0f, 0f);
        dialog.AddButton(Locale.t("LABEL_OK"), () => { }, false, true, 500f);
        dialog.Show();
    }

    void DisplayInsufficientSoulDialog()
    {
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t("LABEL_434"), 0f, 0f);
        dialog.AddButton(Locale.t("LABEL_OK"), () => { }, false, true, 500f);
        dialog.Show();
    }

    void DisplayInsufficientInventorySpace()
    {
        // If the user follows the inventory prompt, the back target is set to the merchant menu,
        // the merchandise list is fetched again and the soul menu opens; a network failure leads
        // to the purchase menu.
        new InventoryRequire(() =>
        {
            viewData.backViewIndex = ViewIndex.SHOP_MERCHANT_MENU_14_1;
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            ViewController.SwitchView(() =>
            {
                Game.GetMerchandiseList(() =>
                {
                    ViewController.SwitchView(ViewIndex.SHOP_SOUL_MENU);
                }, () =>
                {
                    Dialog dialog = PresetDialog.Create.Network_Failed(() =>
                    {
                        ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
                    });
                    dialog.Show();
                });
            });
        });
    }
    #endregion

    void OnDestroy()
    {
        _UnloadAssets();
    }


    // Asset Loading
    private void _CheckAssets()
    {
        // Loads the UI textures for liquidableAssets when the view enters; _UnloadAssets releases
        // the same set when the object is destroyed.
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
    }
    // Asset Loading
    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }
}
