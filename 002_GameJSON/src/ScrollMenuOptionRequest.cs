/*
 * Fills one scroll-list row for a helper. It shows the helper card icon with level and CD texts, a
 * name (a localized label for rent helpers), the rank, the time since last login, the guild name
 * and emblem, and a guild post icon. The panel type is chosen from the helper's relation to the
 * user. The card, emblem and post icons are created on the first _Init and reused by later calls,
 * so a row can be re-initialised with another helper. The card icon goes back to the shared cache
 * on destroy.
 */
using UnityEngine;

public class ScrollMenuOptionRequest : ScrollMenuOption {
	
	public Transform guildPostContainer_T;
	private GuildPostIcon guildPostIcon;
	public TextContent name_TC;
	public TextContent rank_TC;

	public TextContent guildInfo_TC;
	public TextContent targetInfo_TC;
	public TextContent targetSubInfo_TC;
	public bool showUserSubInfo = false;
	public Transform guildEmblemContainer_T;
	public GameObject guildInfoConcave_GO;
	public tk2dSlicedSprite grandFrame_Sprite;
	private GridViewDataCardIcon _cardIcon;

	private EmblemIcon _emblemIcon;

	private void _SetIcon(Card card) {
		card.showBookmark = false;
		card.showSticky = false;

		// Only the first call takes an icon from the cache; later calls re-initialise the same
		// one.
		if (_cardIcon == null) {
			_cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
			_cardIcon.CleanTap();
			_cardIcon.passThrough = true;
			_cardIcon.enableHover = false;
			_panel.SetIcon(_cardIcon.gameObject);
		}
		DataCardIcon dataCardIcon = new DataCardIcon (card);

		// Runs when the icon is initialised with this data, setting its bottom text to level and
		// its mid text to CD.
		dataCardIcon.SetInitAction((DataCardIcon _data, GridViewDataCardIcon prefab) => {
			prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
			prefab.SetMidText (GridViewDataCardIcon.MidTextType.CD);
		});

		_cardIcon.Init(dataCardIcon);
	}
	protected override void _Init () {

		// The frame starts fully transparent and becomes opaque only for a lightened guild emblem,
		// so a reused row does not keep the previous helper's frame.
		grandFrame_Sprite.color = new Color(1, 1, 1, 0);
		Helper helper = data as Helper;
		_SetIcon (helper.helperCard);
		if (helper.isRentHelper) {
			name_TC.Text = Locale.t ("LABEL_929");
		} else {
			name_TC.Text = helper.name;
		}
		rank_TC.Text = Locale.t ("LABEL_18_1", new object[]{
			"@num",helper.level.ToString()
		});
		targetInfo_TC.Text = Locale.t ("LABEL_62_1", new object[]{
			"@time",Locale.dateDiff (helper.lastlogin, default(System.DateTime))
		});
		Guild guild = helper.guild;
		if (guild != null) {
			// The guild name is tinted (255, 255, 128, 255) only when it is the user's own guild
			// and that guild is not a world guild.
			if (Game.runtimeData.user.guild != null && !Game.runtimeData.user.guild.isWorldGuild && Game.runtimeData.user.guild.guildId == guild.guildId) {
				guildInfo_TC.Text = Common.ColorText (guild.name, byte.MaxValue, byte.MaxValue, (byte)128, byte.MaxValue);
			} else {
				guildInfo_TC.Text = guild.name;
			}
			if (_emblemIcon == null) {
				_emblemIcon = EmblemIcon.Create (guild.emblem, guildEmblemContainer_T);
			} else {
				_emblemIcon.Init (guild.emblem);
			}
			if (guild.emblem.isLighten) {
				grandFrame_Sprite.color = new Color(1, 1, 1, 1);
			}
			_emblemIcon.SetType (EmblemIcon.Type.SMALL_ICON);
			_emblemIcon.SetActive (true);
			guildInfoConcave_GO.SetActive (true);
		} else {
			guildInfo_TC.Text = string.Empty;
			// Without a guild, the emblem is hidden rather than destroyed, so it can be reused for
			// a later helper.
			if (_emblemIcon != null) {
				_emblemIcon.SetActive (false);
			}
			guildInfoConcave_GO.SetActive (false);
			if (showUserSubInfo) {
				targetSubInfo_TC.Text = "uid: "+helper.uid;
				targetSubInfo_TC.gameObject.SetActive (true);
			}
		}
		// The checks run in priority order: rent helper, real buddy, friend, then same guild, and
		// anything else gets TYPE_A. For example, a friend in the user's guild gets TYPE_C,
		// because the friend check comes first.
		if (helper.isRentHelper) {
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
		} else if (helper.isRealBuddy) {
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_G;
		} else if (helper.isFriend) {
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
		} else if (guild != null){
			if (guild.isSameGuild) {
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_F;
			} else {
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
			}
		} else {
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
		}
		// Created on the first call and set up again with the new helper on later calls.
		if (guildPostIcon == null) {
			guildPostIcon = GuildPostIcon.Create (helper, guildPostContainer_T);
		} else {
			guildPostIcon.Setup (helper);
		}

	}

	void OnDestroy() {
		if (_cardIcon != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcon);
		}
	}
}
