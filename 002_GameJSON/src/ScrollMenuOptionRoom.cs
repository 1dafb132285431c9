/*
 * Fills one row of a multiplayer room list from an MPRoom. _Init looks up the helper by the room's
 * friendPlayersID and shows the helper's name, level, card icon, the room's playing or waiting
 * status, and guild details. The card icon is taken from a shared cache on the first init, only
 * re-initialized with new data after that, and handed back in OnDestroy. The emblem and guild post
 * icons are likewise created once and then re-set up on later inits. _Init reads data as an MPRoom
 * directly, not as the nested Content wrapper.
 */
using UnityEngine;

public class ScrollMenuOptionRoom : ScrollMenuOption
{
    /// <summary>
    /// Content pairs a room with a sort type, and the sort type defaults to NONE when omitted.
    /// </summary>
    public class Content
    {
        public WorldMap_Room_View.MPRoom room;
        public SortType sortType;

        public Content(WorldMap_Room_View.MPRoom room, SortType sortType = SortType.NONE)
        {
            this.room = room;
            this.sortType = sortType;
        }
    }
    
    public tk2dSlicedSprite grandFrame_Sprite;
    public TextContent name_TC;
    public TextContent rank_TC;
    public TextContent guildInfo_TC;
    public TextContent friendInfo_TC;
    public Transform guildEmblemContainer_T;
    public Transform guildPostContainer_T;
    private GuildPostIcon guildPostIcon;
    [HideInInspector]
    public GridViewDataCardIcon _cardIcon;
    private EmblemIcon _emblemIcon;
    public GameObject guildInfoConcave_GO;
    public GameObject FriendInfoConcave_GO;
    public tk2dSprite statusIcon;

    private void _SetIcon(Card card)
    {
        // Bookmark and sticky markers are switched off on the card before it is turned into icon
        // data.
        card.showBookmark = false;
        card.showSticky = false;

        // The cached icon is fetched and configured only once per row. Later inits only swap its
        // data, and OnDestroy releases it.
        if (_cardIcon == null)
        {
            _cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
            _cardIcon.CleanTap();
            _cardIcon.passThrough = true;
            _cardIcon.enableHover = false;
            _panel.SetIcon(_cardIcon.gameObject);
        }

        DataCardIcon data = new DataCardIcon(card);
        data.type = DataCardIcon.Type.ROOM_LIST;
        _cardIcon.Init(data);
    }


    protected override void _Init()
    {
        // The frame starts fully transparent. It becomes opaque only when the helper's guild
        // emblem is lightened.
        grandFrame_Sprite.color = new UnityEngine.Color(1f, 1f, 1f, 0f);

        // data must be an MPRoom, since the next line reads room without a null check.
        WorldMap_Room_View.MPRoom room = this.data as WorldMap_Room_View.MPRoom;
        Helper helper = Common.GetHelperByUid(room.friendPlayersID);
  
        // Any name toggle from an earlier init is stopped before the name is chosen.
        PresetAnimation.TextToggle.Stop(name_TC, string.Empty);

        // A helperSuspend of 0 shows the plain name. A value of 1 toggles the name with LABEL_950
        // in red (255, 35, 0), and any other value toggles it with LABEL_944 in yellow.
        switch (helper.helperSuspend)
        {
            case 0:
                name_TC.Text = helper.name;
                break;
            case 1:
                PresetAnimation.TextToggle.Start(name_TC, helper.name, Common.ColorText(Locale.t("LABEL_950"), 255, 35, 0));
                break;
            default:
                PresetAnimation.TextToggle.Start(name_TC, helper.name, Common.ColorText(Locale.t("LABEL_944"), 255, 255, 0));
                break;
        }
        
        // The helper's level fills the @num placeholder.
        rank_TC.Text = Locale.t("LABEL_18_1", new object[] { "@num", helper.level.ToString() });

        _SetIcon(helper.helperCard);

        string friendText = string.Empty;
        // A playing room shows the hourglass sprite at x = -166; otherwise the plain decor sprite
        // sits at x = -150. Either way, LABEL_540's @status is filled with LABEL_542 or LABEL_541.
        if (room.isPlaying)
        {
            statusIcon.SetSprite("HpBar-Decor-HourGlass");
            statusIcon.transform.localPosition = new UnityEngine.Vector3(-166f, 0f, -1f); 
            friendText = Locale.t("LABEL_540", new object[] { "@status", Locale.t("LABEL_542") });
        }
        else
        {
            statusIcon.SetSprite("HpBar-Decor");
            statusIcon.transform.localPosition = new UnityEngine.Vector3(-150f, 0f, -1f);
            friendText = Locale.t("LABEL_540", new object[] { "@status", Locale.t("LABEL_541") });
        }

        friendInfo_TC.Text = friendText;

        Guild guild = helper.guild;
        if (guild != null)
        {
            if(guild.emblem.isLighten)
            {
                grandFrame_Sprite.color = new UnityEngine.Color(1f,1f,1f,1f);
            }

            //if user - my guild
            if (Game.runtimeData.user.guild != null && 
                !Game.runtimeData.user.guild.isWorldGuild && 
                Game.runtimeData.user.guild.guildId == guild.guildId)
            {
                // The name is highlighted and the panel set to TYPE_F only when the helper's guild
                // id matches the user's own guild and that guild is not a world guild. Every other
                // guild gets TYPE_C.
                guildInfo_TC.Text = Common.ColorText(guild.name, 255, 255, 128, 255);
                _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_F; // hilight panel
            }
            else
            {
                guildInfo_TC.Text = guild.name;
                _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
            }

            // Type and visibility are reapplied on every init, because a guildless row hides the
            // emblem.
            if (_emblemIcon == null)
            {
                _emblemIcon = EmblemIcon.Create(guild.emblem, guildEmblemContainer_T);
            }
            else
            {
                _emblemIcon.Init(guild.emblem);
            }

            _emblemIcon.SetType(EmblemIcon.Type.SMALL_ICON);
            _emblemIcon.SetActive(true);
            guildInfoConcave_GO.SetActive(true);
        }
        else
        {
            // With no guild, the name is cleared, the panel set to TYPE_C, and an existing emblem
            // hidden.
            guildInfo_TC.Text = string.Empty;
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
            if (_emblemIcon != null)
            {
                _emblemIcon.SetActive(false); 
            }
            guildInfoConcave_GO.SetActive(false);      
        }

        // The guild post icon is set up for every helper, with or without a guild.
        if (guildPostIcon == null)
        {
            guildPostIcon = GuildPostIcon.Create(helper, guildPostContainer_T);
        }
        else
        {
            guildPostIcon.Setup(helper);
        }
    }


    private void OnDestroy()
    {
        if (_cardIcon != null)
        {
            // The cached icon is returned to the manager it came from so it can be reused.
            ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcon);
        }
    }
}
