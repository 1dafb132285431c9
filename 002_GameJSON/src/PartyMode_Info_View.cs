/*
 * Shows a party mode information page: a member list sorted by event points, current event
 * details, and a horizontally paged panel with left and right arrows. Finger handlers drive an
 * iScroll_Horizon and snap to whole pages when the finger lifts, while Update moves the scroll
 * toward the current page each frame. A title bar button shows the guild warfare announcement when
 * the party mode server is enabled. Assets are loaded when entry is checked and unloaded on
 * destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class PartyMode_Info_View : PartyMode_ListView
{
    #region define
    public Guild_RankingList_FooterPanel footerPanel;
    public Button detectArea;
    public Transform scrollRoot_T;
    public List<GameObject> eventContainers;
    public TextContent currEvent_TC;
    public TextContent currRanking_TC;
    public TextContent currScore_TC;
    public TextContent prevEvent_TC;
    public TextContent prevRanking_TC;
    public TextContent prevScore_TC;
    public SimpleMovementObject arrow_L;
    public SimpleMovementObject arrow_R;
    private iScroll_Horizon scroll;
    /// <summary>
    /// Horizontal drag distances in pixels. A last move larger than QUICK_MOVE_LIMIT flips a page.
    /// Otherwise the total drag must exceed MOVE_LIMIT to flip.
    /// </summary>
    private float QUICK_MOVE_LIMIT = 30f;
    private float MOVE_LIMIT = 250f;
    private bool autoMoving;
    private int scroll_page;
    private int index;
    private MenuTitleBarSize _size;
    private float contentWidth;
    private int currDetailDisplayed = 0;
    #endregion
    #region attribute
    ListViewAdapter adapter = new ListViewAdapter();
    private DateTime nextResponseTime = new DateTime();
    /// <summary>
    /// Maps a member uid to that member's scroll offset in the list, as filled by _RenewAdapter.
    /// </summary>
    private Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();
    private static float _storedPosition = 0;
    #endregion

    private List<SortType> _availableSortType = new List<SortType>()
	{
		SortType.GUILD_WARFARE_EVENT_POINTS,
	};
    /// <summary>
    /// Reads the shared guild member sorting preference. Any stored type not in _availableSortType
    /// falls back to the first entry, GUILD_WARFARE_EVENT_POINTS.
    /// </summary>
    SortType _sortType
    {
        get
        {
            var type = Game.runtimeData.currentSortingType.guildMemberList;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }

        set
        {
            Game.runtimeData.currentSortingType.guildMemberList = value;
        }
    }

    public override void Setup(View.ViewData data)
    {
        _titleName = Locale.t("LABEL_189");
        base.Setup(data);
    }


    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        // The announcement button is added only when PartyModeManager reports the server enabled.
        if (PartyModeManager.GetInstance().isServerEnabled)
        {
            titleBar.EnableButton(Locale.t("LABEL_1418"), MenuTitleBar.ButtonType.LIST, delegate ()
            {
                DialogBuilder dialog = new DialogBuilder();
                dialog.SetScrollText(GuildWarfareManager.GetInstance().currEventAnnouncement, true);
                dialog.AddButton(Locale.t("LABEL_OK"), null);
                dialog.Show();
            });
        }
    }

    public override bool ShouldEnterScene()
    {
        _CheckAssets();
        return base.ShouldEnterScene();
    }

 
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        // The tapped data is cast to Helper. The card popup option uses that member's helper card.
        Helper guildMember = data as Helper;
        List<CardOptions_View.Option> options = new List<CardOptions_View.Option>();
        options.Add(new CardOptions_View.Option(Locale.t("MENU_40"), delegate ()
        {
            CardViewController.PopUp(guildMember.helperCard, CardOptions_View.cardIcon, delegate ()
            {
            });
        }));
        CardOptions_View.PromptHelperInfo(guildMember, options);
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP );
        base.BackPressed();
    }

    public override float OnEnter()
    {
        return base.OnEnter();
    }

    /// <summary>
    /// The footer panel exits along with the base transition.
    /// </summary>
    public override float OnExit()
    {
        footerPanel.OnExit(null);
        return base.OnExit();
    }

    public override void OnExitDidFinish()
    {
        // Reparents the title bar size object back under this view before the base exit finishes.
        if (_size != null)
        {
            _size.transform.parent = this.transform;
        }
        base.OnExitDidFinish();
    }

    public void OnDestroy()
    {
        _UnloadAssets();
    }

    private void Update()
    {
        // Update does nothing while autoMoving is set or no scroll exists.
        if (scroll != null && !autoMoving)
        {
            // During this rune tutorial step on page 1, once the scroll has stopped, the finger
            // handlers are detached and the scroll is disabled. The root is then pinned at -605
            // per page index. Otherwise the scroll is driven toward -640 per page index, for
            // example -640 on page 1.
            if(Game.runeTutorialMode && index == 1 && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && !scroll.moving)
            {
                detectArea.onFingerDown -= _OnFingerDown;
                iTouch.onGlobalFingerMove -= _OnFingerMove;
                iTouch.onGlobalFingerUp -= _OnFingerUp;
                scroll.SetEnable(false);
                scrollRoot_T.localPosition = new Vector3(-605 * index, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
            } 
            else
            {
                scroll.OnUpdate(-640 * index, false);
            }
        }
    }

    #region custom function
    /// <summary>
    /// Fills the current event name, guild rank and guild score from GuildWarfareManager, calling
    /// Commit after each text.
    /// </summary>
    private void DetailSetUp()
    {
        currEvent_TC.Text = GuildWarfareManager.GetInstance().warfareDetail.displayName;
        currEvent_TC.Commit();
        currRanking_TC.Text = GuildWarfareManager.GetInstance().warfareUser.guildRank.ToString();
        currRanking_TC.Commit();
        currScore_TC.Text = GuildWarfareManager.GetInstance().warfareUser.guildScore.ToString();
        currScore_TC.Commit();
    }

    #region adapter function

    private void _RenewAdapter()
    {
        // Members are sorted by the effective sort type before they are read back through the
        // filtered list.
        Game.SortGuildMembers(_sortType);

        adapter = new ListViewAdapter();
        itemPositionMap = new Dictionary<int, float>();
        // This local counter shadows the page index field. Each member's offset is 122 times its
        // position, so the third member maps to 244.
        int index = 0;
        foreach (Helper guildMember in Game.GetFilteredGuildMember())
        {
            itemPositionMap.Add(guildMember.uid, index * 122);
            index++;
            adapter.Add(guildMember);
        }
    }

    #endregion

    private void _ResetScrollingPage()
    {
        footerPanel.MoveToY(-825);
        listPrefab.RefreshScrollArea();
    }

    /// <summary>
    /// Scrolls to the user's own row, but only if the user appears in the list and the previous
    /// jump's cooldown has passed.
    /// </summary>
    private void _OnGoToMyRank()
    {
        if (DateTime.UtcNow > nextResponseTime && itemPositionMap.ContainsKey(Game.runtimeData.user.uid))
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

            float nextResponseTimeDuration = listPrefab.GoToPosition(itemPositionMap[Game.runtimeData.user.uid], delegate ()
            {
            });

            // GoToPosition's returned duration, in seconds, becomes the cooldown, so repeated taps
            // are ignored until the jump completes.
            nextResponseTime = DateTime.UtcNow.AddSeconds(nextResponseTimeDuration);
        }
    }
    #endregion

    private void _OnFingerDown(Vector2 fingerPos) { scroll.OnFingerDown(SF.getRelativeVector(fingerPos));}
    private void _OnFingerMove(Vector2 fingerPos) { scroll.OnFingerMove(SF.getRelativeVector(fingerPos));}
    /// <summary>
    /// Snaps to a page from the drag. With index 1, a last move of +40 exceeds 30 and goes to page
    /// 0. A last move of +10 with a total drag of -300 goes to page 2. The result is clamped to 0
    /// through scroll_page - 1.
    /// </summary>
    private void _OnFingerUp()
    {
        scroll.OnFingerUp();
        int limitIndex = index;
        if (Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_Move.x > 0)
            {
                limitIndex--;
            }
            else
            {
                limitIndex++;
            }
        }
        else if (Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_UP.x > 0)
            {
                limitIndex--;
            }
            else
            {
                limitIndex++;
            }
        }
        limitIndex = Mathf.Clamp(limitIndex, 0, scroll_page - 1);
        index = limitIndex;

        scroll.ResetFingerPostion();
        SetArrowVisible();
    }

    /// <summary>
    /// No arrows when there is one page or fewer. Only the right arrow on the first page, only the
    /// left arrow on the last, both in between.
    /// </summary>
    private void  SetArrowVisible()
    {
        if(scroll_page <= 1)
        {
            arrow_L.Hide();
            arrow_R.Hide();
        }
        else if (index == 0)
        {
            arrow_L.Hide();
            arrow_R.Show();
        }
        else if (index == scroll_page - 1)
        {
            arrow_L.Show();
            arrow_R.Hide();
        }
        else
        {
            arrow_L.Show();
            arrow_R.Show();
        }
    }

    #region RESOURCES
    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
    }

    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets);
    }
	#endregion
}
