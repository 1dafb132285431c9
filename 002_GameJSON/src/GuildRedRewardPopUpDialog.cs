/*
 * Runs a popup for sending a guild red reward to one member. Setup fills the labels from the
 * reward and member, creates the icon and wires every button. Plus, minus, add-ten and clear all
 * go through UpdateIngredientCount, which reads the current amount back from currAmount_TC, clamps
 * it, and rewrites the amount and remaining labels. Holding plus or minus starts a coroutine that
 * repeats the tap handler while a flag stays true, and finger up, move or leave clears that flag.
 * Confirm sends the chosen amount, then closes the dialog and refreshes the member list.
 */
using System;
using System.Collections;
using TOS;
using UnityEngine;

public class GuildRedRewardPopUpDialog : Button
{
    /// <summary>
    /// True while a long press on plus is held; LongTapPlus loops on it, and the finger-up, move
    /// and leave handlers clear it to end that loop.
    /// </summary>
    private bool _plusLongTapping;
    private bool _minusLongTapping;
    public Button closeBtn;
    public TextContent name_TC;
    public Transform iconPosition;
    public TextContent currAmount_TC;
    public Button plusBtn;
    public Button minusBtn;
    public TextContent remaining_TC;
    public TextContent cost_TC;
    public TextContent confirm_Lbl;
    public TextContent cancel_Lbl;
    public TextContent timeleft_Lbl;
    public Button confirmBtn;
    public Button addTenBtn;
    public Button clearBtn;

    /// <summary>
    /// Amount chosen to send; UpdateIngredientCount re-reads it from currAmount_TC before each
    /// change, so the label and this field move together.
    /// </summary>
    private int currItemCount;
    private int maxCount = 99;

    public tk2dSpriteCollectionData menuIconCollection;
    private RalteZa.SpriteView cardIconSpriteView;

    private Card _card;
    private Rune _rune;

    private RuneIcon tempRuneIcon;
    private GameJSON.GuildRedReward selectedReward;
    private MenuIcon tempMenuIcon;

    private CardIcon tempCardIcon;
    private int monsterId;
    private int targetMemberUid;
    private int rewardId;

    public void Update()
    {
    }

    public void Setup(GameJSON.GuildRedReward rewardInfo, Helper targetMember)
    {
        name_TC.Text = targetMember.name;
        name_TC.Commit();
        selectedReward = rewardInfo;
        remaining_TC.Text = selectedReward.remain.ToString();
        remaining_TC.Commit();

        // The count is written to the label and parsed back, so the label holds a number before
        // UpdateIngredientCount first parses it; on a fresh dialog that number is 0.
        currAmount_TC.Text = currItemCount.ToString();
        currAmount_TC.Commit();
        currItemCount = int.Parse(currAmount_TC.Text);
        this.targetMemberUid = targetMember.uid;
        this.rewardId = selectedReward.id;

        tempMenuIcon = MenuIcon.Create(MenuIcon.IconType.CHOCOLATE_COIN_REWARD, this.iconPosition);
        tempMenuIcon.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

        this.addTenBtn.onTap += () =>
        {
            this.UpdateIngredientCount(10);
        };

        this.clearBtn.onTap += () =>
        {
            // Subtracting a large value drives the count below zero in each branch that applies
            // it, where it is clamped to 0 and the full remain is shown; e.g. count 5, remain 20
            // gives 5 - 99999, clamped to 0, remaining 20.
            this.UpdateIngredientCount(-99999);
            this.currItemCount = 0;
        };

        this.transform.position = new Vector3(-9465f, -10445f, -6900f);

        // Adds listener to the add & remove buttons
        this.plusBtn.onTap += () =>
        {
            this.UpdateIngredientCount(1);
        };

        this.plusBtn.onLongTap += () =>
        {
            this._plusLongTapping = true;
            this.StartCoroutine(this.LongTapPlus());
        };

        this.plusBtn.onFingerUp += v2 =>
        {
            this._plusLongTapping = false;
            this.StopCoroutine(this.LongTapPlus());
        };

        this.plusBtn.onFingerMove += v2 =>
        {
            this._plusLongTapping = false;
            this.StopCoroutine(this.LongTapPlus());
        };

        this.plusBtn.onLeave += () =>
        {
            this._plusLongTapping = false;
            this.StopCoroutine(this.LongTapPlus());
        };

        this.minusBtn.onTap += () =>
        {
            this.UpdateIngredientCount(-1);
        };

        this.minusBtn.onLongTap += () =>
        {
            this._minusLongTapping = true;
            this.StartCoroutine(this.LongTapMinus());
        };

        this.minusBtn.onFingerUp += v2 =>
        {
            this._minusLongTapping = false;
            this.StopCoroutine(this.LongTapMinus());
        };

        this.minusBtn.onFingerMove += v2 =>
        {
            this._minusLongTapping = false;
            this.StopCoroutine(this.LongTapMinus());
        };

        this.minusBtn.onLeave += () =>
        {
            this._minusLongTapping = false;
            this.StopCoroutine(this.LongTapMinus());
        };

        this.closeBtn.onTap += () =>
        {
            Destroy(gameObject);
        };
        this.cancel_Lbl.Text = Locale.t("LABEL_CANCEL");
        this.confirm_Lbl.Text = Locale.t("LABEL_OK");
        this.confirm_Lbl.Commit();

        this.timeleft_Lbl.Text = Locale.t("LABEL_1384");
        this.timeleft_Lbl.Commit();

        this.confirmBtn.onTap += () =>
        {
            if (currItemCount > 0) {        // 1개 이상 일때만 처리
                // On success the dialog is destroyed, then the member list is refetched; if that
                // works the red reward list opens, otherwise Flow.NoListReturn runs and then guild
                // main opens. A failed send only logs, leaving the dialog open with its amount.
                Game.SendGuildRedReward(this.targetMemberUid, this.rewardId,
                this.currItemCount,
                () =>
                {
                    Destroy(gameObject);
                    Game.GuildSystem.GetMemberList(() =>
                    {
                        ViewController.SwitchView(ViewIndex.GUILD_MEMBER_REDREWARD_LIST, null);
                    }, () =>
                    {
                        Flow.NoListReturn(() =>
                        {
                            ViewController.SwitchView(ViewIndex.GUILD_MAIN, null);
                        });
                    });
                    Debug.Log("send reward success");
                    return;

                },
                () =>
                {
                    Debug.Log("send reward fail");
                    return;
                });
            }
        };
    }

    /// <summary>
    /// Repeats plusBtn's tap handler, and so UpdateIngredientCount(1), every 0.1 s while
    /// _plusLongTapping is true, ending at the first flag check after the flag is cleared. Any
    /// other handler added to onTap repeats too.
    /// </summary>
    private IEnumerator LongTapPlus()
    {
        while (this._plusLongTapping)
        {
            yield return new WaitForSeconds(0.1f);
            if (this.plusBtn.onTap != null)
            {
                this.plusBtn.onTap();
            }
        }
    }

    private IEnumerator LongTapMinus()
    {
        while (this._minusLongTapping)
        {
            yield return new WaitForSeconds(0.1f);
            if (this.minusBtn.onTap != null)
            {
                this.minusBtn.onTap();
            }
        }
    }

    // 선물수량 카운트 갱신
    public void UpdateIngredientCount(int val)
    {
        currItemCount = int.Parse(this.currAmount_TC.Text);
        // Any change applies while the count is under remain; at or above it only decreases apply,
        // and only from a positive count. E.g. remain 3, count 3, val +1 leaves 3.
        if (currItemCount < selectedReward.remain)
        {
            currItemCount = currItemCount + val;
        }
        else if (currItemCount > 0 && val < 0)        // 포장한 재료 > 0 일때 감소만
        {
            currItemCount = currItemCount + val;
        }
        // Clamp to min(maxCount, remain), then to zero. E.g. remain 120, count 95, val +10: 105
        // becomes 99 and remaining shows 21; remain 3, count 2, val +10: 12 becomes 3, remaining
        // 0.
        if (currItemCount >= Math.Min(this.maxCount, selectedReward.remain))
        {
            currItemCount = Math.Min(this.maxCount, selectedReward.remain);
        }
        else if (currItemCount < 0)
        {
            currItemCount = 0;
        }
        currAmount_TC.Text = currItemCount.ToString();
        this.currAmount_TC.Commit();
        remaining_TC.Text = (selectedReward.remain - currItemCount).ToString();
        remaining_TC.Commit();
    }

    /// <summary>
    /// Plays purchase cutscenes, then switches to the soul shop menu. Card compensation wins when
    /// cardCompensated &gt; 0 and cardIds is set; otherwise the merchandise type picks a cutscene,
    /// and other types play one MultiPurchase per item from index onward.
    /// </summary>
    private void DisplayPurchaseCutScene(Merchandise merchandise, int index, int selectedQuantity = 1, int cardCompensated = 0, System.Collections.Generic.List<int> cardIds = null)
    {
        if (cardCompensated > 0 && cardIds != null)
        {
            CutsceneAnimationController.Create.PurchaseCardCompensation(cardIds, () =>
            {
                ViewController.SwitchView(ViewIndex.SHOP_SOUL_MENU);
            }, false);
        }
        else
        {
            switch (merchandise.merchandiseType)
            {
                case RewardType.MONSTER_SKIN:
                    CutsceneAnimationController.Create.MonsterSkinReward(int.Parse(merchandise.merchandiseValue), false, () =>
                    {
                        ViewController.SwitchView(ViewIndex.SHOP_SOUL_MENU);
                    }, false);
                    break;
                case RewardType.RECOVERY:
                    CutsceneAnimationController.Create.StaminaRecovery(false, () =>
                    {
                        ViewController.SwitchView(ViewIndex.SHOP_SOUL_MENU);
                    }, false);
                    break;
                case RewardType.MULTIPLAY_STAMINA:
                    CutsceneAnimationController.Create.MultiPlayStaminaRecovery(true, () =>
                    {
                        ViewController.SwitchView(ViewIndex.SHOP_SOUL_MENU);
                    }, false);
                    break;
                case RewardType.ARENA_STAMINA:
                    CutsceneAnimationController.Create.ArenaStaminaRecovery(() =>
                     {
                         ViewController.SwitchView(ViewIndex.SHOP_SOUL_MENU);
                     }, false);
                    break;
                default:
                    CutsceneAnimationController.Create.MultiPurchase(merchandise.listOfItemInThisMerchandise[index], () =>
                        {
                            // Each callback advances the index and recurses; with three items, 0,
                            // 1 and 2 play and index 3 switches view. The recursive call omits
                            // cardCompensated and cardIds, so it stays in this switch.
                            ++index;
                            if (index < merchandise.listOfItemInThisMerchandise.Count)
                            {
                                this.DisplayPurchaseCutScene(merchandise, index, selectedQuantity);
                            }
                            else
                            {
                                ViewController.SwitchView(ViewIndex.SHOP_SOUL_MENU);
                            }
                        }, selectedQuantity, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Shows an expiry dialog whose OK button plays the click sound and opens the merchant purchase
    /// menu.
    /// </summary>
    private void _OnExpired()
    {
        DialogBuilder dialogBuilder = new DialogBuilder();

        dialogBuilder.SetTitle(Locale.t("DIALOG_416"), 0f, 0f);
        dialogBuilder.SetMessage(Locale.t("DIALOG_417"), 0f, 0f);
        dialogBuilder.AddButton(Locale.t("LABEL_OK"), () =>
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
        }, false, true, 500f, false, 0,
            false, false, string.Empty);
        dialogBuilder.Show();
    }



}
