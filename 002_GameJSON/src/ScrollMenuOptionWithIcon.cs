/*
 * A scroll-menu row that shows a title, a badge, a bonus strip, an icon, an optional extra prefab
 * and a lock overlay, all built from a Content object in _Init. _Init saves the title's starting
 * position and size once, then sets up each part again on every call and reuses the badge and the
 * pooled card icon. For helper-card icons, _SetIcon may register the row for SNP_GETUSERINFO_DONE
 * and start a profile picture download. HandleNotification then passes the uid to SetImPic, which
 * puts the picture on the icon. For the multiplayer user icon, OnExit unregisters the row and
 * gives the pooled icon back after the slide-out ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ResourcesManager;

public class ScrollMenuOptionWithIcon : ScrollMenuOption, OBDEZA.IMNotificationObserver
{
	public TextContent title_TC;
	public TextContent bonus_TC;
	public GameObject bonusConcave_GO;
	public ParticleSystem spark_PS;
	public GameObject extraGameObject;
	public Transform extraGameObjectContainer;
	public tk2dSprite overlay_Sprite;

	/// <summary>
	/// Loaded from its prefab on the first _Init and kept for the row's life, so later inits only
	/// restyle it.
	/// </summary>
	Badge badge;
	private MenuIcon menuIcon;
	private CardIcon cardIcon;

	private Vector3 titleDefaultPosition = Vector3.zero;

	private Content _content;
	private float titleDefaultFontSize;

	/// <summary>
	/// Guards the capture of the title's defaults so a later init doesn't save the enlarged, moved
	/// title (12.5 size at -140,-2) as the default.
	/// </summary>
	private bool firstInit = true;

	/// <summary>
	/// The settings for one row. Each constructor sets a different subset of them. Any Bonus it
	/// isn't given is a new Bonus(), which _Init expects to report isAvailable false.
	/// </summary>
	public class Content
	{
		public string title;
		public MenuIcon.IconType iconType;
		public bool isSpecial;
		public int badgeCount;
		public Game.Bonus bonus;
		public Game.Bonus adBonus;
		public Monster monster;
		/// <summary>
		/// No constructor sets this, so it is false unless a caller assigns it after construction.
		/// </summary>
		public bool sparkEffect;

		public Badge.BadgeType badgeType;
		/// <summary>
		/// Only the isNew constructor sets this. _Init uses it only in the fallback MenuIcon
		/// branch.
		/// </summary>
		public bool isNew;

		public ResourcesManager.PrefabLoader.ID extraPrefabID;
		public Vector3 extraPrefabPos;
		public bool isLocked;

		public List<string> bonusText;
		/// <summary>
		/// For BadgeString this is the text shown on the badge; for BadgeIcon it goes to SetBadge
		/// together with badgeDimensions.
		/// </summary>
		public string badgeTypeValue = "badge";
		public Vector2 badgeDimensions = Vector2.zero;

		/// <summary>
		/// The only constructor that takes a badge type. Badge dimensions default to 48 by 48.
		/// </summary>
		public Content(string title, MenuIcon.IconType iconType, bool isSpecial, int badgeCount, Badge.BadgeType badgeType
		               , string badgeTypeValue, float badgeDimensionsX = 48, float badgeDimensionsY = 48
		               , ResourcesManager.PrefabLoader.ID extraPrefabID = ResourcesManager.PrefabLoader.ID.None
		               , Vector3 extraPrefabPos = default(Vector3)
		               , bool isLocked = false)
		{
			this.title = title;
			this.iconType = iconType;
			this.isSpecial = isSpecial;
			this.badgeCount = badgeCount;
			this.bonus = new Game.Bonus();
			this.adBonus = new Game.Bonus();
			this.badgeType = badgeType;
			this.badgeTypeValue = badgeTypeValue;
			this.badgeDimensions = new Vector2(badgeDimensionsX, badgeDimensionsY);
			this.extraPrefabID = extraPrefabID;
			this.extraPrefabPos = extraPrefabPos;
			this.isLocked = isLocked;
			this.bonusText = new List<string>();
		}

		public Content(string title, MenuIcon.IconType iconType, bool isSpecial = false, int badgeCount = 0, bool isNew = false
		               , ResourcesManager.PrefabLoader.ID extraPrefabID = ResourcesManager.PrefabLoader.ID.None
		               , Vector3 extraPrefabPos = default(Vector3)
		               , bool isLocked = false)
		{
			this.title = title;
			this.iconType = iconType;
			this.isSpecial = isSpecial;
			this.badgeCount = badgeCount;
			this.bonus = new Game.Bonus();
			this.adBonus = new Game.Bonus();
			this.badgeType = Badge.BadgeType.None;
			this.badgeTypeValue = "badge";

			this.isNew = isNew;

			this.extraPrefabID = extraPrefabID;
			this.extraPrefabPos = extraPrefabPos;
			this.isLocked = isLocked;
			this.bonusText = new List<string>();
		}

		/// <summary>
		/// bonusText defaults to null here and in the next constructor; _Init checks for null
		/// before reading it.
		/// </summary>
		public Content(string title, MenuIcon.IconType iconType, Game.Bonus bonus, bool isSpecial = false, int badgeCount = 0
		               , ResourcesManager.PrefabLoader.ID extraPrefabID = ResourcesManager.PrefabLoader.ID.None
		               , Vector3 extraPrefabPos = default(Vector3)
		               , bool isLocked = false
		               , List<string> bonusText = null)
		{
			this.title = title;
			this.iconType = iconType;
			this.isSpecial = isSpecial;
			this.badgeCount = badgeCount;
			this.bonus = bonus;
			this.adBonus = new Game.Bonus();
			this.badgeType = Badge.BadgeType.None;
			this.badgeTypeValue = "badge";

			this.extraPrefabID = extraPrefabID;
			this.extraPrefabPos = extraPrefabPos;
			this.isLocked = isLocked;
			this.bonusText = bonusText;
		}

		public Content(string title, MenuIcon.IconType iconType, Game.Bonus bonus, Game.Bonus adBonus, bool isSpecial = false, int badgeCount = 0
		               , ResourcesManager.PrefabLoader.ID extraPrefabID = ResourcesManager.PrefabLoader.ID.None
		               , Vector3 extraPrefabPos = default(Vector3)
		               , bool isLocked = false
		               , List<string> bonusText = null)
		{
			this.title = title;
			this.iconType = iconType;
			this.isSpecial = isSpecial;
			this.badgeCount = badgeCount;
			this.bonus = bonus;
			this.adBonus = adBonus;
			this.badgeType = Badge.BadgeType.None;
			this.badgeTypeValue = "badge";
			this.extraPrefabID = extraPrefabID;
			this.extraPrefabPos = extraPrefabPos;
			this.isLocked = isLocked;
			this.bonusText = bonusText;
		}

		/// <summary>
		/// Sets iconType to NONE. _Init checks monster before iconType, so these rows always get a
		/// CardIcon.
		/// </summary>
		public Content(string title, Monster monster, bool isSpecial = false
		               , ResourcesManager.PrefabLoader.ID extraPrefabID = ResourcesManager.PrefabLoader.ID.None
		               , Vector3 extraPrefabPos = default(Vector3)
		               , bool isLocked = false)
		{
			this.title = title;
			this.iconType = MenuIcon.IconType.NONE;
			this.isSpecial = isSpecial;
			this.badgeCount = 0;
			this.bonus = new Game.Bonus();
			this.monster = monster;
			this.adBonus = new Game.Bonus();
			this.badgeType = Badge.BadgeType.None;
			this.badgeTypeValue = "badge";
			this.extraPrefabID = extraPrefabID;
			this.extraPrefabPos = extraPrefabPos;
			this.isLocked = isLocked;
			this.bonusText = new List<string>();
		}
	}

	public string title
	{
		set
		{
			title_TC.Text = value;
		}
	}

	/// <summary>
	/// _Init overrides this panel type with TYPE_D whenever a bonus message strip is shown.
	/// </summary>
	public bool isSpecial
	{
		set
		{
			if (value == false)
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
			else
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
		}
	}

	public string bonus
	{
		set
		{
			bonus_TC.Text = Common.ColorText(value, 255, 255, 128, 255);
		}
	}
		
	/// <summary>
	/// The form of the gacha page's options, placed on the page by itself: pop_up slides the option
	/// in as a list's options come in (OnEnter); false leaves it where the page puts it.
	/// </summary>
	public new void Init(object data, bool pop_up)
	{
		Init(data);
		if (pop_up)
		{
			OnEnter(0f);
		}
	}

	protected override void _Init()
	{
		// data must be a Content; otherwise the as-cast gives null and the next dereference
		// throws.
		_content = this.data as Content;
		if( firstInit ){
			titleDefaultPosition = title_TC.gameObject.transform.localPosition;
			titleDefaultFontSize = title_TC.textmesh.characterSize;
			firstInit = false;
		}
		this.title = _content.title;
		this.isSpecial = _content.isSpecial;

		if( badge == null )
		{
			badge = ResourcesManager.PrefabLoader.Load<Badge>(ResourcesManager.PrefabLoader.ID.Badge_Prefab);
			badge.transform.parent = this.transform;
			badge.transform.localPosition = new Vector3(530, -60, -5);
			badge.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		}

		// BadgeString with an empty value, and any badge type not listed here, leave the badge as
		// the previous _Init left it.
		switch(_content.badgeType)
		{
		// Position and scale are set again because an earlier BadgeIcon or BadgeString init may
		// have moved the reused badge.
		case Badge.BadgeType.None:
			badge.SetBadge(_content.badgeCount);				
			badge.transform.localPosition =  new Vector3(530, -60, -5);
			badge.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			badge.number_TC.gameObject.SetActive(true);			
			break;
		case Badge.BadgeType.BadgeIcon:
			badge.gameObject.SetActive(true);
			badge.SetBadge(_content.badgeType, _content.badgeTypeValue, _content.badgeDimensions);
			badge.number_TC.gameObject.SetActive(false);
			badge.transform.localPosition =  new Vector3(590, -16, -5);
			badge.transform.localScale = new Vector3(1.0f, 1.0f, 1);
			break;
		case Badge.BadgeType.BadgeString:
			if(!string.IsNullOrEmpty(_content.badgeTypeValue))
			{
				badge.SetBadge(_content.badgeTypeValue, 5.5f);
				// Integer division shifts longer strings left: length 7 gives (7-3)/2*10 = 20, so
				// x = 510. Lengths 2 to 4 give 0, so x = 530.
				float baseSetX = 530 - (_content.badgeTypeValue.Length-3)/2 * 10;
				badge.transform.localPosition =  new Vector3(baseSetX, -60, -5);
				badge.transform.localScale = new Vector3(0.9f, 0.9f, 1);
				badge.number_TC.gameObject.SetActive(true);
			}
			break;
		}

		// Stops any text rotation from a previous init before new bonus text is chosen.
		PresetAnimation.TextToggle.Stop(bonus_TC);
		spark_PS.gameObject.SetActive(_content.sparkEffect);
		// Lines are collected from both bonuses, bonus first and then adBonus. Each line gets the
		// same color as the bonus setter.
		if(_content.bonus.isAvailable || _content.adBonus.isAvailable)
		{
			bonusConcave_GO.SetActive(true);

			List<string> textToDisplay = new List<string>();
			if(_content.bonus.isAvailable && _content.bonus.messageList.Count > 0)
			{
				for(int i=0; i<_content.bonus.messageList.Count; i++)
				{
					string displayText = Common.ColorText(_content.bonus.messageList[i], 255, 255, 128, 255);
					textToDisplay.Add(displayText);
				}
			}

			if(_content.adBonus.isAvailable && _content.adBonus.messageList.Count >0)
			{
				for(int i=0; i<_content.adBonus.messageList.Count; i++)
				{
					string displayText = Common.ColorText(_content.adBonus.messageList[i], 255, 255, 128, 255);
					textToDisplay.Add(displayText);
				}
			}

			// Hides the strip. The title size and position set here are overwritten by the default
			// restore just after this if-chain.
			if(textToDisplay.Count <= 0)
			{
				bonusConcave_GO.SetActive(false);
				title_TC.textmesh.characterSize = 12.5f;
				title_TC.gameObject.transform.localPosition = new Vector3(-140, -2, -30);
			}
			else if( textToDisplay.Count == 1 )
			{
				bonus_TC.Text = textToDisplay[0];
			}
			else
			{
				// With two or more lines, TextToggle rotates them in bonus_TC.
				PresetAnimation.TextToggle.Start(bonus_TC, textToDisplay.ToArray() );
			}
			title_TC.textmesh.characterSize = titleDefaultFontSize;
			title_TC.gameObject.transform.localPosition = titleDefaultPosition;
			_panel.panelType	= ScrollMenuOptionPanel.PanelType.TYPE_D;
			// Sparks are turned on here even when sparkEffect is false.
			spark_PS.gameObject.SetActive(true);
		}
		else if(_content.bonusText != null && _content.bonusText.Count > 0){
			if(_content.bonusText.Count > 1){
				List<string> textToDisplay = new List<string>();
				for(int i=0; i<_content.bonusText.Count; i++)
				{
					string displayText = Common.ColorText(_content.bonusText[i], 255, 255, 128, 255);
					textToDisplay.Add(displayText);
				}
				PresetAnimation.TextToggle.Start(bonus_TC, textToDisplay.ToArray() );
			}else{
				bonus_TC.Text = Common.ColorText(_content.bonusText[0], 255, 255, 128, 255);
			}
		}
		else
		{
			// With no bonus text, the strip is hidden and the title grows and moves left to fill
			// the row.
			bonusConcave_GO.SetActive(false);
			title_TC.textmesh.characterSize = 12.5f;
			title_TC.gameObject.transform.localPosition = new Vector3(-140, -2, -30);
		}
		title_TC.Commit();

		// Old MenuIcon and CardIcon objects are destroyed before a new icon is made. The pooled
		// GridViewDataCardIcon is not destroyed; _SetIcon reinitialises it.
		if(menuIcon != null)
			DestroyObject(menuIcon.gameObject);
		
		if (cardIcon != null)
		{
			DestroyObject(cardIcon.gameObject);
		}

		// Monster will display a card icon, others as menuicon
		if(_content.monster != null) {
			cardIcon = CardIcon.Create();
			cardIcon.CleanLongTap();
			cardIcon.passThrough = true;
			cardIcon.enableHover = false;
			cardIcon.Init(new Card(_content.monster.monsterId, 1, 1, 0, 0, 0, 0, false, 0), -1);
			_panel.SetIcon(cardIcon.gameObject);
		} else if(_content.iconType == MenuIcon.IconType.MULTIPLAY_USER_ICON) {
			// Both MULTIPLAY_USER_ICON and HELPER_CARD_DEFAULT show the user's helperCard.
			_SetIcon(Game.runtimeData.user.helperCard);
		} else if(_content.iconType == MenuIcon.IconType.HELPER_CARD_DEFAULT) {
			_SetIcon(Game.runtimeData.user.helperCard);
		} else if(_content.iconType == MenuIcon.IconType.HELPER_CARD_A) {
			// An id above 0 means a helper card is set; otherwise the row shows the unknown-card
			// icon.
			if(Game.runtimeData.user.helperCardIdA > 0) {
				_SetIcon(Game.runtimeData.user.helperCardA);
			} else {
				
				// Shows the unknown-card MenuIcon on the panel.
				menuIcon = MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN);
				menuIcon.Init(MenuIcon.IconType.INVENTORY_UNKNOWN);
				_panel.SetIcon(menuIcon.gameObject);
			}
		} else if(_content.iconType == MenuIcon.IconType.HELPER_CARD_B) {
			if(Game.runtimeData.user.helperCardIdB > 0) {
				_SetIcon(Game.runtimeData.user.helperCardB);
			} else {
				
				menuIcon = MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN);
				menuIcon.Init(MenuIcon.IconType.INVENTORY_UNKNOWN);
				_panel.SetIcon(menuIcon.gameObject);
			}
		} else if(_content.iconType == MenuIcon.IconType.HELPER_CARD_GUILD) {
			// With no guild, or the world guild, no new icon is created for this row.
			if(Game.runtimeData.user.guild != null && !Game.runtimeData.user.guild.isWorldGuild) {
				if(Game.runtimeData.user.guild.helperCard != null) {
					_SetIcon(Game.runtimeData.user.guild.helperCard);
				} else {
					
					menuIcon = MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN);
					menuIcon.Init(MenuIcon.IconType.INVENTORY_UNKNOWN);
					_panel.SetIcon(menuIcon.gameObject);
				}
			}
		} else {
			// Every other icon type gets a plain MenuIcon with the content's isNew flag.
			menuIcon = MenuIcon.Create(_content.iconType);
			menuIcon.Init(_content.iconType);
			menuIcon.isNew = _content.isNew;
			_panel.SetIcon(menuIcon.gameObject);
		}

		// The extra prefab is rebuilt on each init at extraPrefabPos inside
		// extraGameObjectContainer.
		if(extraGameObject != null) Destroy(extraGameObject);
		if(_content.extraPrefabID != ResourcesManager.PrefabLoader.ID.None)
		{
			extraGameObject = ResourcesManager.PrefabLoader.Load<iMonoBehaviour>(_content.extraPrefabID, extraGameObjectContainer, _content.extraPrefabPos).gameObject;
			switch(_content.extraPrefabID)
			{
			// Only the lucky-draw token box needs setup, with the user's draw token data. Other
			// prefab IDs are only loaded.
			case ResourcesManager.PrefabLoader.ID.LuckyDrawTokenBox_Prefab:
				LuckyDrawTokenBox luckyDrawToken = extraGameObject.GetComponent<LuckyDrawTokenBox>();
				luckyDrawToken.Setup(Game.runtimeData.user.drawToken);
				break;
			}
		}

		if(_content.isLocked)
		{
			overlay_Sprite.gameObject.SetActive(true);
		}
		else
		{	
			overlay_Sprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Taken from CachedCardIconManager on first use by _cardIcon, and handed back in OnExit's
	/// completion callback.
	/// </summary>
	GridViewDataCardIcon __cardIcon;
	GridViewDataCardIcon _cardIcon {
		get {
			// A new icon is added to the panel only if _panel exists when it is fetched. One
			// fetched earlier is not attached later.
			if (__cardIcon == null) {
				__cardIcon = CachedCardIconManager.GetIcon();
				__cardIcon.CleanTap();
				__cardIcon.passThrough = true;
				__cardIcon.enableHover = false;
				if( _panel != null )
				{
					_panel.SetIcon(__cardIcon.gameObject);
				}
			}
			return __cardIcon;
		}
	}

	/// <summary>
	/// Clears the bookmark and sticky flags on the card passed in, then loads it into the pooled
	/// icon with its information closed.
	/// </summary>
	void _SetIcon(Card card) {
		card.showBookmark = false;
		card.showSticky = false;
		DataCardIcon infoData = new DataCardIcon(card);
		_cardIcon.Init(infoData);
		_cardIcon.CloseInformation();
		// A picture is looked up only for a uid of 0 or more. If it is already cached it is
		// applied at once; otherwise a download is requested.
		if( Game.runtimeData.user.uid >= 0 ) {
			// check existence.
			
			Texture2D	imPic = SocialPlatformManager.GetInstance().GetUserImPic(Game.runtimeData.user.uid);
			if (imPic != null) {
				_cardIcon.SetupImIcon(imPic);
			} else {
				// get fb pic.
				OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
				OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.SNP_GETUSERINFO_DONE);
				
				// Queues the user's uid and profile picture URL, then starts the download.
				SocialPlatformManager.UserInfo info = new SocialPlatformManager.UserInfo();
				info.UID = Game.runtimeData.user.uid;
				info.userImPicUrl = Game.runtimeData.user.playerProfilePic;
				SocialPlatformManager.GetInstance().socialUserInfo.Add(info);
				SocialPlatformManager.GetInstance().StartGetUserImPic();
			}
		}
	}

	/// <summary>
	/// Only MULTIPLAY_USER_ICON rows use this path. They stop running tweens, snap to
	/// targetPositionX, stop listening and slide back to startPositionX.
	/// </summary>
	public override float OnExit(float delay, float time = 0.3f) {
		if(this._content.iconType != MenuIcon.IconType.MULTIPLAY_USER_ICON) {
			return base.OnExit(delay, time);
		} else {
			iTween.Stop(this.gameObject);
			transform.localPosition = new Vector3(targetPositionX, transform.localPosition.y ,transform.localPosition.z);
			OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
			iTween.MoveTo(this.gameObject, iTween.Hash("x", startPositionX, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInCubic, "delay", delay, "oncomplete", new System.Action<object>(delegate(object newVal){
				// After the slide, the picture is removed and the icon goes back to the pool.
				// Clearing the field makes the next access fetch a new icon.
				if (_cardIcon != null) {
					_cardIcon.RemoveImIcon();
					CachedCardIconManager.ReleaseIcon(_cardIcon);		
					__cardIcon = null;
				}
			})));
			// Returns 0.3 whatever time was passed in.
			return 0.3f;
		}
	}

	public void SetImPic(int userId) {
		// Notifications for other users are ignored. If the picture is still missing, the icon
		// stays unchanged.
		if(Game.runtimeData.user.uid == userId) {
			Texture2D imPic = SocialPlatformManager.GetInstance().GetUserImPic(userId);			
			if (imPic != null) {
				_cardIcon.SetupImIcon(imPic);
			}
		}
	}

	public void HandleNotification(OBDEZA.MNotificationIndex notificationID, System.Object sender, System.Object userInfo) {
		if(notificationID == OBDEZA.MNotificationIndex.SNP_GETUSERINFO_DONE) {
			// sender must be a boxed int uid, or the cast throws.
			int userId = (int)sender;
			SetImPic(userId);
		}
	}
	
	/// <summary>
	/// Restyles the row as a kuji info button. _Init sets the panel type again, so call this after
	/// Init. The text colors and the hidden strip renderer are not reset by _Init.
	/// </summary>
	public void SetKujiInfoBtn()
	{
		_panel.panelType	= ScrollMenuOptionPanel.PanelType.TYPE_M;
		_panel.transform.localScale = new Vector3 (0.85f, 1f, 1f);
		_panel.cardIconContainer.transform.localScale = new Vector3 (1.2f, 1f, 1f);
		spark_PS.gameObject.SetActive(false);
		title_TC.SetColorText(new Color(0.65f, 0.65f, 0.55f));
		bonus_TC.SetColorText(new Color(0.85f, 0.75f, 0.5f));
		bonus_TC.color = Color.white;
		bonusConcave_GO.GetComponent<MeshRenderer>().enabled = false;
	}
}
