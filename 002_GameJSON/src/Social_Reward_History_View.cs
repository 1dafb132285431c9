/*
 * Shows the player's reward history as a list that can be filtered by reward type.
 * ShouldEnterScene stops entry with a dialog when the history is empty. Otherwise it builds a
 * ListViewAdapter filtered by the sort type kept in Game.runtimeData.currentSortingType.rewardList
 * and hands that adapter to a ListPrefab. Picking a sort from the title bar writes that shared
 * value and calls _RefreshList, which rebuilds the adapter and refreshes the list. Tapping a row
 * first checks inventory or stamina limits for some reward types, then ClaimReward shows a dialog
 * with the reward and the time it was claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TOS;
using TypeFlag = TOS.RewardType;

public class Social_Reward_History_View : ListView
{
    /// <summary>
    /// Parent transform that the switch-button prefab is loaded under in Setup.
    /// </summary>
    public Transform    multiButtonTopMenuBarContainer_T;
    /// <summary>
    /// Setup replaces this reference with a newly loaded prefab instance, outside tutorial mode
    /// only, and only when a bar was already assigned. OnExit hides whichever instance it holds
    /// then.
    /// </summary>
    public Inventory_SwitchButton   multiButtonTopMenuBar;
    
    /// <summary>
    /// Nothing in this class sets this to false, so the top-bar block in Setup depends only on
    /// multiButtonTopMenuBar being assigned.
    /// </summary>
    bool        haveTopButton = true;
    /// <summary>
    /// _RenewAdapter replaces this on every entry and every sort change. RightPressed reads its
    /// Count to decide whether to show the empty-list dialog.
    /// </summary>
    ListViewAdapter adapter = new ListViewAdapter();
    /// <summary>
    /// Static, so the scroll position outlives any single instance of the view. The ListPrefab
    /// callback writes it while scrolling, and ShouldEnterScene passes it back as the start
    /// position.
    /// </summary>
    static float _storedPosition = 0;

    /// <summary>
    /// Sort types offered in the sorting menu, in menu order. The _sortType getter falls back to
    /// entry 0, NEW_GET, when the stored value is not in this list.
    /// </summary>
    List<SortType> _availableSortType = new List<SortType>
    {
        SortType.NEW_GET,
        SortType.REWARD_COIN,
        SortType.REWARD_SOUL,
        SortType.REWARD_FRIEND_POINT,
        SortType.REWARD_DIAMOND,
        SortType.REWARD_KEY,
        SortType.REWARD_MULTI_MED,
        SortType.REWARD_STAM_MED,
    };


    /// <summary>
    /// The assigned bar is activated first. Outside tutorial mode it is then swapped for a loaded
    /// prefab whose tap goes to TopButtonOnTapAction, with button 0 hidden and button 1 shown. The
    /// right button is set up before base.Setup runs, and the title is set after it.
    /// </summary>
    public override void Setup(View.ViewData data = null)
    {
        if (multiButtonTopMenuBar != null && haveTopButton)
        {
            multiButtonTopMenuBar.gameObject.SetActive(haveTopButton);

            if (!Game.tutorialMode)
            {

                multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Inventory_SwitchButton>(ResourcesManager.PrefabLoader.ID.RewardHistory_SwitchButton_Prefab, multiButtonTopMenuBarContainer_T);
                multiButtonTopMenuBar.Setup(TopButtonOnTapAction, new bool[] { true, false });
                multiButtonTopMenuBar.buttons[0].SetActive(false);
                multiButtonTopMenuBar.buttons[1].SetActive(true);
            }

        }

        SetupClaimAllButton();
        base.Setup(data);
        _titleName = Locale.t("LABEL_1398");
    }

	/// <summary>
	/// The only tap handler given to the switch bar; it leaves this view for the reward list view.
	/// </summary>
	public void TopButtonOnTapAction()
	{
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST);
	}

    /// <summary>
    /// The right menu button is hidden for NEW_GET, REWARD_KEY, REWARD_MULTI_MED and
    /// REWARD_STAM_MED. It is shown for coin, soul, friend point and diamond. haveRightButton is
    /// set to false whatever the sort. Setup and _RefreshList both call this, so the button's
    /// visibility follows each sort change.
    /// </summary>
    public void SetupClaimAllButton()
    {
        haveRightButton = false;
        if (_sortType == SortType.NEW_GET || _sortType == SortType.REWARD_KEY || _sortType == SortType.REWARD_MULTI_MED || _sortType == SortType.REWARD_STAM_MED)
        {
            if (ViewController.menuBtn_Right != null)
            {
                ViewController.menuBtn_Right.gameObject.SetActive(false);
            }
        }
        else
        {
            if (ViewController.menuBtn_Right != null)
            {
                ViewController.menuBtn_Right.gameObject.SetActive(true);
            }
        }

        _rightBtnName = Locale.t("LABEL_1134");
        // Like the SetActive calls above, this line is skipped when menuBtn_Right is null.
        if (ViewController.menuBtn_Right != null)
        {
            ViewController.menuBtn_Right.SetTextAlignment(TextAlignment.Center);
        }
    }

    public override bool ShouldEnterScene()
    {
        // A count of zero or less counts as empty. The dialog's back button goes to SOCIAL_MENU,
        // and returning false keeps this view from entering.
        if (Game.runtimeData.rewardsHistory.Count <= 0)
        {
            DialogBuilder builder = new DialogBuilder();
            builder.SetMessage(Locale.t("DIALOG_1042"));
            builder.AddButton(Locale.t("LABEL_BACK"), () => {
                ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
            }, false);
            builder.Show();
            return false;
        }

        // Every entry starts from the unfiltered NEW_GET list, whatever sort was last chosen. The
        // adapter must exist before listPrefab.Setup receives it.
        _sortType = SortType.NEW_GET;
        _RenewAdapter();
        
        // The callback keeps _storedPosition current while the user scrolls, so the next Setup
        // call can start at that position.
        listPrefab = ListPrefab.Create(transform, 
            (float position) => _storedPosition = position);
        listPrefab.Setup(
            adapter, 
            ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRewardHistory_Prefab, 
            _storedPosition, 
            false,
            ScrollAlign.LEFT,
            35
        );

        return base.ShouldEnterScene();
    }

    void _RenewAdapter()
    {
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // A new adapter replaces the old one instead of being cleared. The list only picks it up
        // when _RefreshList passes it to Refresh, or when ShouldEnterScene passes it to Setup.
        adapter = new ListViewAdapter();

        foreach (Reward curReward in Game.runtimeData.rewardsHistory)
        {
            Reward    reward = curReward;
            // Rewards whose isAvailable is false are left out under every sort.
            if (!reward.isAvailable) continue;

            // Each filtering case keeps only its matching reward types, and REWARD_STAM_MED
            // matches two of them. Example: with one COIN reward and one PASS_TOKEN reward,
            // REWARD_COIN yields one row and NEW_GET yields two.
            switch (_sortType)
            {
                case SortType.REWARD_COIN: 
                    if (curReward.rewardType == RewardType.COIN)
                        adapter.Add(reward, string.Empty, -1); 
                    break;
                case SortType.REWARD_DIAMOND: 
                    if (curReward.rewardType == RewardType.DIAMOND) 
                        adapter.Add(reward, string.Empty, -1);
                    break;
                case SortType.REWARD_FRIEND_POINT: 
                    if (curReward.rewardType == RewardType.FRIENDPOINT) 
                        adapter.Add(reward, string.Empty, -1); 
                    break;
                case SortType.REWARD_SOUL: 
                    if (curReward.rewardType == RewardType.SOUL) 
                        adapter.Add(reward, string.Empty, -1); 
                    break;
                case SortType.REWARD_KEY: 
                    if (curReward.rewardType == RewardType.GUILD_KEY) 
                        adapter.Add(reward, string.Empty, -1); 
                    break;
                case SortType.REWARD_MULTI_MED: 
                    if (curReward.rewardType == RewardType.MULTIPLAY_STAMINA) 
                        adapter.Add(reward, string.Empty, -1); 
                    break;
                case SortType.REWARD_STAM_MED: 
                    if (curReward.rewardType == RewardType.RECOVERY ||
                        curReward.rewardType == RewardType.STAMINA_WITH_CERTAIN_AMOUNT) 
                        adapter.Add(reward, string.Empty, -1); 
                    break;
                // Because the _sortType getter only returns values from _availableSortType,
                // NEW_GET is the only sort that reaches this branch. Here PASS_TOKEN rewards are
                // added with 0 as the third argument, and all others with -1.
                default:
                    adapter.Add(reward, string.Empty, reward.rewardType == RewardType.PASS_TOKEN ? 0 : -1);
                    break; 
            }

        }
    }

    /// <summary>
    /// Backed by an int in shared runtime data, so the chosen sort is stored outside this view. The
    /// getter checks the value against _availableSortType; the setter stores any value unchecked.
    /// Example: a stored value outside the list reads back as NEW_GET.
    /// </summary>
    SortType _sortType
    {
        get
        {
            var a = (SortType)Game.runtimeData.currentSortingType.rewardList;

            return _availableSortType.Contains(a) ? a : _availableSortType[0];
        }

        set
        {
            Game.runtimeData.currentSortingType.rewardList = (int)value;
        }
    }

    /// <summary>
    /// Runs in this order: update the right button for the new sort, scroll to the top, rebuild the
    /// adapter, then hand it to the list.
    /// </summary>
    protected void _RefreshList()
    {
        SetupClaimAllButton();
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter, true);
    }

    /// <summary>
    /// Builds one option per entry of _availableSortType, in the same order. Each option's lambda
    /// captures its own sort type, then writes it and refreshes the list.
    /// </summary>
    List<SortingOptions.Option> _CreateSortingOptions()
    {
        var _options = new List<SortingOptions.Option>();

        foreach (SortType _tempSortType in _availableSortType)
        {
            var tempSortType = _tempSortType;
            
            _options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType),
                () =>
                {
                    _sortType = tempSortType;
                    _RefreshList();
                }));
        }

        return _options;
    }

    #region Override

    /// <summary>
    /// The options must be registered with SortingOptions before the title-bar button can prompt
    /// with them. After a choice, the prompt's callback refreshes the list and sets
    /// Game.runtimeData.refreshRewardList.
    /// </summary>
    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        
        titleBar.haveButton = true;
        titleBar.EnableButton();
        
        SortingOptions.Setup(_CreateSortingOptions());

        titleBar.EnableButton(Common.GetSortingTypeName(_sortType),
            MenuTitleBar.ButtonType.LIST,
            () => { SortingOptions.Prompt(false, 
                () => 
                { 
                    _RefreshList(); 
                    Game.runtimeData.refreshRewardList = true;
                },
                () => {}, FilterObject.Type.CARD);
            });
    }

    /// <summary>
    /// Nothing happens here after base.RightPressed when the filtered list has rows. When it is
    /// empty, a dialog appears whose back button resets the sort to NEW_GET and rebuilds the list.
    /// </summary>
    public override void RightPressed()
    {
        base.RightPressed();

        if (adapter.Count > 0)
        {
        }
        else
        {
            DialogBuilder Dialog = new DialogBuilder();
            Dialog.SetMessage(Locale.t("DIALOG_1042"));
            Dialog.AddButton(Locale.t("LABEL_BACK"), () => {
                _sortType = SortType.NEW_GET;
                _RefreshList();
            }, false);
            Dialog.Show();
        }
    }

    /// <summary>
    /// Goes to the social menu and plays the back sound, then base.BackPressed runs.
    /// </summary>
    public override void BackPressed()
    {
        ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        base.BackPressed();
    }

	/// <summary>
	/// The switch bar is hidden, and the shared sort value is reset to NEW_GET before the base exit
	/// runs.
	/// </summary>
	public override float OnExit()
	{
        if (multiButtonTopMenuBar != null)
        {
			multiButtonTopMenuBar.gameObject.SetActive(false);
        }
        _sortType = SortType.NEW_GET;
		return base.OnExit();
	}

    /// <summary>
    /// The right button, which SetupClaimAllButton may have hidden, is shown again and moved to the
    /// standby views area.
    /// </summary>
    public override void OnExitDidFinish()
    {
        if (ViewController. menuBtn_Right != null)
        {
            ViewController.menuBtn_Right.gameObject.SetActive(true);
            ViewController.MoveViewToStandByViewsArea(ViewController.menuBtn_Right.gameObject);
        }
        base.OnExitDidFinish();
    }
    /// <summary>
    /// The data must be a Reward, because the cast fails otherwise. Card and lucky-draw types,
    /// SELECT_ELEMENT_DRAW_CHARACTER and the two rune types each check their inventory. When it is
    /// full, InventoryRequire is created with a callback that reopens this view, and ClaimReward is
    /// skipped. Any type not listed goes straight to ClaimReward.
    /// </summary>
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

        Reward    _reward = (Reward) data;
        switch (_reward.rewardType)
        {
            case TypeFlag.CARD:
            case TypeFlag.LUCKYDRAW:
            case TypeFlag.NEWBIE_CARD:
            case TypeFlag.CARD_UNCOLLECTED:
            case TypeFlag.ACCUMULATE_LUCKYDRAW:
            case TypeFlag.CHOOSE_ONE_LUCKYDRAW:
                if (Game.runtimeData.user.inventory.isAnyOneFull)
                {
                    new InventoryRequire(() => { ViewController.SwitchView(viewIdentifier);});

                    return;
                }
                break;

            case TypeFlag.DRAGON_CRAFT:   // 용의 결정석
                if (Game.runtimeData.user.runesInventory.isFull)
                {
                    new InventoryRequire(() => { ViewController.SwitchView(viewIdentifier);});
                    return;
                }
                break;

            case TypeFlag.RUNE_ESSENCE:   // 룬의 정수
                if (Game.runtimeData.user.runesEssenceInventory.isFull)
                {
                    new InventoryRequire(() => { ViewController.SwitchView(viewIdentifier);});
                    return;
                }
                break;

            case TypeFlag.RECOVERY:
                {
                    // RECOVERY and STAMINA_WITH_CERTAIN_AMOUNT are blocked once stamina is at or
                    // above its maximum.
                    if (Game.runtimeData.user.currentStamina >= Game.runtimeData.user.maxStamina)
                    {
                        DialogBuilder Dialog = new DialogBuilder();
                        Dialog.SetMessage(Locale.t("DIALOG_31"));
                        Dialog.AddButton(Locale.t("LABEL_OK"), null);
                        Dialog.Show();
                        return;
                    }
                }
                break;
            case TypeFlag.MULTIPLAY_STAMINA:
                {
                    // Multiplay stamina is blocked only when it exactly equals its maximum, not
                    // when it is above it.
                    if (Game.runtimeData.user.currentMultiplayStamina == Game.runtimeData.user.maxMultiplayStamina)
                    {
                        DialogBuilder Dialog = new DialogBuilder();
                        Dialog.SetMessage(Locale.t("DIALOG_368"));
                        Dialog.AddButton(Locale.t("LABEL_OK"), null);
                        Dialog.Show();
                        return;
                    }
                }
                break;
            case TypeFlag.STAMINA_WITH_CERTAIN_AMOUNT:
                {
                    if (Game.runtimeData.user.currentStamina >= Game.runtimeData.user.maxStamina)
                    {
                        DialogBuilder Dialog = new DialogBuilder();
                        Dialog.SetMessage(Locale.t("DIALOG_31"));
                        Dialog.AddButton(Locale.t("LABEL_OK"), null);
                        Dialog.Show();
                        return;
                    }
                }
                break;
            case TypeFlag.SELECT_ELEMENT_DRAW_CHARACTER:
                {
                    if (Game.runtimeData.user.inventory.isAnyOneFull)
                    {
                        new InventoryRequire(() => { ViewController.SwitchView(viewIdentifier);});
                        return;
                    }

                }
                break;
        }



        ClaimReward(_reward, listOption);
    }
       
    /// <summary>
    /// Chooses the subview prefab by reward type. The two choose-one types use Init with false and
    /// a localized message. Every other type uses Init with true and the reward's own message. A
    /// second SetMessage call then passes the claim time, converted by getLocalDateTimeForDisPlay
    /// and formatted as MM/dd/yyyy HH:mm.
    /// </summary>
    public void ClaimReward(Reward _reward, ScrollMenuOption listOption)
    {
        DialogBuilder dialogScrollReward = new DialogBuilder();
        dialogScrollReward.SetTitle(Locale.t("DIALOG_1038"));

        switch (_reward.rewardType)
        {

            case RewardType.CHOOSE_ONE_LUCKYDRAW:
                {
                    ScrollMenuChooseOneLuckyDrawReward rewardPrefab = ResourcesManager.PrefabLoader.Load<ScrollMenuChooseOneLuckyDrawReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuChooseOneLuckyDrawReward_Prefab);
                    rewardPrefab.Init(_reward, false);

                    dialogScrollReward.SetMessage(Locale.t("LABEL_1217"));
                    dialogScrollReward.AddSubView(rewardPrefab.gameObject);
                }
                break;

            case RewardType.SELECT_ELEMENT_DRAW_CHARACTER:
                {
                    ScrollMenuChooseOneReward rewardPrefab = ResourcesManager.PrefabLoader.Load<ScrollMenuChooseOneReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuChooseOneReward_Prefab);
                    rewardPrefab.Init(_reward, false);

                    dialogScrollReward.SetMessage(Locale.t(""));
                    dialogScrollReward.AddSubView(rewardPrefab.gameObject);
                }
                break;
            default:
                {
                    ScrollMenuOptionReward rewardPrefab = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionReward_Prefab);
                    rewardPrefab.Init(_reward, true);

                    dialogScrollReward.SetMessage(_reward.message);
                    dialogScrollReward.AddSubView(rewardPrefab.gameObject);
                }
                break;
        }

        DateTime    date = Common.getLocalDateTimeForDisPlay(_reward.claimedTime);
        dialogScrollReward.SetMessage(Locale.t("DIALOG_1039", "@time", date.ToString("MM/dd/yyyy HH:mm")));
        dialogScrollReward.AddButton(Locale.t("LABEL_OK"), null);

        dialogScrollReward.Show();
    }
    
    void _OnClaimFriendGift(Reward _reward)
    {

    }
    
    void _OnClaimReward(Reward _reward)
    {

    }
    
    /// <summary>
    /// The OK button fetches the reward list again. When that finishes, it clears the user's
    /// newReward count, signals the user-info update and reopens this view.
    /// </summary>
    void _OnExpried()
    {
        DialogBuilder Dialog = new DialogBuilder();
        Dialog.SetTitle(Locale.t("LABEL_459"));
        Dialog.SetMessage(Locale.t("LABEL_460"));
        Dialog.AddButton(Locale.t("LABEL_OK"),  () => {
            
            Game.GetRewardList(() => {
                
                Game.runtimeData.user.newReward = 0;
                Game.UserInfoUpdated();
                ViewController.SwitchView(viewIdentifier);
            });
            
        });
        Dialog.Show();
    }
    
    void _ClaimedReward()
    {
    }

    /// <summary>
    /// Maps the sort type to a numeric claim type: diamond 1, coin 2, soul 30, friend point 4, and
    /// anything else 0. The server call runs inside ViewController.SwitchView. A failure callback
    /// goes to _OnExpried.
    /// </summary>
    public void ClaimAllReward(SortType type)
    {
        int claimType = 0;
        switch (type)
        {
            case SortType.REWARD_DIAMOND:
                claimType = 1;
                break;

            case SortType.REWARD_COIN:
                claimType = 2;
                break;

            case SortType.REWARD_SOUL:
                claimType = 30;
                break;

            case SortType.REWARD_FRIEND_POINT:
                claimType = 4;
                break;

            default:
                claimType = 0;
                break;
        }
        {
            ViewController.SwitchView(() => Game.ClaimAllReawrd((string rewardValue) => 
                                {
                                    // The result holds four '#'-separated totals in the order
                                    // coin, friend point, soul, diamond, which differs from the
                                    // claim-type mapping above. Example: "120#5#0#3" gives coin
                                    // 120, friend point 5, soul 0 and diamond 3, and under
                                    // REWARD_COIN only GoldGain(120) plays.
                                    string[]    tokens = rewardValue.Split(new char[]{'#'});
                                    int i_coin = MParser.ArrayItemParseToInt(ref tokens, 0);
                                    int i_friendpoint = MParser.ArrayItemParseToInt(ref tokens, 1);
                                    int i_soul = MParser.ArrayItemParseToInt(ref tokens, 2);
                                    int i_diamond = MParser.ArrayItemParseToInt(ref tokens, 3);

                                    // Only the four currency sorts play an animation; every other
                                    // sort passes straight on to _ClaimedReward.
                                    switch (type)
                                    {
                                        case SortType.REWARD_COIN:
                                            CutsceneAnimationController.Create.GoldGain(i_coin, ()=>{}, false);
                                            break;

                                        case SortType.REWARD_DIAMOND:
                                            CutsceneAnimationController.Create.DiamondReward(i_diamond, ()=>{}, false);
                                            break;

                                        case SortType.REWARD_FRIEND_POINT:
                                            CutsceneAnimationController.Create.FriendPointGain(i_friendpoint, ()=>{}, false);
                                            break;

                                        case SortType.REWARD_SOUL:
                                            CutsceneAnimationController.Create.SoulReward(i_soul, false, ()=>{}, false);
                                            break;
                                    }

                                    _ClaimedReward();

                                }, 
                                () => 
                                {
                                    _OnExpried();
                                }, claimType)
                    );
        }
    }
    #endregion
    
}
