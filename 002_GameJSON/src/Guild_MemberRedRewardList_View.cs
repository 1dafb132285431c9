/*
 * A guild member list screen that sorts the current guild's members, shows them in a scrolling
 * list and opens a reward popup when a member is tapped. ShouldEnterScene builds the adapter and
 * the list prefab, and each sort change goes through _RenewAdapter and _RefreshList, which rebuild
 * the adapter, the footer and the uid-to-scroll-offset map together. The chosen sort is stored in
 * shared runtime data, so it is kept between visits, and the static scroll position restores where
 * the list was left. Private helpers also run the confirm-dialog flows for guild rights, committee
 * changes, kicks and friend requests through Game.GuildSystem and the dialog presets.
 */
using System;
using System.Collections.Generic;
using GameJSON;
using UnityEngine;
using ResourcesManager;
using TOS;

public class Guild_MemberRedRewardList_View : ListView
{
    private string _reward;
    public Guild_RankingList_FooterPanel footerPanel;
    private MenuTitleBarSize _size;
    private MenuTitleBarSize2Col _memberRedRewardCount;
    
    /// <summary>
    /// Static, so the scroll offset outlives this instance; the list prefab callback in
    /// ShouldEnterScene updates it, and the next Setup starts from it.
    /// </summary>
    private static float _storedPosition = 0;
    private int _maxSubLeader => Core.Config.GuildSetting.maximumSubLeader;

    /// <summary>
    /// The getter falls back to the first entry of _availableSortType (LAST_ONLINE) when the stored
    /// type is not one this view offers, but it does not write that fallback back; the setter
    /// writes to shared runtime data that the guildMemberList sort slot also holds.
    /// </summary>
    private SortType _sortType
    {
        get
        {
            var rst = Game.runtimeData.currentSortingType.guildMemberList;
            return _availableSortType.Contains(rst) ? rst : _availableSortType[0];
        }
        set { Game.runtimeData.currentSortingType.guildMemberList = value; }
    }

    private readonly List<SortType> _availableSortType = new List<SortType>
    {
        SortType.LAST_ONLINE,
        SortType.DONATE_COIN,
        SortType.GUILD_EVENT_POINT,
        SortType.GUILD_WAR_COMPLETED,
        SortType.ATTRIBUTE
    };
    
    /// <summary>
    /// Maps each member uid to that member's vertical offset in the list; _RenewAdapter rebuilds it
    /// and _OnGoToMyRank reads it.
    /// </summary>
    public Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();
    /// <summary>
    /// Earliest time another jump to the user's own row is allowed; the default value lets the
    /// first jump through.
    /// </summary>
    private DateTime nextResponseTime = default(DateTime);
    private ListViewAdapter adapter = new ListViewAdapter();

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("LABEL_1434");
    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();

        // Sorting options must be registered before the prompt can show them; confirming the
        // prompt rebuilds and redraws the list, and cancelling does nothing.
        SortingOptions.Setup(_CreateSortingOptions());
        titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST,
            () => { SortingOptions.Prompt(false, () =>
            {
                _RenewAdapter();
                _RefreshList();
            }, () => { }, FilterObject.Type.CARD); });
    }

    private void _OnGoToMyRank()
    {
        // Jumps only when the previous scroll animation has had time to finish and the user's uid
        // is in the map; a second tap during the animation is ignored.
        if (DateTime.UtcNow > nextResponseTime && itemPositionMap.ContainsKey(Game.runtimeData.user.uid))
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            var waitTime = listPrefab.GoToPosition(itemPositionMap[Game.runtimeData.user.uid], () => { });
            // GoToPosition returns the scroll duration, which is read here as seconds and sets the
            // throttle window.
            nextResponseTime = DateTime.UtcNow.AddSeconds(waitTime);
        }
    }

    public override void WillEnter()
    {
        _CheckAssets();
        base.WillEnter();
    }

    public override bool ShouldEnterScene()
    {
        // With no members the view refuses entry and sends the player back to the guild main view.
        if (Game.runtimeData.user.guild.members.Count <= 0)
        {
            PresetDialog.Show.Action_Fail(() => { ViewController.SwitchView(ViewIndex.GUILD_MAIN, null); });
            return false;
        }
        // The adapter has to exist before the footer and list prefab are set up, because
        // listPrefab.Setup takes it as its data source.
        _RenewAdapter();
        _reward = "red-reward"; 
        _reward = "chocolate-coins-reward";
        _reward = "smart-boy-reward";
        _reward = "teapot-reward";
        _reward = "heart-chocolate";
        if (footerPanel != null)
        {
            footerPanel.Setup(_sortType, Game.GetFilteredGuildMember(), _OnGoToMyRank);
        }
        // The list prefab is created before _ResetScrollingPage, which sets the prefab's scroll
        // and canvas rects.
        listPrefab = ListPrefab.Create(transform, position => { _storedPosition = position; });
        _ResetScrollingPage();
        listPrefab.Setup(
            adapter,
            PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab,
            _storedPosition,
            false,
            ScrollAlign.LEFT, 35);
 
        // Only the guild leader gets the extra title bar widget, which shows reward count over
        // total and member count over maximum member count.
        if (Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid)
        {
            _memberRedRewardCount = PrefabLoader.Load<MenuTitleBarSize2Col>(PrefabLoader.ID.MenuTitleBarSize2Col_Prefab, titleBar.transform, new Vector3(-465f, -85f, -29f));
            _memberRedRewardCount.Setup(
                Game.runtimeData.user.guild.RedRewardCount() + " / " + Game.runtimeData.user.guild.TotalRedRewardCount(),
                Game.runtimeData.user.guild.members.Count + " / " + Game.runtimeData.user.guild.maxMember,
                _reward,
                "friendslot",
                false,
                false);
        }
        return base.ShouldEnterScene();
    }

    public override void OnEnterDidFinish()
    {
        Game.runtimeData.hasEnteredGuildMembersView = true;
        base.OnEnterDidFinish();
    }

    public override void BackPressed()
    {
        ViewController.SwitchView(ViewIndex.GUILD_MEMBER_LIST);
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        base.BackPressed();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        var helper = data as Helper;
        GuildRedRewardPopUpDialog viewdialog = PrefabLoader.Load<GuildRedRewardPopUpDialog>(PrefabLoader.ID.GuildRedRewardPopUpDialog_Prefab);
        GuildRedReward popUpData = new GuildRedReward();
        // The popup is set up only when both redReward and its rewardList are present, and it
        // always receives the first reward in the list.
        if (Game.runtimeData.user.guild.redReward != null)
        {
            if (Game.runtimeData.user.guild.redReward.rewardList != null)
            {
                popUpData = Game.runtimeData.user.guild.redReward.rewardList[0];
                viewdialog.Setup(popUpData, helper);
            }
            
        }
    }

    private void _ResetScrollingPage()
    {
        if (footerPanel != null)
        {
            footerPanel.MoveToY(-825, null);
        }
        // The scroll area starts 260 units down and is 540 tall, inside a canvas that starts 100
        // units down and is 780 tall, both 640 wide.
        listPrefab.scrollAreaRect = new Rect(0, 260f, 640f, 540f);
        listPrefab.canvasAreaRect = new Rect(0, 100, 640f, 780f);
        listPrefab.RefreshScrollArea();
    }

    private void _ReleaseRights(Helper helper, System.Action onComplete, System.Action onBack)
    {
        var builder = new DialogBuilder();
        // Asks for confirmation first; the server call runs only on OK, then onComplete runs after
        // the success message, and the failure path calls onBack.
        builder.SetMessage(Locale.t("DIALOG_446", "@name", helper.name));
        builder.AddButton(Locale.t("LABEL_OK"), () =>
        {
            Game.GuildSystem.ReleaseRights(helper.uid, () =>
            {
                {
                    PresetDialog.Basic.MessageOK(Locale.t("DIALOG_448", "@name", helper.name), onComplete).Show();
                };
            }, () =>
            {
                onBack();
            });
        });
        builder.AddButton(Locale.t("LABEL_CANCEL"), null);
        builder.Show();
    }

    private void _RevokeRights(Helper helper, System.Action onComplete, System.Action onBack)
    {
        var builder = new DialogBuilder();
        builder.SetMessage(Locale.t("DIALOG_447", "@name", helper.name));
        builder.AddButton(Locale.t("LABEL_OK"), () =>
        {
            Game.GuildSystem.RevokeRights(helper.uid, () =>
            {
                PresetDialog.Basic.MessageOK(Locale.t("DIALOG_449", "@name", helper.name), onComplete).Show();
            }, () =>
            {
                onBack();
            });
        });
        builder.AddButton(Locale.t("LABEL_CANCEL"), null);
        builder.Show();
    }

    private void _PromoteToCommittee(Helper helper, System.Action onComplete, System.Action onBack)
    {
        // Three outcomes: a member below the guild-creation level gets a level message, a free
        // committee slot leads to a double confirm, and a full committee gets a maximum message.
        // For example, with a maximum of 3 and 3 committee uids, the LABEL_411 message is shown.
        if (helper.level < Core.Config.GuildSetting.CreateRequirement.level)
        {
            PresetDialog.Basic.MessageOK(
                (Locale.t("LABEL_484", "@level", Core.Config.GuildSetting.CreateRequirement.level)),
                () => onBack()).Show();
        }
        else if (Game.runtimeData.user.guild.committeeUids.Count < _maxSubLeader)
        {
            var tag = PrefabLoader.Load<ScrollMenuOptionGuildMember>(PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab);
            tag.Init(helper,false);
            PresetDialog.Show.Guild_Double_Confirm_Promote_Committee_Punishment(helper, tag.gameObject, 
            () => ViewController.SwitchView(() => Game.GuildSystem.SetAccessLevel(
                    helper.uid,
                    Guild.AccessLevel.SUB_LEADER,
                    () =>
                    {
                        var message = new SocialSharing(ChatManager.MessageType.A_PRESIDENT_ASSIGN, helper.name);
                        message.Share(() =>
                        {
                            PresetDialog.Basic
                                .MessageOK(Locale.t("LABEL_408", "@name", helper.name), onComplete).Show();
                        });
                    })), () => onBack());
        }
        else
        {
            PresetDialog.Basic.MessageOK(
                (Locale.t("LABEL_411", "@max", _maxSubLeader)),
                onBack).Show();
        }
        
    }

    private void _DemoteFromCommittee(Helper helper, System.Action onComplete, System.Action onBack)
    {
        
        var tag = PrefabLoader.Load<ScrollMenuOptionGuildMember>(PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab);
        tag.Init(helper,false);
        PresetDialog.Show.Guild_Double_Confirm_Demote_Committee_Punishment( helper, tag.gameObject, 
            () => ViewController.SwitchView(() => Game.GuildSystem.SetAccessLevel(
                    helper.uid,
                    Guild.AccessLevel.MEMBER,
                    () =>
                    {
                        var Message = new SocialSharing(ChatManager.MessageType.A_PRESIDENT_RETIRE, helper.name);
                        Message.Share(() =>
                        {
                            PresetDialog.Basic
                                .MessageOK(Locale.t("LABEL_409", "@name", helper.name), onComplete).Show();
                        });
                    })), () => onBack());
    }
    
    private void _kickMember(Helper helper, System.Action onComplete, System.Action onBack)
    {
        TimeSpan timespan = Common.UtcNow - helper.lastlogin;
        // Each condition is computed once, when the kick dialog is built, not when the player
        // confirms.
        var hasShareGuildEventScore = helper.guild.nonRootScore > 0 ? true : false;
        var hasShareGuildEventOnGoing = Game.runtimeData.sharedGuildMission != null ? true : false;
        PresetDialog.Show.Guild_Double_Confirm_Kick_Without_Punishment(helper.name, () =>
        {
            // 7 * 24 * 60 * 60 = 604800 seconds, or seven days. A member who logged in within that
            // time and who has event score or is in an active shared mission is kicked with the
            // flag false. Anyone else, such as a member last seen ten days ago, is kicked with it
            // true.
            if (timespan.TotalSeconds <= 7 * 24 * 60 * 60 && (hasShareGuildEventScore || hasShareGuildEventOnGoing))
            {
                _Confrimed(helper, false);
            }else
            {
                _Confrimed(helper, true);
            }
        }, () => onBack());
        
    }

    private void _Confrimed(Helper kickTarget, bool isAcceptPenalty = false)
    {
        // KickMember gets three callbacks. Success returns to the member list. A penalty reply
        // passes a coin amount, and accepting it retries this method with the flag true, while
        // declining switches back to this view. Failure shows an error and returns to the member
        // list.
        ViewController.SwitchView(() => Game.GuildSystem.KickMember(kickTarget, isAcceptPenalty,
            () => PresetDialog.Basic.MessageOK(Locale.t("LABEL_258"), () => ViewController.SwitchView(ViewIndex.GUILD_MEMBER_LIST)).Show(),
            (coins) =>
            {
                PresetDialog.Show.Guild_Kick_PenaltyRequired( coins, () => _Confrimed(kickTarget, isAcceptPenalty: true), () => ViewController.SwitchView(viewIdentifier));
            },
            () =>
            {
                PresetDialog.Basic.MessageOK(Locale.t("DIALOG_19"), () => ViewController.SwitchView(ViewIndex.GUILD_MEMBER_LIST))
                    .Show();
            }));
    }
    private void _SendFriendRequest(Helper helper, System.Action onComplete, System.Action onBack)
    {
        var tag = PrefabLoader.Load<ScrollMenuOptionRequest>(PrefabLoader.ID.ScrollMenuOptionRequest_Prefab);
        tag.Init(helper, false);
        PresetDialog.Create.Social_Send_Friend_Request(tag.gameObject, () =>
        {
            // The player's own friend capacity is checked before the target's, so when both are
            // full only the player's own full-list dialog appears.
            if (Game.runtimeData.user.friendsCapacity <= Game.runtimeData.user.totalFriends)
            {
                PresetDialog.Create.Social_Friends_Full(onBack).Show();
                
            }
            else if (helper.friendsCapacity <= helper.totalFriends)
            {
                PresetDialog.Create.Social_Target_Friends_Full(onBack).Show();
            }
            else
            {
                ViewController.SwitchView(() => Game.SendFriendRequest(helper.uid,
                    () => PresetDialog.Create.Social_Send_Friend_Request_Complete(onComplete).Show(),
                    errorCode => PresetDialog.Create.Social_Friend_Request_Target_List_Full(onComplete).Show()));
            }
        }, () => onBack()).Show();
    }
    

    protected void _RefreshList()
    {
        // Scrolls to the top before the rebuild, so the old scroll offset does not carry over to a
        // list in a new order.
        listPrefab.ForceTop();
        _ResetScrollingPage();
        _RenewAdapter();
        if (footerPanel != null)
        {
            footerPanel.Setup(_sortType, Game.GetFilteredGuildMember(), _OnGoToMyRank);
        }
        listPrefab.Refresh(adapter, true);
    }
    private void _RenewAdapter()
    {
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // Sorting has to happen before the filtered members are enumerated, so the adapter order
        // and the offsets in itemPositionMap match what is displayed.
        Game.SortGuildMembers(_sortType);
        adapter = new ListViewAdapter();
        itemPositionMap = new Dictionary<int, float>();
        var totalEntries = 0;
        foreach (var helper in Game.GetFilteredGuildMember())
        {
            // Each row is 122 units tall, so the third member (index 2) is mapped to 244.
            // Dictionary.Add throws if the same uid appears twice.
            itemPositionMap.Add(helper.uid, totalEntries * 122f);
            totalEntries++;
            adapter.Add(helper);
        }
    }
    
    public override float OnEnter()
    {
        if (footerPanel != null)
        {
            footerPanel.OnEnter();
        }
        return base.OnEnter();
    }

    public override float OnExit()
    {
        if (footerPanel != null)
        {
            footerPanel.OnExit();
        }
        return base.OnExit();
    }

    public override void OnExitDidFinish()
    {
        // Moves the title bar widgets, which were loaded under the title bar, back under this
        // view's transform once the exit has finished.
        if(_size != null)
        {
            _size.transform.parent = transform;
        }
        if(_memberRedRewardCount != null)
        {
            _memberRedRewardCount.transform.parent = transform;
        }
        base.OnExitDidFinish();
    }

    public override void LeftPressed()
    {
        Debug.Log("left button pressed");
        base.LeftPressed();
    }

    private List<SortingOptions.Option> _CreateSortingOptions()
    {
        var rst = new List<SortingOptions.Option>();
        foreach (var sortType in _availableSortType)
        {
            // The closure captures this copy, so each option sets its own sort type.
            var tempSortType = sortType;
            // When the config flag is off, event point sorting is left out, which leaves four
            // options instead of five.
            if (sortType == SortType.GUILD_EVENT_POINT && !Core.Config.GuildSetting.showEventPointSorting) continue;
            rst.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () =>
            {
                _sortType = tempSortType;
                _RefreshList();
            }));
        }
        return rst;
    }
    
    private void _CheckAssets()
    {
        // Loads the UI material textures named in liquidableAssets before the base enter logic
        // runs.
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
    }
}
