/*
 * Shows the rewards that can be bought with the battle score, and runs their purchase.
 * ShouldEnterScene requests the reward list and builds everything in the reply callback: the
 * scrolling list, scroll-lock hooks and a title badge that shows the player's score. An empty list
 * or a failed request instead offers a way back to the main battle screen. Tapping an item opens a
 * buy dialog that checks score and inventory space, claims the reward, refreshes the list and
 * plays one purchase cutscene per contained item. The static scroll position survives between
 * instances, so returning keeps the list where it was.
 */
using TOS;
using UnityEngine;

public class BuDoBattle_Reward_List_View : ListView
{
    private bool _lastReward = false;

    /// <summary>
    /// Static so that a new instance of this view reopens the list at the last scroll offset.
    /// </summary>
    private static float _storedPosition = 0;
    private MenuTitleBarSize _titleSize;

    public override void Setup(ViewData data = null)
    {
        this._titleName = Locale.t("MENU_208");
        
        base.Setup(data);
    }

    public override bool ShouldEnterScene()
    {
        // The request is asynchronous and base.ShouldEnterScene() is returned right away, so the
        // list and badge are built only when the reply arrives.
        Game.GetBudoRewardList(() =>
        {
            // A null array and a zero-length array are both treated as having nothing to offer.
            if (BudoBattleManager.GetInstance().rewardAvailable == null
                || BudoBattleManager.GetInstance().rewardAvailable.Length <= 0)
            {
                // Any dialog already open is hidden before the empty-list message is shown.
                DialogBuilder.Hide();
                DialogBuilder dialog = new DialogBuilder();
                dialog.SetMessage(Locale.t("DIALOG_57"));

                dialog.AddButton(Locale.t("LABEL_BACK"), () =>
                {
                    ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN);
                });

                dialog.Show();
            }
            else
            {
                ListViewAdapter adapter = new ListViewAdapter();
                // True only when the reply holds exactly one reward.
                _lastReward = BudoBattleManager.GetInstance().rewardAvailable.Length == 1;

                foreach (BudoRewardItem budoReward in BudoBattleManager.GetInstance().rewardAvailable)
                {
                    adapter.Add(budoReward);
                }

                listPrefab = ListPrefab.Create(transform, (float position) =>
                {
                    _storedPosition = position;
                });
                listPrefab.scrollAreaRect = new Rect(0f, 260f, 640f, 490f);
                listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBuDoBattleReward_Prefab, _storedPosition);
                
                listPrefab.onItemTapped += OnItemTapped;

                // The view controller calls these hooks to freeze or release scrolling. The null
                // checks cover calls made before or after listPrefab exists.
                ViewController.SetOnLockScroll(() =>
               {
                   if (listPrefab != null)
                   {
                       listPrefab.SetScrollLock(true);
                   }
               });

                ViewController.SetOnUnlockScroll(() =>
                {
                    if (listPrefab != null)
                    {
                        listPrefab.SetScrollLock(false);
                    }
                });

                // The badge is parented under the title bar. OnExitDidFinish moves it back under
                // this view.
                _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250, -85, -30));

                _titleSize.Setup(BudoBattleManager.GetInstance().totalBudoPVEScore.ToString(), "BUDO_REWARD_TICKET", false);
                _titleSize.sprite.scale = Vector3.one * 0.5f;
                // Tapping the badge fades the music out and spawns an item animation under this
                // view. The owl dialog's close callback restores the music and destroys that
                // animation.
                _titleSize.button.onTap += () =>
                {
                    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                    AudioController.bgm.FadeOut();
                    var storyItem = ResourcesManager.PrefabLoader.Load<StoryItem_Animation>(ResourcesManager.PrefabLoader.ID.StoryItem_Animation_Prefab);
                    storyItem.transform.parent = transform;
                    storyItem.transform.localPosition = new Vector3(320f, -480f, -3000f);
                    storyItem.transform.localScale = Vector3.one;
                    storyItem.Setup(MenuIcon.IconType.BUDO_REWARD_TICKET);
                    _CreateOwlDialog(Locale.t("DIALOG_1078"), false, new Rect(320f, 480f, 0, 0), true, () =>
                    {
                        AudioController.bgm.FadeIn();
                        Destroy(storyItem.gameObject);});
                };
            }
        }, ()=> {

            DialogBuilder.Hide();
            DialogBuilder dialog = new DialogBuilder();
            dialog.SetMessage(Locale.t("DIALOG_57"));

            dialog.AddButton(Locale.t("LABEL_BACK"), () =>
            {
                ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN);
            });

            dialog.Show();
        });

        return base.ShouldEnterScene();
    }
    
    public override void OnItemTapped(System.Object data, ScrollMenuOption listOption)
    {
        Debug.Log("[Budo Battle Reward List] On Item Tapped");
        
        BudoRewardItem iData = ((BudoRewardItem)data);

        // An item is blocked only when it has none left and is not unlimited. For example,
        // remaining 0 with isInfiniteAmount true still opens the buy dialog.
        if (iData.remaining <= 0 && !iData.isInfiniteAmount)
        {
            AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
        }
        else
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            DisplayBuyItemDialog(iData);
        }
    }

    public void DisplayBuyItemDialog(BudoRewardItem _selectedReward)
    {
        ScrollMenuOptionBuDoBattleReward smo = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionBuDoBattleReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBuDoBattleReward_Prefab);
        smo.Init(_selectedReward);
        smo.SetEnableIconTouch(false);
        var dialog = new DialogBuilder();

        dialog.SetTitle(Locale.t("DIALOG_496"));
        dialog.AddSubView(smo.gameObject);
        dialog.SetMessage(_selectedReward.merchandiseDialogMessage);
        dialog.AddButton(Locale.t("DIALOG_497"), () =>
        {
            smo.OnExitDidFinish();
            // Checks run in order, and each one returns before the claim. The score is checked
            // first; with price 100 and a score of 80, only the insufficient-score dialog appears.
            // The inventory checks for cards, runes and rune essence come after it.
            if (BudoBattleManager.GetInstance().totalBudoPVEScore < _selectedReward.price)
            {
                DisplayInsufficientScoreDialog();
                return;
            }
            // Cards
            if (_selectedReward.merchandiseType == RewardType.CARD)
            {
                if (Game.runtimeData.user.inventory.isFull)
                {
                    DisplayInsufficientInventorySpace();
                    return;
                }
            }

            // Runes
            if (_selectedReward.merchandiseType == RewardType.RUNE_CUSTOM || _selectedReward.merchandiseType == RewardType.RUNE_INVENTORY)
            {
                if (Game.runtimeData.user.runesInventory.isFull)
                {
                    DisplayInsufficientInventorySpace();
                    return;
                }
            }

            // Rune Essence
            if (_selectedReward.merchandiseType == RewardType.RUNE_ESSENCE)
            {
                if (Game.runtimeData.user.runesEssenceInventory.isFull)
                {
                    DisplayInsufficientInventorySpace();
                    return;
                }
            }

            UserPurchaseReward(_selectedReward);
        
        }, false, true, 500, false, 0, !_selectedReward.canBePurchased);

        // The bulk-buy button appears only when multiple purchase is allowed, more than one unit
        // is left or the total is -1, and the item is not a mixed lucky draw. For example,
        // remaining 1 with total 5 shows no button.
        if (_selectedReward.canMultiplePurchase && (_selectedReward.remaining > 1 || _selectedReward.total == -1) && _selectedReward.merchandiseType != RewardType.MIXED_LUCKYDRAW)
        {
            BudoRewardItem selectedMultiMerchandise = _selectedReward;


            if (selectedMultiMerchandise.total == -1)
            {
                // A total of -1 marks an unlimited item, so the shop-wide buy limit is used as the
                // count.
                selectedMultiMerchandise.remaining = Shop_Merchant_Multi_Purchase_View.itemBuyLimit;
            }

            dialog.AddButton(Locale.t("LABEL_1038"), () =>
            {
                // Check if there is enough space for multi buy
                if (_selectedReward.merchandiseType == RewardType.CARD)
                {
                    // Only the card inventory is checked before handing over to the bulk-purchase
                    // view.
                    if (Game.runtimeData.user.inventory.isFull)
                    {
                        DisplayInsufficientInventorySpace();
                        return;
                    }
                }

                // The bulk-purchase view reads the item from runtime data. The ShopMode parameter
                // and the back index tell it which mode to run in and where to return.
                Game.runtimeData.selectedMerchandise = selectedMultiMerchandise;

                viewData.setParamInt("ShopMode", (int)ModeType.BUDOBATTLE);
                viewData.backViewIndex = ViewIndex.BUDO_BATTLE_REWARD_LIST;
                ViewController.SwitchView(ViewIndex.SHOP_MERCHANT_MULTI_PURCHASE, viewData);
                
            }, false, true, 500, false, 0, !selectedMultiMerchandise.canBePurchased);
        }

        dialog.AddButton(Locale.t("LABEL_CANCEL"), () =>
        {
            smo.OnExitDidFinish();
        }); 

        dialog.Show();
    }

    private void DisplayInsufficientScoreDialog()
    {
        var dialog = new DialogBuilder();

        dialog.SetTitle(Locale.t("DIALOG_493"));
        dialog.AddButton(Locale.t("LABEL_OK"), () =>
        {
        });

        dialog.Show();
    }

    private void DisplayInsufficientInventorySpace()
    {
        // After the player clears space, this requests the merchandise list and then reopens this
        // view with the same view data. If that request fails, a network dialog reopens it without
        // data.
        new InventoryRequire(() =>
        {
            ViewController.SwitchView(() =>
            {
                Game.GetMerchandiseList(() =>
                {
                    ViewController.SwitchView(ViewIndex.BUDO_BATTLE_REWARD_LIST, viewData);
                }, () =>
                {
                    PresetDialog.Create.Network_Failed(() => {
                        ViewController.SwitchView(ViewIndex.BUDO_BATTLE_REWARD_LIST);
                    }).Show();
                });
            });
        });
    }

    void UserPurchaseReward(BudoRewardItem selectedReward)
    {
        // A successful claim switches view, refetches the reward list, clears the waiting flag and
        // starts the cutscene chain at the first item. A failed refetch goes to the main battle
        // screen; a failed claim shows the expired dialog.
        Game.ClaimBudoReward(selectedReward, selectedReward.merchandiseID, 
            () =>
            {
                ViewController.SwitchView(() =>
                {
                Game.GetBudoRewardList(delegate
                    {
                        ViewController.waiting = false;
                        DisplayPurchanseCutScene(selectedReward, 0);
                    },
                        ()=>
                        {
                            PresetDialog.Create.Network_Failed(() => {
                                ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN);
                            }).Show();
                        });
                });
            },
            () => {
                this._OnExpired();
            }, 1);
    }
    /// <summary>
    /// This plays one cutscene per contained item, recursing from each completion callback. With
    /// three items, indices 0, 1 and 2 play and then this view reloads. The list must hold at least
    /// one item, because the passed index is read before any check.
    /// </summary>
    private void DisplayPurchanseCutScene(BudoRewardItem merchandise, int index)
    {
        CutsceneAnimationController.Create.Purchase(merchandise.listOfItemInThisMerchandise[index],
            () =>
            {
                index++;
                if (index < merchandise.listOfItemInThisMerchandise.Count)
                {
                    DisplayPurchanseCutScene(merchandise, index);
                }
                else
                {
                    ViewController.SwitchView(viewIdentifier);
                }
            }, false);
    }

    private void _OnExpired()
    {
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t("DIALOG_416"));
        dialog.SetMessage(Locale.t("DIALOG_417"));
        dialog.AddButton(Locale.t("LABEL_OK"), () =>
            {

                // Reloading this view fetches a fresh reward list through ShouldEnterScene.
                ViewController.SwitchView(viewIdentifier);
            });
        dialog.Show();
    }

    private void OnDestroy()
    {
        _UnloadAssets();
    }

    public override void OnExitDidFinish()
    {
        // parenting back the reward button when exiting this scene
        if (_titleSize != null)
        {
            _titleSize.transform.parent = transform;
        }
        // The hooks are cleared so the controller no longer reaches into this view's list after it
        // has exited.
        ViewController.SetOnLockScroll(null);
        ViewController.SetOnUnlockScroll(null);

        base.OnExitDidFinish();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);

        // A back index of 0 counts as unset, so the main battle screen is the fallback.
        if (viewData != null && viewData.backViewIndex != 0)
        {
            ViewController.SwitchView(viewData.backViewIndex);
        }
        else
        {
            ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN);
        }

        base.BackPressed();
    }

    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
    }

    private void _UnloadAssets()
    {
        // The texture list is the same one that _CheckAssets loads, so the two calls form a pair.
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }
}
