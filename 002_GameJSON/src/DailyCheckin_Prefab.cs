/*
 * Drives the daily check-in panel. Setup writes the localized progress message, lays out one date
 * icon per check-in slot in rows of five, and sizes the background to fit. It then puts the left
 * button in one of three states. At the maximum count the button opens a reward preview, whose
 * confirmation redeems through the manager and switches to the draw-card view; otherwise it checks
 * in and switches back to a check-in view, or does nothing. The right button shows reward panels
 * for the current and next periods, and Setup ends with OnEnter, which scales the container in and
 * slides both buttons into place.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using TOS;

public class DailyCheckin_Prefab : MonoBehaviour
{
    public GameObject container_GO;
    public GameObject iconContainer_GO;
    public tk2dSlicedSprite background;
    public TextContent message_TC;
    public MenuButton_Prefab btn_left, btn_right;

    /// <summary>
    /// Every icon created by Setup is kept here.
    /// </summary>
    List<CheckInDateIcon> icons = new List<CheckInDateIcon>();

    /// <summary>
    /// Reads the manager from runtime data on each access rather than caching it.
    /// </summary>
    public static DailyCheckinManager dailyCheckinManager { get { return Game.runtimeData.dailyCheckinMgr; } }

    public void Setup()
    {
        float currY = 0;

        message_TC.Text = Locale.t("LABEL_1097", "@day", Game.runtimeData.dailyCheckinMax.ToString(), "@num", "1");
        // currY starts at the bottom edge of the message text: its local y minus its rendered
        // height.
        currY += message_TC.transform.localPosition.y - message_TC.GetTextHeight();

        //icon
        int iconIndex = 0;
        // Column counter within the current row, incremented before use so positions run from 1 to
        // 5.
        int iconIndexInRow = 0;

        int iconMaxInRow = 5;
        float iconPaddingX = 60;

        currY -= 40;
        iconContainer_GO.transform.localPosition = new Vector3(iconContainer_GO.transform.localPosition.x, currY, iconContainer_GO.transform.localPosition.z);

        for (int i = 0; i < dailyCheckinManager.MaxCheckin; i++)
        {
            iconIndexInRow++;

            CheckInDateIcon icon = ResourcesManager.PrefabLoader.Load<CheckInDateIcon>(ResourcesManager.PrefabLoader.ID.CheckInDateIcon_Prefab);
            icons.Add(icon);
            icon.SetIcon(i + 1, dailyCheckinManager.CheckinCount);
			icon.transform.parent = iconContainer_GO.transform;
			// x = -180 + 60 × column, so five columns land at -120, -60, 0, 60 and 120; y drops 60
			// for each completed row.
			icon.transform.localPosition = new Vector3(-(iconPaddingX * 3) + (iconPaddingX * (iconIndexInRow)), -(iconIndex * iconPaddingX), 0);

			// After every fifth icon the row advances and the column resets; with 7 slots, icons
			// 1–5 fill row 0 and icons 6–7 start row 1 at x -120 and -60.
			if ((i + 1) % iconMaxInRow == 0)
            {
                iconIndex++;
                iconIndexInRow = 0;
            }
        }
		// A trailing partial row still counts as a row, so 7 slots give iconIndex 2 and the panel
		// grows by 120; 10 slots also give 2.
		if (dailyCheckinManager.MaxCheckin % iconMaxInRow != 0)
		{
			iconIndex++;
		}

		currY -= iconIndex * iconPaddingX;

        //背板高度
        background.dimensions = new Vector2(background.dimensions.x, Mathf.Abs(currY));
        // currY is negative at this point, so its absolute value is the height; the background is
        // then shifted up by half that height.
        background.transform.localPosition = new Vector3(background.transform.localPosition.x, background.dimensions.y / 2, background.transform.localPosition.z);

        string text_btn_left = Locale.t("LABEL_1093");
        // Redeem takes priority over check-in: once the count reaches the maximum, the button
        // turns yellow and opens the reward preview whatever the check-in flag says.
        if (dailyCheckinManager.CanRedeemReward())
        {
            text_btn_left = Locale.t("LABEL_1096");
            btn_left.normal_SpriteName = "leftClickButton_yellow";
            btn_left.hover_SpriteName = "leftClickButtonHover_yellow";
            btn_left.onTap = delegate ()
            {
                DialogBuilder db = new DialogBuilder();
                db.messagePosIndex = 1;
                db.overrideMaxSubView = 9999;
                db.linearSubViewScrollTriggerHeight = 250;
                db.subviewScroll_bottom_padding = 15;
                db.isSubviewScroll = true;

                db.SetMessage(Locale.t("DIALOG_457", "@num", "1")); //一般獎勵
                // One card icon for each current-period reward goes into the scrolling subview
                // list.
                Game.runtimeData.dailyCheckinMgr.currMonsters.ForEach((Card card) =>
                {
                    CardIcon icon = CardIcon.Create(card);
                    db.AddSubView(icon.gameObject);
                });

                db.AddButton(Locale.t("LABEL_OK"), delegate ()
                {
                    // The collected ids are copied before redeeming, so the drawn card can be
                    // tested against the collection as it stood beforehand.
                    Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList();
                    ViewController.SwitchView(delegate ()
                    {
                        dailyCheckinManager.RedeemReward(
                        delegate (List<int> rewardCardIds, List<int> stackableMonsterIds)
                        {
                            // The draw starts as a diamond draw, and the view index passed in is
                            // the V13 check-in view when that runtime flag equals 1, else the
                            // standard one.
                            Luckydraw luckydraw = new Luckydraw(DrawMachineType.DIAMOND, rewardCardIds, stackableMonsterIds, 0, 0, Game.runtimeData.isNewList.dailyCheckinV13 == 1 ? ViewIndex.SOCIAL_DAILYCHECKIN_V13 : ViewIndex.SOCIAL_DAILYCHECKIN, false, Game.runtimeData.drawMachineEffectType, false);
                            // Only the first drawn card decides the new-card flag and the machine
                            // type below.
                            Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(luckydraw.cards[0].monsterId);
                            Game.runtimeData.AddNewCardList(luckydraw.cards[0].monsterId);
                            // Bronze and normal cards switch to the normal machine, three other
                            // rarities get their own machines, and every other rarity keeps the
                            // diamond type.
                            if (luckydraw.cards[0].rare == Monster.RareType.BRONZE || luckydraw.cards[0].rare == Monster.RareType.NORMAL)
                            {
                                luckydraw.drawMachineType = DrawMachineType.NORMAL;
                            }
                            if (luckydraw.cards[0].rare == Monster.RareType.DISNEY)
                            {
                                luckydraw.drawMachineType = DrawMachineType.DISNEY;
                            }
                            if (luckydraw.cards[0].rare == Monster.RareType.XYSWORD)
                            {
								luckydraw.drawMachineType = DrawMachineType.XYSWORD;
							}
                            if (luckydraw.cards[0].rare == Monster.RareType.PALADIN)
                            {
                                luckydraw.drawMachineType = DrawMachineType.PALADIN;
                            }

                            View.ViewData viewData = new View.ViewData();
                            viewData.setParamObject("KEY_LUCKYDRAW_OBJECT", luckydraw);
                            // The draw object reaches the draw view through the view data under
                            // this key.
                            ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
                        },
                        delegate ()
                        {
                            // On failure the network dialog switches to the standard check-in
                            // view.
                            PresetDialog.Create.Network_Failed(delegate ()
                            {
                                ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN);
                            }).Show();
                        }
                        );
                    });
                }, false, true);
                db.AddButton(Locale.t("LABEL_CANCEL"), null, false, true);
                db.Show();
            };
        }
        else
        {
            // When check-in is available, a successful call switches to the V13 view if its flag
            // is nonzero, else to the standard check-in view.
            if (dailyCheckinManager.CanCheckIn())
            {
                btn_left.normal_SpriteName = "leftClickButton";
                btn_left.hover_SpriteName = "leftClickButtonHover";
                btn_left.onTap = delegate ()
                {
                    dailyCheckinManager.CheckIn(delegate ()
                    {
                        if(Game.runtimeData.isNewList.dailyCheckinV13 != 0)
                        {
                            ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN_V13);
                        }
                        else
                        {
                            ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN);
                        }
                    } 
                    ,
                    delegate ()
                    {
                        PresetDialog.Create.Network_Failed(delegate ()
                        {
                            ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN);
                        }).Show();
                    }
                    );
                };
            }
            else
            {
                // Neither action is available, so the button shows the blocked sprite and its tap
                // handler does nothing; the label stays the check-in text set before the branch.
                btn_left.normal_SpriteName = "leftClickButtonBlock";
                btn_left.hover_SpriteName = "leftClickButtonBlock";

                btn_left.onTap = delegate ()
                {
                };
            }
        }

        // The label is applied after the branch so that whichever text the chosen state left is
        // shown.
        btn_left.SetUp(text_btn_left, false);

        btn_right.SetUp(Locale.t("LABEL_58"), false, true);
        btn_right.onTap = delegate ()
        {
            DialogBuilder db = new DialogBuilder();
            db.SetTitle(null);
            db.SetMessage(Locale.t("DIALOG_606"));
            db.messagePosIndex = 1;

            // A reward panel is added only for a period that has cards, so a period of another
            // reward type shows no panel.
            if(Game.runtimeData.dailyCheckinMgr.currMonsters != null && Game.runtimeData.dailyCheckinMgr.currMonsters.Count > 0)
            {
                DailyCheckInRewardUIGroup rewardUI = ResourcesManager.PrefabLoader.Load<DailyCheckInRewardUIGroup>(ResourcesManager.PrefabLoader.ID.DailyCheckInRewardUIGroup_Prefab);
                rewardUI.Setup(new DailyCheckInRewardUIGroup.DailyCheckInRewardUIModel()
                    .setStartDate(Common.getDateTimeForDisplay(Game.runtimeData.dailyCheckinMgr.currStartTime).AddHours(Game.runtimeData.user.timeZone))
                    .setEndDate(Common.getDateTimeForDisplay(Game.runtimeData.dailyCheckinMgr.currEndTime).AddHours(Game.runtimeData.user.timeZone).AddMinutes(-1))
                    .setMonstersReward(Game.runtimeData.dailyCheckinMgr.currMonsters.ToArray())
                    .setRequireYellowText(true)
                    );
                db.AddLinearSubView_V(rewardUI.gameObject);
            }
            if (Game.runtimeData.dailyCheckinMgr.nextMonsters != null && Game.runtimeData.dailyCheckinMgr.nextMonsters.Count > 0)
            {
                DailyCheckInRewardUIGroup rewardUI = ResourcesManager.PrefabLoader.Load<DailyCheckInRewardUIGroup>(ResourcesManager.PrefabLoader.ID.DailyCheckInRewardUIGroup_Prefab);
                rewardUI.Setup(new DailyCheckInRewardUIGroup.DailyCheckInRewardUIModel()
                    .setStartDate(Common.getDateTimeForDisplay(Game.runtimeData.dailyCheckinMgr.nextStartTime).AddHours(Game.runtimeData.user.timeZone))
                    .setEndDate(Common.getDateTimeForDisplay(Game.runtimeData.dailyCheckinMgr.nextEndTime).AddHours(Game.runtimeData.user.timeZone).AddMinutes(-1))
                    .setMonstersReward(Game.runtimeData.dailyCheckinMgr.nextMonsters.ToArray())
                    .setRequireYellowText(false)
                    );
                db.AddLinearSubView_V(rewardUI.gameObject);
            }

            db.AddButton(Locale.t("LABEL_OK"), null, false, true);
            db.linearSubViewScrollTriggerHeight = 400;

            db.Show();
            // Back press hides the popup and then clears itself, so later back presses are no
            // longer routed to this handler.
            ViewController.SetDialogBackPress(delegate()
            {
                PopUpDialog.instance.Hide();
                ViewController.SetDialogBackPress(null);
            });
        };

        OnEnter();
    }

    /// <summary>
    /// Formats like the reward panel's version, but checks order on the raw times, and an
    /// out-of-order pair returns fixed text instead of an empty string.
    /// </summary>
    private static string _GetTimeString(int startTime, int endTime)
    {
        System.DateTime startDate = Common.getDateTimeForDisplay(startTime).AddHours(Game.runtimeData.user.timeZone);
        System.DateTime endDate = Common.getDateTimeForDisplay(endTime).AddHours(Game.runtimeData.user.timeZone).AddMinutes(-1);

        if (startDate.Month == endDate.Month && startDate.Day == endDate.Day)
        {
            return Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(startDate), "@day", Common.GetDateTimeString_Day(startDate));
        }
        else if (startTime < endTime)
        {
            return Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(startDate), "@day", Common.GetDateTimeString_Day(startDate)) + " - " + Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(endDate), "@day", Common.GetDateTimeString_Day(endDate));
        }
        else
        {
            return "Contradict Time";
        }
    }

    public void OnEnter()
    {
        // Grows the container from 0 to full size after a half-second delay.
        _Animation(0.5f, 0, 1);
    }

    public void OnExit()
    {
        // Shrinks the container to zero with no delay.
        _Animation(0, 1, 0);
    }

    void _Animation(float delay, float from, float to, Action onComplete = null)
    {
        float val = 0f;

        // The start scale is applied before the tween, so the container does not show at its old
        // size during the delay.
        container_GO.transform.localScale = new Vector3(from, from, from);
        iTween.ValueTo(container_GO, iTween.Hash("delay", delay, "from", from, "to", to, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack
            , "oncomplete", (Action<object>)((newVal) =>
            {
                if (onComplete != null)
                    onComplete();
            }), "onupdate", (Action<object>)((newVal) =>
            {
                val = (float)newVal;

                container_GO.transform.localScale = new Vector3(val, val, val);
                // At val 0 the left button sits at x -255 and the right at 645; at val 1 they
                // reach 0 and 390. easeOutBack overshoots past 1 near the end, so the scale and
                // button moves briefly pass their targets.
                btn_left.transform.localPosition = new Vector3(-255 + 255 * val, btn_left.transform.localPosition.y, btn_left.transform.localPosition.z);
                btn_right.transform.localPosition = new Vector3(645 - 255 * val , btn_right.transform.localPosition.y, btn_right.transform.localPosition.z);
            })));
    }
}
