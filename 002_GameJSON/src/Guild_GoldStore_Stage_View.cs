/*
 * Lists the guild gold store's purchasable stages and lets guild leaders buy them and other
 * members like or unlike them. Entry builds a scroll list from the stage merchandise already held
 * in runtime data, and exit clears that list. The list must therefore be fetched again before the
 * next entry, or the empty-store dialog appears. A purchase or like is sent to the server. On
 * success the stage list is refetched and the view is switched to again so it rebuilds. A purchase
 * also plays one cutscene per bought item before that switch.
 */
using System;
using System.Linq;
using UnityEngine;

public class Guild_GoldStore_Stage_View : ListView
{
    /// <summary>
    /// Static and updated by the list's scroll callback, so reopening the view restores the last
    /// scroll position.
    /// </summary>
    private static float _storedPosition = 0;

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("LABEL_1279");
    }
    
    public override bool ShouldEnterScene()
    {
        // With no stages loaded, the empty-store dialog is shown and entry is refused before any
        // list is built.
        if (Game.runtimeData.guildPurchaseStages.Count <= 0)
        {
            DisplayGuildStageStoreEmptyDialog();
            return false;
        }

        var adapter = new ListViewAdapter();
        
        foreach (var i in Game.runtimeData.guildPurchaseStages)
        {
            adapter.Add(i);
        }

        listPrefab = ListPrefab.Create(transform, (float position) => { 
            _storedPosition = position; 
        });
        
        // The saved position is passed in so the new list opens where the previous one was left.
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionMerchandise_Prefab, _storedPosition);

        ViewController.SetOnLockScroll(delegate
        {
            // Null checks keep the scroll lock and unlock callbacks harmless when no list prefab
            // exists.
            if (listPrefab != null)
            {
                listPrefab.SetScrollLock(true);
            }
        });

        ViewController.SetOnUnlockScroll(delegate
        {
            if (listPrefab != null)
            {
                listPrefab.SetScrollLock(false);
            }
        });

        return base.ShouldEnterScene();
    }
    
    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
    }

    public override void OnExitDidFinish()
    {
        // Clearing the stages here is why every path that re-enters this view refetches the
        // purchase list first.
        Game.runtimeData.guildPurchaseStages.Clear();
        base.OnExitDidFinish();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        var merchandise = (Merchandise)data;
        // Items with none left are blocked only when their amount is finite. Infinite items pass
        // even when remaining is 0.
        if (merchandise.remaining <= 0 && !merchandise.isInfiniteAmount)
        {
            AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
            return;
        }

        // Leaders get the buy flow; every other member gets the like or unlike flow.
        if (Game.runtimeData.user.guild.isUserInLeadership)
        {
            OnItemTapped_GuildLeader(merchandise);
        }
        else
        {
            OnItemTapped_GuildMember(merchandise);
        }
    }

    private void OnItemTapped_GuildLeader(Merchandise selectedMerchandise)
    {
        if (CheckPurchaseStageLocked(selectedMerchandise))
        {
            AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
            PresetDialog.Basic.MessageOK(Locale.t("LABEL_1310"), () => {
                // no code needed here
            }).Show();
        }
        else
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            DisplayBuyItemDialog(selectedMerchandise);
        }
    }

    private void OnItemTapped_GuildMember(Merchandise selectedMerchandise)
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        DisplayLikeItemDialog(selectedMerchandise);
    }
        
    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
    }

    /// <summary>
    /// A stage counts as locked when the item is a guild stage purchase and some purchased record
    /// has the same stage id with an end time still in the future. For example, end time 1000 at
    /// timestamp 900 is locked, and at 1000 it is not. With no purchase records the result is
    /// false.
    /// </summary>
    private bool CheckPurchaseStageLocked(Merchandise _merchandise)
    {
        bool _isLocked = false;

        foreach(var i in Game.runtimeData.userPurchasedStage)
        {
            if (_merchandise.merchantType == Merchandise.MerchantType.GUILD &&
                _merchandise.merchandiseType == TOS.RewardType.STAGE_PURCHASE &&
                i.stageId == (int)_merchandise.merchandiseContent &&
                Common.getTimeStamp() < i.endTime)
            {
                _isLocked = true;
                break;
            }
        }

        return _isLocked;
    }

    private void DisplayGuildStageStoreEmptyDialog()
    {
        PresetDialog.Basic.MessageOK(Locale.t("DIALOG_425"), () =>
        {
            ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
        }).Show();
    }

    private void DisplayInsufficientGoldDialog()
    {
        PresetDialog.Basic.MessageOK(Locale.t("LABEL_350"), () =>
        {
            // no code needed here
        }).Show();
    }

    private void DisplayLikeItemDialog(Merchandise selectedMerchandise)
    {
        // Each dialog loads its own preview row. Every button calls OnExitDidFinish on it before
        // acting so the preview is finished with whichever button closes the dialog.
        var smo = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionMerchandise>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionMerchandise_Prefab);
        smo.Init(selectedMerchandise);

        DialogBuilder dialogBuilder = new DialogBuilder();

        // The dialog offers the opposite of the current state: a liked item can be unliked and
        // sends false, and an unliked one sends true.
        if(selectedMerchandise.userLiked == true)
        {
            dialogBuilder.SetTitle(Locale.t("DIALOG_1023"));
            dialogBuilder.AddSubView(smo.gameObject);
            dialogBuilder.SetMessage(Locale.t("DIALOG_1024"));

            dialogBuilder.AddButton(Locale.t("LABEL_1299"), delegate() {
                smo.OnExitDidFinish();
                LikeItem(selectedMerchandise, false);
            });
            dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), delegate() {
                smo.OnExitDidFinish();
            });
        }
        else
        {
            dialogBuilder.SetTitle(Locale.t("DIALOG_1019"));
            dialogBuilder.AddSubView(smo.gameObject);
            dialogBuilder.SetMessage(Locale.t("DIALOG_1020"));

            dialogBuilder.AddButton(Locale.t("LABEL_1298"), delegate()
            {
                smo.OnExitDidFinish();
                LikeItem(selectedMerchandise, true);
            });
            dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), delegate()
            {
                smo.OnExitDidFinish();
            });
        }

        dialogBuilder.Show();
    }

    private void DisplayBuyItemDialog(Merchandise selectedMerchandise)
    {
        var smo = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionMerchandise>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionMerchandise_Prefab);
        smo.Init(selectedMerchandise);

        DialogBuilder dialogBuilder = new DialogBuilder();

        dialogBuilder.SetTitle(Locale.t("DIALOG_406"));
        dialogBuilder.AddSubView(smo.gameObject);

        switch(selectedMerchandise.merchandiseType)
        {
            case TOS.RewardType.STAGE_PURCHASE:
                // The content is turned into a string and parsed to an int so it can key the stage
                // table. An unknown id leaves the floor text empty and still shows the message.
                string stageID = selectedMerchandise.merchandiseContent.ToString();
                var stageIDInt = MParser.ParseToInt(ref stageID);
                Stage selectedStage = null;
                Game.database.stages.TryGetValue(stageIDInt, out selectedStage);
                string stageFloorStr = string.Empty;
                if(selectedStage != null)
                {
                    // Floors are read in reverse order, and each non-null floor's name is put on
                    // its own line.
                    foreach(var floor in selectedStage.floors.Reverse())
                    {
                        if(floor.Value != null)
                        {
                            stageFloorStr += floor.Value.name + '\n';
                        }
                    }
                }
                string formattedStageFloorString = Locale.t("DIALOG_1021", "@message", stageFloorStr);
                dialogBuilder.SetMessage(formattedStageFloorString);

                break;
        }

        dialogBuilder.AddButton(Locale.t("LABEL_1037"), delegate ()
        {
            smo.OnExitDidFinish();

            // Coins are checked when the button is pressed rather than when the dialog opens. The
            // button is also disabled outright when the item cannot be purchased.
            if (Game.runtimeData.user.guild.coins < selectedMerchandise.price)
            {
                DisplayInsufficientGoldDialog();
                return;
            }

            PurchaseMerchandise(selectedMerchandise, amount: 1);
        }, forceDisable: !selectedMerchandise.canBePurchased);

        dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), delegate ()
        {
            smo.OnExitDidFinish();
        });

        dialogBuilder.Show();
    }

    private void PurchaseMerchandise(Merchandise selectedMerchandise, int amount = 1)
    {
        // The purchase request is keyed by the parsed merchandise ID, whereas the locked check and
        // the buy dialog use the merchandise content.
        var merchandiseContentID = MParser.ParseToInt(ref selectedMerchandise.merchandiseID);

        switch(selectedMerchandise.merchandiseType)
        {
            case TOS.RewardType.STAGE_PURCHASE:
                Game.PurchaseGuildStage(merchandiseContentID, 
                    delegate() 
                    {
                        // Chat payload is title|isLeader|content, for example "Stage A|True|42".
                        string content = selectedMerchandise.merchandiseTitle + "|" + 
                            (Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid).ToString() + "|" +
                            selectedMerchandise.merchandiseContent.ToString();
        
                        SocialSharing social = new SocialSharing(ChatManager.MessageType.LEADER_PURCHASED_STAGE, content);
                        social.Share(SocialSharing.Platform.GUILD_CHAT_ROOM, delegate() { });

                        ViewController.SwitchView(delegate() 
                        {
                            // Inside the view switch, the list cleared on exit is fetched again.
                            // Waiting is cleared only after it arrives, and then the cutscenes
                            // start from the first item.
                            Game.GetGuildStagePurchaseList(delegate ()
                            {
                                ViewController.waiting = false;
                                DisplayPurchaseCutScene(selectedMerchandise, 0);
                            }, delegate ()
                            {
                                PresetDialog.Create.Network_Failed(() =>
                                {
                                    ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
                                }).Show();
                            });
                        });
                    },
                    delegate ()
                    {
                        PresetDialog.Create.Network_Failed(() =>
                        {
                            ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
                        }).Show();
                    });
                break;
        }
    }

    private void LikeItem(Merchandise selectedMerchandise, bool isLike)
    {
        int merchandiseContentID = MParser.ParseToInt(ref selectedMerchandise.merchandiseID);
        // The server takes the like state as an int: 1 to like, 0 to unlike.
        int islikeInt = (isLike == true) ? 1 : 0;
        Game.CommentGuildStage(merchandiseContentID, islikeInt, delegate ()
        {
            ViewController.SwitchView(delegate ()
            {
                Game.GetGuildStagePurchaseList(delegate ()
                {
                    ViewController.waiting = false;
                    // Switching to this view's own identifier rebuilds the list from the freshly
                    // fetched stages so the new like state is shown.
                    ViewController.SwitchView(viewIdentifier);
                }, delegate ()
                {
                    PresetDialog.Create.Network_Failed(() =>
                    {
                        ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
                    }).Show();
                });
            });
        },
        delegate ()
        {
            PresetDialog.Create.Network_Failed(() =>
            {
                ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
            }).Show();
        });
    }

    private void DisplayPurchaseCutScene(Merchandise selectedMerchandise, int index)
    {
        // The item list must hold at least one entry. Each cutscene's completion plays the next
        // one, and after the last the view is rebuilt. Three items play indexes 0, 1 and 2, then
        // the view switches.
        CutsceneAnimationController.Create.Purchase(selectedMerchandise.listOfItemInThisMerchandise[index], delegate()
        {
            index += 1;
            if(index < selectedMerchandise.listOfItemInThisMerchandise.Count)
            {
                DisplayPurchaseCutScene(selectedMerchandise, index);
            }
            else
            {
                ViewController.SwitchView(viewIdentifier);
            }
        },
        false);
    }
}
