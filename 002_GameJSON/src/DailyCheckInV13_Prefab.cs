/*
 * Builds the daily check-in panel and wires its buttons. The counts come from the shared check-in
 * manager and from Game.runtimeData. Setup must run first: it fills the localized labels, marks
 * day, 7-block, 14-block and 28-block icons from the manager's CheckinCount, and hooks up the
 * three reward-preview buttons and the check-in and details buttons. It then calls OnEnter to
 * tween the panel in. The preview buttons share _iconObject and rewardText, which SetIcon and
 * SetTypeText refill on each tap before the dialog is built. A successful check-in plays each
 * returned reward's cut scene in turn through ShowRewards, then switches back to the check-in
 * view.
 */
using UnityEngine;
using TOS;
using System;
using System.Collections.Generic;
using System.Linq;

public class DailyCheckinV13_Prefab : MonoBehaviour
{
    //======================Common==================================
    public GameObject       container_GO;
    
    public GameObject       iconContainer_GO;
    public tk2dSlicedSprite background;
    public TextContent      sevenDaysMessage;
    public TextContent      fourteenDaysMessage;
    public TextContent      twoEightDaysMessage;
    public TextContent      nextRewardMessage1;
    public TextContent      nextRewardMessage2;
    public TextContent      randomCharacterMessage;
    public TextContent      totalLoginCountMessage ;
    /// <summary>
    /// Icon made by the last SetIcon call; the next call destroys it, so only one preview icon
    /// exists at a time.
    /// </summary>
    private Button          _iconObject; 
    /// <summary>
    /// Detail text written by SetTypeText and read right after it by the preview-button handlers
    /// when they build their message.
    /// </summary>
    public string           rewardText;
    /// <summary>
    /// Per-day icons; each receives its 1-based position and the day reached inside the current
    /// block.
    /// </summary>
    public List<CheckInDateIcon> oneDayIcons = new List<CheckInDateIcon>(); 
    public List<DailyCheckInV13TickIcon> sevenDaysIcons = new List<DailyCheckInV13TickIcon>();
    public List<DailyCheckInV13TickIcon> fourteenDaysIcons = new List<DailyCheckInV13TickIcon>();

    public MenuButton_Prefab btn_left;
    public MenuButton_Prefab btn_right;


    //======================Common=================================



    //======================Reward Icons==================================
    public DailyCheckInV13TickIcon twentyEightIcon;
    public DailyCheckInV13RewardIcon Next7DaysRewardIcon;
    public DailyCheckInV13RewardIcon Next14DaysRewardIcon;
    public DailyCheckInV13TwentyEightDayRewardIcon Next28DaysRewardIcon;
    public Button rewardBtn7Days;
    public Button rewardBtn14Days;
    public Button rewardBtn28Days;
    //======================Reward Icons==================================

    public GameObject specialEffect_GO;


    
    /// <summary>
    /// Reads the manager from Game.runtimeData on every access, so handlers that run later see
    /// whatever manager is current then.
    /// </summary>
    public static DailyCheckinV13Manager dailyCheckinV13Manager
    {
        get { return Game.runtimeData.dailyCheckinV13Mgr; }
    }

    public void Setup()
    {

        sevenDaysMessage.Text = Locale.t("LABEL_1283");
        fourteenDaysMessage.Text = Locale.t("LABEL_1284");       
        twoEightDaysMessage.Text = Locale.t("LABEL_1285");       
        nextRewardMessage1.Text = Locale.t("LABEL_1286");        
        nextRewardMessage2.Text = Locale.t("LABEL_1286");        
        randomCharacterMessage.Text = Locale.t("LABEL_1287");    
        if (dailyCheckinV13Manager.TwentyEightDayRewardMonsters.Count>0)
        {
            // Only the first monster of the first 28-day monster list feeds this icon.
            Next28DaysRewardIcon.SetUp(dailyCheckinV13Manager.TwentyEightDayRewardMonsters[0][0]);
        }

        // This label is optional on the prefab, so it is filled only when assigned.
        if (totalLoginCountMessage!=null) {
            totalLoginCountMessage.Text = Locale.t("LABEL_1463",  "@count", Game.runtimeData.dailyCheckinV13Count);
        }
        
        if (rewardBtn7Days != null) {
            rewardBtn7Days.onTap = () => {
                // The index comes from Game.runtimeData.dailyCheckinV13Count, not the manager's
                // CheckinCount. For example, a count of 15 gives 15 / 7 = 2, which shows
                // SevenDayRewards[2] with "@num1" = 3 and "@num2" = 7. When the index is past the
                // list end, the tap does nothing.
                int seven_day_reward_id = Game.runtimeData.dailyCheckinV13Count / 7;				
                if (dailyCheckinV13Manager.SevenDayRewards != null && dailyCheckinV13Manager.SevenDayRewards.Count > seven_day_reward_id) {
                    DailyCheckinV13Manager.V13DailyReward reward = dailyCheckinV13Manager.SevenDayRewards[seven_day_reward_id];
                    if (reward != null) {
                        var dialog = new DialogBuilder ();
                        // SetIcon must run before the subview is added and SetTypeText before msg
                        // is built, because both write the shared fields read just below.
                        SetIcon (reward);
                        SetTypeText(reward);
                        if( _iconObject!= null )
                            dialog.AddSubView (_iconObject.gameObject);
                        var msg = Locale.t("LABEL_1464", "@num1", seven_day_reward_id + 1, "@num2", 7) + "\n" + rewardText;
                        dialog.SetMessage(msg);
                        dialog.AddButton (Locale.t ("LABEL_OK"), () => {});
                        dialog.Show();
                    }
                }
            };
        }

        if (rewardBtn14Days != null) {
            rewardBtn14Days.onTap = () => {
                Debug.Log("14 day btn clicked");
                // Same flow as the 7-day button, with blocks of 14; a count of 30 gives 30 / 14 =
                // 2, so FourteenDayRewards[2].
                int fourteen_day_reward_id = Game.runtimeData.dailyCheckinV13Count / 14;				
                if (dailyCheckinV13Manager.FourteenDayRewards != null && dailyCheckinV13Manager.FourteenDayRewards.Count > fourteen_day_reward_id) {
                    DailyCheckinV13Manager.V13DailyReward reward = dailyCheckinV13Manager.FourteenDayRewards[fourteen_day_reward_id];
                    if (reward != null) {
                        var dialog = new DialogBuilder ();
                        SetIcon (reward);
                        SetTypeText(reward);
                        if( _iconObject!= null )
                            dialog.AddSubView (_iconObject.gameObject);

                        var msg = Locale.t("LABEL_1464", "@num1", fourteen_day_reward_id + 1, "@num2", 14) + "\n" + rewardText;
                        dialog.SetMessage(msg);
                        dialog.AddButton (Locale.t ("LABEL_OK"), () => {});
                        dialog.Show();
                    }
                }
            };
        }


        if (rewardBtn28Days != null) {
            rewardBtn28Days.onTap = () => {
                Debug.Log("28 day btn clicked");
                // Same flow with blocks of 28; a count of 27 gives index 0 and "@num1" = 1.
                int twenty_eight_day_reward_id = Game.runtimeData.dailyCheckinV13Count / 28;				
                if (dailyCheckinV13Manager.TwentyEightDayRewards != null && dailyCheckinV13Manager.TwentyEightDayRewards.Count > twenty_eight_day_reward_id) {
                    DailyCheckinV13Manager.V13DailyReward reward = dailyCheckinV13Manager.TwentyEightDayRewards[twenty_eight_day_reward_id];
                    if (reward != null) {
                        var dialog = new DialogBuilder ();
                        SetIcon (reward);
                        SetTypeText(reward);
                        if( _iconObject!= null )
                            dialog.AddSubView (_iconObject.gameObject);

                        var msg = Locale.t("LABEL_1464", "@num1", twenty_eight_day_reward_id + 1, "@num2", 28) + "\n" + rewardText;
                        dialog.SetMessage(msg);
                        dialog.AddButton (Locale.t ("LABEL_OK"), () => {});
                        dialog.Show();
                    }
                }
            };
        }




        
        var checkinInstructionText = Locale.t("LABEL_1579");
        
        for (int i = 0; i < oneDayIcons.Count; i++)
        {
            // The second argument is the day reached within the current block. With MaxCheckin 7
            // and CheckinCount 10, every icon gets 3 along with its own position 1..n.
            oneDayIcons[i].SetIcon(i+1, dailyCheckinV13Manager.CheckinCount % dailyCheckinV13Manager.MaxCheckin);
        }

        // A remainder of 0 means either nothing is checked yet or a block was just completed; in
        // both cases the effect is hidden. With MaxCheckin 7 and CheckinCount 10, the effect goes
        // on oneDayIcons[2].
        if(dailyCheckinV13Manager.CheckinCount % dailyCheckinV13Manager.MaxCheckin > 0)
        {
            specialEffect_GO.SetActive(true);
            // The parent changes to the day icon, and the local position then places the effect at
            // that icon's centre with a z offset of 5.
            specialEffect_GO.transform.parent = oneDayIcons[dailyCheckinV13Manager.CheckinCount % dailyCheckinV13Manager.MaxCheckin - 1].gameObject.transform;
            specialEffect_GO.transform.localPosition=new Vector3(0,0,5);
        }
        else
        {            
            specialEffect_GO.SetActive(false);
        }

       
      
        for (int i = 0; i < sevenDaysIcons.Count; i++)
        {
            // Block icon i is ticked once (i + 1) full blocks are done. With MaxCheckin 7 and
            // CheckinCount 15, icons 0 and 1 are ticked.
            sevenDaysIcons[i].SetIcon((dailyCheckinV13Manager.CheckinCount >= (i + 1) * dailyCheckinV13Manager.MaxCheckin));
        }

        for (int i = 0; i < fourteenDaysIcons.Count; i++)
        {
            // These icons count double blocks. With MaxCheckin 7, icon i ticks at 14, 28, 42 and
            // so on.
            fourteenDaysIcons[i].SetIcon((dailyCheckinV13Manager.CheckinCount >= (i + 1) * (dailyCheckinV13Manager.MaxCheckin * 2)));
        }

        // The single long-cycle tick needs four full blocks, for example 28 when MaxCheckin is 7.
        twentyEightIcon.SetIcon((dailyCheckinV13Manager.CheckinCount >= dailyCheckinV13Manager.MaxCheckin * 4));


        // Below six blocks, the next 7-day reward is the one indexed by completed blocks. When the
        // list is missing or too short, the icon is hidden and a fallback label is shown instead
        // of indexing out of range.
        if (dailyCheckinV13Manager.CheckinCount < dailyCheckinV13Manager.MaxCheckin * 6 && ( dailyCheckinV13Manager.SevenDayRewards == null || dailyCheckinV13Manager.SevenDayRewards.Count <= (dailyCheckinV13Manager.CheckinCount / dailyCheckinV13Manager.MaxCheckin)))
        {
            Next7DaysRewardIcon.gameObject.SetActive(false);
            nextRewardMessage1.Text = Locale.t("LABEL_1302");

        }
        else if (dailyCheckinV13Manager.CheckinCount < dailyCheckinV13Manager.MaxCheckin * 6)
        {
            // Example: MaxCheckin 7 and CheckinCount 20 give index 2, so the icon shows
            // SevenDayRewards[2]'s type.
            Next7DaysRewardIcon.SetIcon(dailyCheckinV13Manager.SevenDayRewards[dailyCheckinV13Manager.CheckinCount / dailyCheckinV13Manager.MaxCheckin].RewardType);
        }
        else
        {
            Next7DaysRewardIcon.gameObject.SetActive(false);
            nextRewardMessage1.Text = Locale.t("LABEL_1302");

        }




        // The 28-day icon switches state once four full blocks are reached.
        Next28DaysRewardIcon.SetIcon(dailyCheckinV13Manager.CheckinCount >= dailyCheckinV13Manager.MaxCheckin*4);


        // From six blocks on, the next 14-day reward is hidden and replaced by a fallback label.
        if (dailyCheckinV13Manager.CheckinCount >= dailyCheckinV13Manager.MaxCheckin * 6)
        {
            Next14DaysRewardIcon.gameObject.SetActive(false);
            nextRewardMessage2.Text = Locale.t("LABEL_1303");

        }
        else if (dailyCheckinV13Manager.CheckinCount < dailyCheckinV13Manager.MaxCheckin * 6)
        {
            // Indexes by completed double blocks. With MaxCheckin 7 and CheckinCount 20, this
            // gives 20 / 14 = 1.
            int rewardId = dailyCheckinV13Manager.CheckinCount / (dailyCheckinV13Manager.MaxCheckin * 2);
            if (rewardId < 0)
            {
                rewardId = 0;
            }
            // With no 14-day reward for this block, the icon keeps whatever state the prefab gave it.
            bool isHasFourteenDayReward = (dailyCheckinV13Manager.FourteenDayRewards.Count > rewardId);

            if (isHasFourteenDayReward)
            {
                Next14DaysRewardIcon.SetIcon(dailyCheckinV13Manager.FourteenDayRewards[rewardId].RewardType);
            }
            
        }
        else
        {
            Next14DaysRewardIcon.gameObject.SetActive(false);
            nextRewardMessage1.Text = Locale.t("LABEL_1302");
        }

        // After four full blocks, the random-character text is swapped for a different label.
        if (dailyCheckinV13Manager.CheckinCount >=  dailyCheckinV13Manager.MaxCheckin * 4)
        {
            randomCharacterMessage.Text =  Locale.t("LABEL_1304");
        }


        // When check-in is allowed, the left button gets its active sprites and a handler;
        // otherwise it gets a blocked sprite and a tap that does nothing.
        if (dailyCheckinV13Manager.CanCheckIn())
        {
            btn_left.normal_SpriteName =  "leftClickButton";
            btn_left.hover_SpriteName =  "leftClickButtonHover";

            btn_left.onTap = () => {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                // The first callback receives the granted rewards; the second runs on network
                // failure. Both paths end by switching to the same check-in view.
                dailyCheckinV13Manager.CheckIn((rewards, cardIds, stackableMonstersIds) =>
                {
                    if (rewards != null && rewards.Count > 0) {
                        // Cut scenes play one after another, and the view switch waits until the
                        // last one finishes.
                        ShowRewards(rewards, 0, () => {
                            ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN_V13);
                        });
                    }
                    else {
                        ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN_V13);
                    }
                }, () =>
                {
                    PresetDialog.Create.Network_Failed(() =>
                    {
                        ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN_V13);
                    }).Show();
                });
                    
            };
        }
        else
        {
            btn_left.normal_SpriteName =   "leftClickButtonBlock";
            btn_left.hover_SpriteName =   "leftClickButtonBlock";
            btn_left.onTap = () => { };
            
        }
        
        btn_left.SetUp(checkinInstructionText,false, false);
        btn_right.SetUp(Locale.t("LABEL_58"), false, true);
       
        
        btn_right.onTap = () => {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            var dialog = new DialogBuilder();

            // Called with no argument so the dialog has no title.
            dialog.SetTitle();//no title
            dialog.SetMessage(Locale.t("DIALOG_605"));
            dialog.messagePosIndex = 1;

            if (Game.runtimeData.dailyCheckinV13Mgr != null)
            {
                // The first group shows the current period's dates, shifted by the user's
                // time-zone hours. The end is pulled back one minute, so an end time that displays
                // as midnight reads as 23:59 of the day before.
                var dailyCheckInV13RewardUIGroup = ResourcesManager.PrefabLoader.Load<DailyCheckInV13RewardUIGroup>(ResourcesManager.PrefabLoader.ID.DailyCheckInV13RewardUIGroup_Prefab);
                dailyCheckInV13RewardUIGroup.Setup(new DailyCheckInV13RewardUIGroup.DailyCheckV13InRewardUIModel().setStartDate(
                    Common.getDateTimeForDisplay(Game.runtimeData.dailyCheckinV13Mgr.currStartTime)
                        .AddHours(Game.runtimeData.user.timeZone))
                    .setEndDate(
                        Common.getDateTimeForDisplay(Game.runtimeData.dailyCheckinV13Mgr.currEndTime)
                            .AddHours(Game.runtimeData.user.timeZone).AddMinutes(-1))
                    .setRequireYellowText(false));
                dialog.AddLinearSubView_V(dailyCheckInV13RewardUIGroup.gameObject);
            }

            if (Game.runtimeData.dailyCheckinV13Mgr.SevenDayRewards.Count > 0)
            {

                var dailyCheckInV13RewardUIGroup = ResourcesManager.PrefabLoader.Load<DailyCheckInV13RewardUIGroup>(ResourcesManager.PrefabLoader.ID.DailyCheckInV13RewardUIGroup_Prefab);
                // Each reward list gets its own freshly loaded group, added only when the list is
                // non-empty, and shows just the reward types.
                dailyCheckInV13RewardUIGroup.Setup(new DailyCheckInV13RewardUIGroup.DailyCheckV13InRewardUIModel()
                    .setMessage(Locale.t("LABEL_1293"))
                    .setReward7Days(Game.runtimeData.dailyCheckinV13Mgr.SevenDayRewards.Select(r => r.RewardType).ToArray())
                    .setRequireYellowText(true));
                dialog.AddLinearSubView_V(dailyCheckInV13RewardUIGroup.gameObject);
            }

            if (Game.runtimeData.dailyCheckinV13Mgr.FourteenDayRewards.Count > 0)
            {
                var dailyCheckInV13RewardUIGroup = ResourcesManager.PrefabLoader.Load<DailyCheckInV13RewardUIGroup>(ResourcesManager.PrefabLoader.ID.DailyCheckInV13RewardUIGroup_Prefab);
                dailyCheckInV13RewardUIGroup.Setup(new DailyCheckInV13RewardUIGroup.DailyCheckV13InRewardUIModel()
                    .setMessage(Locale.t("LABEL_1294"))
                    .setReward14Days(Game.runtimeData.dailyCheckinV13Mgr.FourteenDayRewards.Select(r => r.RewardType).ToArray())
                    .setRequireYellowText(true));
                dialog.AddLinearSubView_V(dailyCheckInV13RewardUIGroup.gameObject);
            }

            if (Game.runtimeData.dailyCheckinV13Mgr.TwentyEightDayRewardMonsters.Count > 0)
            {
                var dailyCheckInV13RewardUIGroup = ResourcesManager.PrefabLoader.Load<DailyCheckInV13RewardUIGroup>(ResourcesManager.PrefabLoader.ID.DailyCheckInV13RewardUIGroup_Prefab);
                dailyCheckInV13RewardUIGroup.Setup(new DailyCheckInV13RewardUIGroup.DailyCheckV13InRewardUIModel()
                        .setMessage(Locale.t("LABEL_1295"))
                        .setMonstersReward28Days(
                            Game.runtimeData.dailyCheckinV13Mgr.TwentyEightDayRewardMonsters[
                                    Mathf.Clamp((dailyCheckinV13Manager.CheckinCount / (dailyCheckinV13Manager.MaxCheckin * 4)),
                                        0,
                                        Game.runtimeData.dailyCheckinV13Mgr.TwentyEightDayRewardMonsters.Count - 1)]
                                .ToArray())
                        .setRequireYellowText(true));
                dialog.AddLinearSubView_V(dailyCheckInV13RewardUIGroup.gameObject);
            }

            dialog.AddButton(Locale.t("LABEL_OK"), null);
            // Sets a height of 600 for the stacked subviews; the name links it to scrolling of
            // those subviews.
            dialog.linearSubViewScrollTriggerHeight = 600;
            dialog.Show();

            // Overrides back-press while the dialog is open. The handler hides the popup and then
            // resets back-press handling by calling SetDialogBackPress with no argument.
            ViewController.SetDialogBackPress(() => {
                        PopUpDialog.instance.Hide();
                        ViewController.SetDialogBackPress();
                    });
        };

        // Setup ends by starting the entry animation, so the panel appears only after all its
        // content is filled in.
        OnEnter();
    }

    /// <summary>
    /// Plays rewards[index]'s cut scene and recurses from its completion callback with index + 1.
    /// Only one cut scene runs at a time, and onAllRewardsClaimed fires once, after the last one.
    /// An index at or past the end, including an empty list, invokes it at once.
    /// </summary>
    private void ShowRewards(List<Reward> rewards, int index, Action onAllRewardsClaimed)
    {
        if (rewards.Count > index) {
            Debug.Log("create cut scene: " + rewards[index]);
            rewards[index].CreateCutScene(() =>
            {
                ShowRewards(rewards, index + 1, onAllRewardsClaimed);
            }, false, true);
        }
        else {
            Debug.Log("onAllRewardsClaimed");
            onAllRewardsClaimed.Invoke();
        }
    }

    private static string _GetTimeString(int startTime, int endTime)
    {
        DateTime startDisplayTime = Common.getDateTimeForDisplay(startTime).AddHours(Game.runtimeData.user.timeZone);
        DateTime endDisplayTime = Common.getDateTimeForDisplay(endTime).AddHours(Game.runtimeData.user.timeZone).AddMinutes(-1);
        if (startDisplayTime.Month == endDisplayTime.Month && startDisplayTime.Day == endDisplayTime.Day)
            return Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(startDisplayTime), "@day", Common.GetDateTimeString_Day(startDisplayTime));
        if (startTime < endTime)
            return Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(startDisplayTime), "@day", Common.GetDateTimeString_Day(startDisplayTime)) + " - " + Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(endDisplayTime), "@day", Common.GetDateTimeString_Day(endDisplayTime));
        return "Contradict Time";
    }

    public void OnEnter()
    {
        // Grows the panel from 0 to full scale after a 0.5 second delay.
        _Animation(0.5f, 0f, 1f);
    }

    public void OnExit()
    {
        // Shrinks the panel from full scale to 0 with no delay.
        _Animation(0f, 1f, 0f);
    }

    /// <summary>
    /// Tweens a single value from "from" to "to" over 0.25 seconds with ease-in-sine after "delay",
    /// and applies it each update as the panel scale and the button offsets.
    /// </summary>
    private void _Animation(float delay, float from, float to, Action onComplete = null)
    {
        var scale = 0f;
        // The start scale is applied at once so the panel does not show at its old size during the
        // delay.
        container_GO.transform.localScale = new Vector3(from, from, from);

        iTween.ValueTo(container_GO, iTween.Hash(
            "delay", delay,
            "from", from, "to", to, "time", 0.25f, "easetype", iTween.EaseType.easeInSine,
            "onupdate", (Action<object>)((newVal) =>
        {
            scale = (float)newVal;
            container_GO.transform.localScale = new Vector3(scale, scale, scale);

            // The buttons slide with the scale. At scale 0 the left button's x is -255 and the
            // right's is 645; at scale 1 they are 0 and 390, so both move 255 units inward.
            btn_left.transform.localPosition = new Vector3(-255f + (255f * scale), btn_left.transform.localPosition.y, btn_left.transform.localPosition.z);
            btn_right.transform.localPosition = new Vector3(645f - (255f * scale), btn_right.transform.localPosition.y, btn_right.transform.localPosition.z);
        }),
            "oncomplete", (Action<object>)((newVal) => {
                // The completion callback is optional; OnEnter and OnExit pass none.
                if (onComplete != null)
                    onComplete();
            })));
    }

    /// <summary>
    /// Replaces the preview icon with one chosen by reward type, and several types share an icon.
    /// DestroyImmediate removes the previous icon at once, so only one icon per tap is created and
    /// added to the dialog.
    /// </summary>
    void SetIcon(DailyCheckinV13Manager.V13DailyReward reward)
    {
        if (_iconObject != null)
        {
            DestroyImmediate(_iconObject.gameObject);
        }

        switch (reward.RewardType)
        {
            case RewardType.NEWBIE_CARD:
            case RewardType.CARD_UNCOLLECTED:
            case RewardType.CARD:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS);
                break;
            case RewardType.COIN:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_COIN);
                break;
            case RewardType.DIAMOND:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_DIAMOND);
                break;
            case RewardType.FRIENDPOINT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_FRIEND_POINT);
                break;
            case RewardType.STAMINA_WITH_CERTAIN_AMOUNT:
            case RewardType.RECOVERY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_STAMINA);
                break;
            case RewardType.LUCKYDRAW:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS);
                break;
            case RewardType.SPECIFIC_MONSTER:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS);
                break;
            case RewardType.FRIEND_SLOT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_EXTEND_FRIEND_SLOT);
                break;
            case RewardType.INVENTORY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_EXTEND_BOX);
                break;
            case RewardType.SOUL:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_SOUL);
                break;
            case RewardType.FRIEND_GIFT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_FRIEND_GIFT);
                break;
            case RewardType.ACCUMULATE_LUCKYDRAW:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_ACCUMULATE_CARDS);
                break;
            case RewardType.MULTIPLAY_STAMINA:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_ENERGY);
                break;
            case RewardType.MONSTER_SKIN:
                // RewardValue is parsed as a skin id, which is used both to look up the monster id
                // and as the skin argument of the card the icon is built from. A value that does
                // not parse becomes 0.
                var wpId = MonsterSkinManager.GetInstance().GetMonsterIdWithSkinId(MParser.ParseToInt(ref reward.RewardValue, 0));
                _iconObject = CardIcon.Create(new Card(wpId, 1, 1, 0, 0, MParser.ParseToInt(ref reward.RewardValue, 0), 0, false, 0 ));
                break;
            case RewardType.DRAGON_CRAFT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_RUNE);
                break;
            case RewardType.RUNE_CUSTOM:
                   _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_RUNE);
                    break;
            case RewardType.GUILD_KEY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.GUILD_BLACK_KEY);
                break;
            case RewardType.RUNE_INVENTORY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.EXTEND_RUNE_BOX);
                break;
            case RewardType.RUNE_ESSENCE:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.ESSENCE_MIX);
                break;
            case RewardType.WALLPAPER:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.PROFILE_SKIN);
                break;
            case RewardType.EMOJI:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.EMOJI_SETTING);
                break;
            case RewardType.CHOOSE_ONE_LUCKYDRAW:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS);
                break;
            case RewardType.ARENA_POINT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.ARENA_COIN);
                break;
            case RewardType.ARENA_STAMINA:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.ARENA_CRYSTAL);
                break;
            case RewardType.LUCKY_DRAW_TOKEN:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_TOKEN);
                break;
            case RewardType.EXP_BONUS_TIME:
            case RewardType.GOLD_BONUS_TIME:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.LUCKYDRAW_TOKEN);
                break;
            case RewardType.ITEM_SCROLL:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_SCROLL_ICON);
                break;
            default:
                if (_iconObject != null ) {
                    _iconObject.CleanEvents();
                    _iconObject.passThrough = true;
                    _iconObject.enableHover = false;
                }
                break;
        }
    }

    void SetTypeText(DailyCheckinV13Manager.V13DailyReward reward)
    {
        // A throwaway Reward carries only the type and the parsed value, so that its GetDetailText
        // can produce the description stored in rewardText.
        var tmpReward = new Reward();
        tmpReward.rewardType = reward.RewardType;
        tmpReward.rewardValue = MParser.ParseToInt(ref reward.RewardValue);
        rewardText = tmpReward.GetDetailText();
    }


}
