/*
 * Drives one row of a helper-selection scroll menu. _Init reads the Content payload (a title and
 * an icon type), picks which helper card and rune of the runtime user to show, and sets the panel
 * layout type. Card icons come from a shared cache: one is taken on first use and handed back in
 * OnDestroy. Empty slots get a placeholder button, which replaces and destroys any earlier one.
 * Rune and subname display share the _hasRuneInfo and _hasSubNameInfo flags, and when both are set
 * their texts and sprites are joined into a paired swap. The other helpers format guild, rank
 * badge and rental time details for a Helper.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScrollMenuOptionHelperSelection : ScrollMenuOption
{
	#region Label - Controls
	
	public TextContent name_TC;
	public TextContent helperInfo_TC;						// 길드 이름이라고 하자.	
	
	public tk2dSprite canAccess_Sprite;
	public Transform runeEmblemContainer_T;					// 활성화 여부 결정.
	public Transform guildEmblemContainer_T;				// 길드장일시 해당 길드의 길드창 보여줌.
	
	public GameObject runeConcaveBox_GO;
	public GameObject guildConcaveBox_GO;
	public tk2dSlicedSprite grandFrame_Sprite;				// 길드장일시 지정색상으로 바꿈.
	#endregion

	#region Label - Icon	
	
	/// <summary>
	/// Taken from the shared card icon cache the first time _SetIcon runs, reused after that, and
	/// released in OnDestroy.
	/// </summary>
	[HideInInspector]
	private GridViewDataCardIcon _cardIcon = null;			// 길드 자리에는 공백인 icon이거나 ret.png icon이 잠시 차지함.
	private Arena_DanBadge _danIcon = null;
	private Unlimit_RankIcon _unlimitRankIcon = null;
	private EmblemIcon _emblemIcon = null;
	
	#endregion

	#region Label - Deprecated
		
	public TextContent RunePoint_TC;
	public TextContent SubName_TC;
	
	public tk2dSprite runeIcon_Sprite;
	public tk2dSprite runeIconBg_Sprite;
	public tk2dSprite runeIconBorder_Sprite;
	public tk2dSprite subNameIcon_Sprite;
	public tk2dSprite fbFdIcon_Sprite;						// fb icon으로 교체된 프렌드 아이콘.
	
	/// <summary>
	/// The placeholder button currently attached to the panel; _SetButton destroys it before
	/// storing a new one.
	/// </summary>
	private Button _iconObject;
	private Button tempIcon;
	
	public ParticleSystem spark_PS;							// 프렌드 아이콘 Ps		
	public ResourcesManager.TextureLoader.LiquidableAssets[] emblem_s_Assets;

	#endregion

	private bool anonymous = false;			// 유닛을 공개랭킹에서 숨김 여부
	private int used;

	/// <summary>
	/// Shared between _SetRuneInfo and _SetSubName to decide whether rune and subname get paired
	/// swap materials; both start false.
	/// </summary>
	private bool _hasRuneInfo;
	private bool _hasSubNameInfo;

	/// <summary>
	/// Payload expected in the inherited data field; _Init needs data to be a Content because it
	/// uses the cast result without a null check.
	/// </summary>
	public class Content
	{	
		public string title;
		public MenuIcon.IconType iconType;

		public Content(
			string displayTitle,
			MenuIcon.IconType displayIconType)
		{
			title = displayTitle;
			iconType = displayIconType;
		}
	}

	/// <summary>
	/// Sprites captured from the badges when they are first created, then handed as a pair to the
	/// multi-sprite swap in _SetRankBadge.
	/// </summary>
	private tk2dSprite[] _danRankSp = new tk2dSprite[2];
	private tk2dSprite[] _unlimitRankSp = new tk2dSprite[1];

	protected override void _Init ()
	{	
		Content content = data as Content;
		
		// TYPE_A is the default and is kept by the guild case; slots A and B switch to TYPE_F, and
		// the default case switches to TYPE_G.
		_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
		
		switch (content.iconType)
		{
    		case MenuIcon.IconType.HELPER_CARD_A:
    			// A card id of zero or less marks the slot as empty, and the unknown inventory
    			// icon stands in for the card.
    			if (Game.runtimeData.user.helperCardIdA > 0) {	
    				_SetIcon(Game.runtimeData.user.helperCardA); 
    			} else {
    				tempIcon = MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN, null);
    				_SetButton(tempIcon);
    			}
    			
    			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_F;
    			
    			_SetRuneInfo(Game.runtimeData.user.helperRuneA);
    			
    			break;
    			
    		case MenuIcon.IconType.HELPER_CARD_B:
    			if (Game.runtimeData.user.helperCardIdB > 0) {
    				_SetIcon(Game.runtimeData.user.helperCardB);
    			} else {
    				tempIcon = MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN, null);
    				_SetButton(tempIcon);
    			}
    			
    			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_F;
    			
    			_SetRuneInfo(Game.runtimeData.user.helperRuneB);
    			
    			break;
    			
    		// 길드원 협동소환 길드캐릭터 선택하기
    		case MenuIcon.IconType.HELPER_CARD_GUILD:
    			// With no guild nothing is set for this slot: no icon, no placeholder and no rune
    			// info.
    			if (Game.runtimeData.user.guild != null) {
    				if (!Game.runtimeData.user.guild.isWorldGuild) {
    					if (Game.runtimeData.user.guild.helperCard != null) {
    						_SetIcon(Game.runtimeData.user.guild.helperCard);
    					} else {
    						tempIcon = MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN, null);
    						_SetButton(tempIcon);
    					}
    				} else {
    					// World guild members get the placeholder, and the row is blocked through
    					// setBlock.
    					tempIcon = MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN, null);
    					_SetButton(tempIcon);
    					setBlock();
    				}
    				// The guild rune is applied for both world and non-world guilds.
    				_SetRuneInfo(Game.runtimeData.user.guild.helperRune);
    			}
    			
    			break;
    			
    		case MenuIcon.IconType.HELPER_CARD_DEFAULT:
    		// Any icon type not listed falls through to the user's default helper card and rune.
    		default:
    			_SetIcon(Game.runtimeData.user.helperCard);
    			_SetRuneInfo(Game.runtimeData.user.helperRune);
    			
    			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_G;
    			break;
		}
		
		PresetAnimation.TextToggle.Stop(name_TC,string.Empty);
		name_TC.Text = content.title;
	}
	
	/// <summary>
	/// Only the first call fetches the cached icon and attaches it to the panel; later calls just
	/// re-init the same icon with the new card.
	/// </summary>
	private void _SetIcon(Card card)
	{	
		if (_cardIcon == null) {
			_cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
			_cardIcon.CleanTap();
			_cardIcon.passThrough = true;
			_cardIcon.enableHover = false;
			
			_panel.SetIcon(_cardIcon.gameObject);
		}
		
		card.showBookmark = false;	//	즐겨찾기
		card.showSticky = false;	// 장착 unit
	
		DataCardIcon dataCardIcon = new DataCardIcon(card);
		
		// The registered action sets the icon prefab's bottom text to show the card level.
		dataCardIcon.SetInitAction(delegate(DataCardIcon _data, GridViewDataCardIcon prefab) {
			prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
		});
		
		_cardIcon.Init(dataCardIcon);
	}
	
	
	/// <summary>
	/// Destroying the previous placeholder first stops repeated calls from stacking buttons on the
	/// panel; a null argument only clears it.
	/// </summary>
	private void _SetButton(Button tmpButton)
	{
		if (_iconObject != null) {
			GameObject.DestroyImmediate(_iconObject.gameObject);
		}

		_iconObject = tmpButton;
		if (_iconObject != null) {
			_iconObject.CleanTap();

			_panel.SetIcon(_iconObject.gameObject);
		}
	}
	
	/// <summary>
	/// Disabling the collider stops this option from receiving taps, and the canAccess sprite is
	/// shown as the blocked marker.
	/// </summary>
	public void  setBlock()
	{
		collider.enabled = false;
		canAccess_Sprite.gameObject.SetActive(true);
	}
	private void OnDestroy()
	{
		// Only the cached card icon is returned here; placeholder buttons are not released by this
		// method.
		if (_cardIcon != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcon);
		}
	}

	#region Rank / Rune / SubName

	private void _SetRankInfo(Helper helper)
	{
		string lv   = Locale.t("LABEL_18_1", new object[] { "@num", helper.level.ToString() }); // Lv.@num 표시
		string name = String.Empty;
		
		if (anonymous)
		{
			name = Locale.t("LABEL_40");
		}
		else if ((helper.isRentHelper) || (helper.isGuildRentHelper))
		{
			name = String.Empty;
		}
		else if (helper.isFriend && helper.isSameGuild)
		{
			name = Locale.t("LABEL_298");
		}
		else if (helper.isFriend)	// fb friend
		{
			name = Locale.t("LABEL_280");
		}
		else
		{
			name = Locale.t("LABEL_297");
		}
	}

	/// <summary>
	/// A null rune, or a feverId of zero or less, counts as no rune and hides the rune box, the
	/// text and the emblem container.
	/// </summary>
	private void _SetRuneInfo(Rune setRune)
	{
		Rune rune = setRune;

		if ((rune == null || rune.feverId <= 0))
		{
			runeConcaveBox_GO.SetActive(false);
			RunePoint_TC.Text = string.Empty;
			runeEmblemContainer_T.gameObject.SetActive(false);
		}
		else
		{		
			_hasRuneInfo = false;
			
			if (rune != null && rune.feverId > 0) { // not resurrection
				_hasRuneInfo = true;
				runeIcon_Sprite.transform.parent.gameObject.SetActive(true);			
				runeConcaveBox_GO.SetActive(true);
				
				RunePoint_TC.Text = rune.chargingTypeShortName;		
				runeEmblemContainer_T.gameObject.SetActive(true);		
							
				// Small emblem textures are loaded before the rune sprite is assigned.
				_CheckSmallIconAssets();

				// The sprite name is built from the rune type and element as two-digit numbers, so
				// runeType 3 and element 12 give "D03_12_s".
				runeIcon_Sprite.SetSprite("D"+string.Format("{0:00}", (int)rune.runeType)+"_"+string.Format("{0:00}", (int)rune.element)+"_s");
			
							
			} else {	// not exist				
				RunePoint_TC.Text = string.Empty;
				runeIcon_Sprite.transform.parent.gameObject.SetActive(false);
			}
			
			// Shared materials and color-set entries are cleared first, so a pairing from an
			// earlier call does not persist.
			RunePoint_TC.removeSharedMaterial();
			PresetAnimation.SpriteShareColor.Remove(runeIcon_Sprite);
			PresetAnimation.SpriteShareColor.Remove(runeIconBg_Sprite);
			PresetAnimation.SpriteShareColor.Remove(runeIconBorder_Sprite);
			
			// _hasSubNameInfo holds the result of the last _SetSubName call and is false until
			// that method runs; with both flags set, the rune and subname texts get the paired
			// swap materials and the rune sprites join color set 1.
			if (_hasRuneInfo && _hasSubNameInfo) {
				RunePoint_TC.SetSharedMaterial(PresetAnimation.pairSwapText01_M);
				SubName_TC.SetSharedMaterial(PresetAnimation.pairSwapText02_M);
				
				PresetAnimation.SpriteShareColor.AddToSet1(runeIcon_Sprite);
				PresetAnimation.SpriteShareColor.AddToSet1(runeIconBg_Sprite);
				PresetAnimation.SpriteShareColor.AddToSet1(runeIconBorder_Sprite);
			} else if (!_hasRuneInfo && !_hasSubNameInfo) {
				runeConcaveBox_GO.SetActive(false);
				runeEmblemContainer_T.gameObject.SetActive(false);
			}
			
			if (rune != null) {
				
				// specialCraftType 3 hides the background and picks a border by rune type, so
				// runeType 2 gives "border_s_2"; every other value uses the generic background and
				// border.
				switch (rune.specialCraftType) {
					case 3:	// 부활 UP 등급
						runeIconBg_Sprite.gameObject.SetActive(false);
						runeIconBorder_Sprite.SetSprite("border_s_" + (int)rune.runeType);
						break;
					
					default:
						runeIconBg_Sprite.gameObject.SetActive(true);
						runeIconBg_Sprite.SetSprite("background_s");
						runeIconBorder_Sprite.SetSprite("border_s");
						break;
				}
			}
		}
	}
	
	private void _SetSubName(int subNameId)
	{
		// The flag starts true and is cleared when the id has no match in the runtime subname
		// list; then the icon and text are hidden and the method returns early.
		_hasSubNameInfo = true;
		GameJSON.SubName subName = null;
		
		if (Game.runtimeData.subNameLists != null) {
			// If the list is null, _hasSubNameInfo is cleared as well, so the early return
			// below is taken.
			subName = Game.runtimeData.subNameLists.Find(_sn => _sn.id == subNameId);
			
			if (subName == null) {
				_hasSubNameInfo = false;
			}
		} else {
			_hasSubNameInfo = false;
		}
		
		if (!_hasSubNameInfo) {
			subNameIcon_Sprite.gameObject.SetActive(false);
			SubName_TC.SetActive(false);
			return;
		}
		
		SubName_TC.SetActive(true);
		SubName_TC.Text = TitleData.GetStaticSubTitleName(subNameId);
		
		subNameIcon_Sprite.gameObject.SetActive(true);
		
		// Levels 0, 1 and 2 map to copper, silver and gold; any other level falls back to copper.
		switch (subName.subNameLevel) {
			case 0: subNameIcon_Sprite.SetSprite("TITLE_COPPER");	break;
			case 1: subNameIcon_Sprite.SetSprite("TITLE_SILVER");	break;
			case 2:	subNameIcon_Sprite.SetSprite("TITLE_GOLD");		break;
			default: subNameIcon_Sprite.SetSprite("TITLE_COPPER");	break;
		}		
	}
	
	/// <summary>
	/// 길드장이일시  helperCard.guildEmblem
	/// </summary>
	/// <param name="helper"></param>
	private void _SetGuildInfo(Helper helper)
	{
		// Rent and guild-rent helpers show their remaining rental time instead of a guild name,
		// and the emblem is hidden while the concave box stays visible.
		if ((helper.isRentHelper) || (helper.isGuildRentHelper))
		{
			helperInfo_TC.Text = _GetRentHelperRemainingTimeString(helper);
			if (_emblemIcon != null) {
				_emblemIcon.SetActive(false);
			}
			
			guildConcaveBox_GO.SetActive(true);		// Rent Icon 표시
		}
		else
		{
			// 자신의 길드원의 경우
			if (Game.runtimeData.user.guild != null && !Game.runtimeData.user.guild.isWorldGuild && Game.runtimeData.user.guild.guildId == helper.guildId) {
				// A helper counts as a member of the user's own guild only outside a world guild
				// and when the guild ids match; that name is tinted, other guild names are plain,
				// and a helper without guild data gets an empty text.
				helperInfo_TC.Text = Common.ColorText(helper.guild.name, 0xff, 0xff, 0x80, 0xff);
			} else if (helper.guild != null) {
				helperInfo_TC.Text = helper.guild.name;
			} else {
				helperInfo_TC.Text = string.Empty;
			}
			
			if (helper.isGuildMember) {
				if (_emblemIcon == null) {
					// The emblem icon is created once under the guild container and re-initialised
					// on later calls.
					_emblemIcon = EmblemIcon.Create(helper.guild.emblem, guildEmblemContainer_T);
				} else {
					_emblemIcon.Init(helper.guild.emblem);
				}
				
				_emblemIcon.SetType(EmblemIcon.Type.SMALL_ICON);
				
				// The frame color is written here only for lighten emblems, where it is set to
				// opaque white.
				if (helper.guild.emblem.isLighten) {
					grandFrame_Sprite.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
				}
				
				_emblemIcon.SetActive(true);
				guildConcaveBox_GO.SetActive(true);
			} else {
				if (_emblemIcon != null) {
					_emblemIcon.SetActive(false);
				}
				guildConcaveBox_GO.SetActive(false);
			}
		}
	}
	
	private void _SetFriendPointInfo(Helper helper)
	{
		string addText = String.Empty;
		string useText = String.Empty;
		
		if (helper.earnFriendPoint > 0)
		{
			addText = '+' + Locale.t("LABEL_84_1", new Dictionary<string, string>() { {"@num", helper.earnFriendPoint.ToString()} });
			if (!anonymous) {
				addText = Common.ColorText(addText, 0xff, 0xff, 0x80, 0xff);
			}
		}
		else
		{
			addText = String.Empty;
		}
		
		if (helper.used > 0)
		{
			useText = Common.ColorText(Locale.t("MENU_96", new object[] { "@num", helper.used }), 0xff, 0xff, 0x80, 0xff);
		}
		else
		{
			useText = String.Empty;
		}
	}
	
	/// <summary>
	/// 컨텐츠 유닛 배지 표시 
	/// </summary>
	/// <param name="danRank"></param>
	/// <param name="unlimitRank"></param>
	/// <param name="badgeOnly">Badge only.</param>
	private void _SetRankBadge(int danRank, int unlimitRank, bool badgeOnly, Transform parent = null)
	{
		const float scale = 1f;
		
		// 단계 badge
		if (_danIcon == null) {
			// Each badge is created once under parent and updated in place afterwards; the dan
			// badge is placed at (-20, 5, 0) and scaled to 0.9 right after creation.
			_danIcon = Arena_DanBadge.Create(danRank, parent, scale, Arena_DanBadge.DanBadgeDisplayType.NONE);
			_danRankSp[0] = _danIcon.danBadge;
			_danRankSp[1] = _danIcon.danSubLevelBadge;
			
			_danIcon.gameObject.transform.localPosition = new Vector3(-20, 5, 0);
			_danIcon.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		} else {
			_danIcon.Update_DanBadge(danRank);
		}
		
		// 계급장 다계급 badge
		if (_unlimitRankIcon == null) {
			_unlimitRankIcon = Unlimit_RankIcon.Create(unlimitRank, parent);
			
			_unlimitRankSp[0] = _unlimitRankIcon.sprite;
		} else {
			_unlimitRankIcon.init(unlimitRank);
		}
		
		// Any running swap is stopped first and restarted only when both badges are active, so a
		// hidden badge never takes part in it.
		PresetAnimation.MultiSpriteSwaps.Stop(_danRankSp, _unlimitRankSp);
		
		if ((_danIcon.gameObject.activeSelf) &&
			(_unlimitRankIcon.gameObject.activeSelf)) {

			PresetAnimation.MultiSpriteSwaps.Start(_danRankSp, _unlimitRankSp);
		}
	}
	
	/// <summary>
	/// Measures rentHelperEndTime against the current UTC time, and a negative span gives an empty
	/// string. Otherwise the largest whole unit is used: 50 hours gives 2 days, 90 minutes gives 1
	/// hour and 45 minutes gives 45 minutes. Each count is passed to Locale.plural with a pair of
	/// label keys.
	/// </summary>
	private string _GetRentHelperRemainingTimeString(Helper helper)
	{
		DateTime endTime = Watchdog.GetDateTime(helper.rentHelperEndTime);
		TimeSpan time = Common.timeDifference(endTime, Common.UtcNow);
		
		if (time.TotalSeconds >= 0d) {
			int totalHours = (int)time.TotalHours;
			if (totalHours >= 24) {
				return Locale.plural((int)time.TotalDays, "LABEL_82", "LABEL_82_1");
			} else if (totalHours >= 1) {
				return Locale.plural(totalHours, "LABEL_81", "LABEL_81_1");
			} else {
				return Locale.plural((int)time.TotalMinutes, "LABEL_80", "LABEL_80_1");
			}
		}
		
		return string.Empty;
	}

	#endregion

	private void _CheckSmallIconAssets()
	{
		// Loads the textures for emblem_s_Assets; _SetRuneInfo calls this before it assigns the
		// small rune sprite.
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(emblem_s_Assets, false);
	}
	
}
