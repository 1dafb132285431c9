/*
 * Runs the main menu's header and footer bars around the current view. A single MenuLayer instance
 * is stored by Setup and reached through static methods, so Setup must run before Start and before
 * any static call that reads _instance without a null check. Start hides the background, snaps
 * both bars out, subscribes to user-info and remote-notification events, builds the helper card
 * icon and fits the interface camera; OnDestroy removes those same subscriptions. User-info
 * updates refresh header and footer values, the helper icon and its rune ball and lock marks.
 * Walk-in and walk-out tweens move the bars between offset 0 and 1 and enable their buttons only
 * at offset 1, while BlockFooter and the overlay methods fade sprites with iTween and switch state
 * when the tween completes.
 */
using System;
using System.Collections.Generic;
using GameJSON;
using UnityEngine;
using TOS;

//******************************************************************************
//
// MenuLayer
//
// ----------------------------------------------------------------------------
//
// Children:
//    - Footerbar (Tab bar at the bottom)
//    - HeaderbarSlots (contains player information heart/star/diamond etc.)
//
//******************************************************************************

public class MenuLayer : MonoBehaviour,OBDEZA.IMNotificationObserver {

	public tk2dSprite AnnouncementPopUpEventlabel;

	// Root menu container transformation
	public Transform _menuContainer_T;

	// Dialog layer transformation
	public Transform _dialogLayer_T;
	// Card view layer transformation
	public Transform _cardViewLayer_T;
	// Current view layer transformation
	public Transform _currentViewLayer_T;

	/// <summary>
	/// Set only by Setup. Most static members read it without a null check, so calling them before
	/// Setup throws a NullReferenceException.
	/// </summary>
	private static MenuLayer _instance = null;

	public static float SafeAreaCenterYBuffer;

	// The depth of layer
	private float _depth;


	public Camera interface_Camera;
	public Camera base_Camera;
	public Plane[]  cameraPlanes;
	private float oriCamRect;

	// References
	public MenuLayerHeader menuLayerHeader;
		public MenuLayerGuildHeader menuLayerGuildHeader;
		public MenuLayerMultiPlayHeader menuLayerMultiPlayHeader;
		public MenuLayerArenaHeader menuLayerArenaHeader;
	public MenuLayerFooter menuLayerFooter;
		public MenuLayerFooterPopUpMenu menuLayerFooterPopUpMenu;
		public MenuLayerShortcutMenu menuLayerShortcutMenu;
    public MenuButtons menuButtons;
	public GameObject background_GO;
	private Transform _cachedBackground_T;
		/// <summary>
		/// Looks up the Transform on first access and reuses it afterwards, so background_GO must
		/// be assigned before either background method runs.
		/// </summary>
		private Transform _background_T {
			get {
				if(_cachedBackground_T == null) {
					_cachedBackground_T = background_GO.GetComponent<Transform>();
				}
				return _cachedBackground_T;
			}
		}

	// Helper card state
	private int _currentHelperMonterId;
	/// <summary>
	/// These ids, together with the monster id above, record what the helper icon last showed. They
	/// start at 0, so the first update that brings a nonzero card or monster id plays the shine
	/// animation, and a rune id of 0 stands for no rune.
	/// </summary>
	private int _currentHelpCardId;
	private int _currentHelpRuneId;
	private CardIcon _helperCardIcon;
	private CardIcon _dummyHelperCardIcon;
	/// <summary>
	/// Kept in a field because OnDestroy must pass the same delegate instance to -= for the
	/// unsubscribe to take effect.
	/// </summary>
	private Action _onHelperUserInfoUpdated;

	// Contiains Game Object references to the menu layer (used to isolate for hiding)
	public GameObject menulayerContainer;

	//helper's bind lock
	public GameObject helperBindLock_GO;
	public GameObject missionAchieveNew_GO;
	public AndroidBorder androidBorder_GO;

	// The Definition of the buttons
	[Serializable]
	public class MenuButtons
	{
		public Button WorldMap_Btn;
		public Button Team_Btn;
		public Button Inventory_Btn;
		public Button Shop_Btn;
		public Button Social_Btn;
		public Button Preferences_Btn;
		public Button AnnouncementPopUp_btn;
	}


	public static UnityEngine.GameObject TutorMask = null;
	
	public static Transform menuContainer_T {
		get { return _instance._menuContainer_T; }
	}

	public static Transform dialogLayer_T {
		get { return _instance==null?null:_instance._dialogLayer_T; }
	}
	public static Transform cardViewLayer_T {
		get { return _instance==null?null:_instance._cardViewLayer_T; }
	}
	public static Transform currentViewLayer_T {
		get { return _instance==null?null:_instance._currentViewLayer_T; }
	}

	/// <summary>
	/// With no instance, reads return -99 and writes are dropped.
	/// </summary>
	public static float depth {
		get { return _instance==null?-99:_instance._depth; }
		set { if(_instance != null) _instance._depth = value; }
	}
	
	public float _OriCamRect {
		get { return oriCamRect; }
		set { oriCamRect = value; }
	}

	/// <summary>
	/// With no instance this returns 1, the full camera rect height.
	/// </summary>
	public static float OriCamRect {
		get { return _instance == null ? 1 : _instance._OriCamRect; }
	}
	
	/// <summary>
	/// A camRect of zero or less, such as the default -1, only toggles the container. A positive
	/// value also scales it and moves it right, so that it stays centred in a 640-unit-wide layout.
	/// </summary>
	public static void SetMenuLayerActive(bool on, float camRect = -1.0f)
	{
		if(_instance != null)
		{	
			_instance.menulayerContainer.SetActive(on);
			if(camRect > 0)
			{
				_instance.menulayerContainer.transform.localScale = new Vector3(camRect, camRect, 1.0f);
				// Example: camRect 0.8 gives a scale of 0.8 and x = 320 * 0.2 = 64, which keeps
				// the 512-unit-wide scaled content centred. The z value is kept.
				_instance.menulayerContainer.transform.localPosition = new Vector3(320.0f*(1.0f-camRect), 0.0f, _instance.menulayerContainer.transform.localPosition.z);
			}
		}
	}

	public static MenuLayer GetInstance()
	{
		return _instance;
	}
	
	static public GameObject go;

	// Sets up the depth of the layerchildren
    public void Setup()
	{
		// Must run first, since Start and most static helpers read _instance. Clearing the hovers
		// here leaves every footer hover renderer off at the beginning.
		_instance = this;
        _instance._CleanButtonHover();

		go = this.gameObject;

		// Position the popup
        if (PopUpDialog.instance != null)
        {
		    // Puts the popup 320 right of and 480 below the dialog layer's origin. The scale is
		    // reset only when a PopUpDialog already exists.
		    PopUpDialog.instance.transform.position = dialogLayer_T.position + new Vector3(320.0f, -480.0f, 0);

		    // Resize the scale of the popup dilaog
		    PopUpDialog.instance.transform.localScale = Vector3.one;
        }

		// The guild header gets no Setup call here; only these three do.
		menuLayerHeader.Setup();
		menuLayerMultiPlayHeader.Setup();
		menuLayerArenaHeader.Setup();
		_instance.base_Camera.depth = Common.BASE_CAMERA_DEPTH;
	}

	// Disable the background of the menu as we wanna hide everything
	public static void DisableMenuBackground()
	{
		// Only z changes, to 5010, a larger value than the 5000 that EnableMenuBackground sets. x
		// and y are carried over.
		_instance._background_T.localPosition = new Vector3(
			_instance._background_T.localPosition.x, 
			_instance._background_T.localPosition.y,
			5010
			);
	}

	// Enable the background
	public static void EnableMenuBackground()
	{
		_instance._background_T.localPosition = new Vector3(
			_instance._background_T.localPosition.x, 
			_instance._background_T.localPosition.y,
			5000
			);
    }

    public static MenuLayerHeader GetHeader()
    {
        return _instance.menuLayerHeader;
    }

		public static MenuLayerGuildHeader GetGuildHeader()
		{
			return _instance.menuLayerGuildHeader;
		}

		public static MenuLayerArenaHeader GetArenaHeader()
		{
			return _instance.menuLayerArenaHeader;
		}

    public static MenuLayerFooter GetFooter()
    {
        return _instance.menuLayerFooter;
    }

	public static void KillTutorMask()
	{
		if(TutorMask != null)
		{
			Destroy(TutorMask);
		}
	}
	/// <summary>
	/// Only MAIL notifications are handled: the new-mail flag is set and the three badge holders
	/// reload. Every other type is ignored.
	/// </summary>
	public void onReceivedRemoteNotification(NotificationMessage notificationMessage)
	{
		if (notificationMessage.type == NotificationMessage.Type.MAIL)
		{
			Game.runtimeData.user.newMail = 1;
			menuLayerFooter.ReloadBadge ();
			menuLayerHeader.ReloadBadge ();
			menuLayerArenaHeader.ReloadBadge();
		}
	}
	
	public void OnDestroy()
	{
		// These must mirror the += in Start exactly. Otherwise the game would keep calling
		// handlers on a destroyed MenuLayer.
		Game.getInstance().onUserInfoUpdated -= ReloadUserInfo;
		Game.getInstance().onUserInfoUpdated -= _onHelperUserInfoUpdated;
		Game.getInstance().onReceivedRemoteNotification -= onReceivedRemoteNotification;

		OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
	}

	/// <summary>
	/// Works only after Start has created _helperCardIcon; before that, these calls throw.
	/// </summary>
	public static void DisableHelperTouchAction(){
		_instance._helperCardIcon.enable = false;
		_instance._helperCardIcon.enableLongTap = false;
		_instance._helperCardIcon.enableHover = false;
	}

	public static void EnableHelperTouchAction(){
		_instance._helperCardIcon.enable = true;
		_instance._helperCardIcon.enableLongTap = true;
		_instance._helperCardIcon.enableHover = true;
	}
	/// <summary>
	/// The order matters. The background and both bars are hidden, and the buttons disabled, before
	/// any user-info event can refresh them.
	/// </summary>
	public void Start() {

		// Default disable The menu background
		DisableMenuBackground();

		// Snaps the header and footer to offset 0, which also disables every bar button through
		// _UpdateButtonStatus.
		ForceOutUI();

		Game.getInstance().onUserInfoUpdated += ReloadUserInfo;
		Game.getInstance().onReceivedRemoteNotification += onReceivedRemoteNotification;
		
        this.menuButtons.Team_Btn.onTap += delegate() {
			// Each tab tap starts a fresh, empty back-history list before switching views.
			ViewController.lastViewIndexs = new List<ViewIndex>();
            this.SwitchTab(ViewIndex.TEAM_TAB_TEAM);

            // teamChanged is cleared only when the current view is still not the team view after
            // the switch call.
            if (ViewController.currentViewIndex != ViewIndex.TEAM_TAB_TEAM)
            {
                Game.runtimeData.teamChanged = false;
            }
        };

        this.menuButtons.Inventory_Btn.onTap += delegate() {
			ViewController.lastViewIndexs = new List<ViewIndex>();
			this.SwitchTab(ViewIndex.INVENTORY_TAB_LIST);
		};

        this.menuButtons.WorldMap_Btn.onTap += delegate() {
			ViewController.lastViewIndexs = new List<ViewIndex>();
            this.SwitchTab(ViewIndex.WORLDMAP_WORLD_MAP);
		};

        this.menuButtons.Shop_Btn.onTap += delegate() {
			ViewController.lastViewIndexs = new List<ViewIndex>();
            this.SwitchTab(ViewIndex.SHOP_MENU);
		};

        this.menuButtons.Social_Btn.onTap += delegate() {
			ViewController.lastViewIndexs = new List<ViewIndex>();
            this.SwitchTab(ViewIndex.SOCIAL_MENU);
		};

        this.menuButtons.Preferences_Btn.onTap += delegate() {
			ViewController.lastViewIndexs = new List<ViewIndex>();
            this.SwitchTab(ViewIndex.PREFERENCES_MAINMENU);
        };

        // This button reacts on finger down, not on tap, and opens the shortcut options instead of
        // switching a tab.
        this.menuButtons.AnnouncementPopUp_btn.onFingerDown += delegate(Vector2 v2) {
			menuLayerShortcutMenu.ShowOptions();
		};

		// The icon is created with no card and filled in later by _onHelperUserInfoUpdated.
		// Tapping it opens the helper options prompt.
		_helperCardIcon = CardIcon.Create(null, menuLayerHeader.helperContainer_T);

		_helperCardIcon.onTap += delegate(){
			HelperCardIconOnTapAction();
		};

		// Refreshes the helper only when the chat card icon is enabled or the user is outside
		// gameplay.
		_onHelperUserInfoUpdated = delegate(){
			if(Game.Config.isChatCardIconShow || !Game.runtimeData.inGamePlay){

				// This return leaves the whole delegate, so the arena header update at its end is
				// skipped too when no user is loaded.
				if(Game.runtimeData.user == null)
					return;
				// Update helper
				if(Game.runtimeData.user.uid > 0){

					// Seconds from the Unix epoch, truncated to int. A recharge time of one minute
					// past the epoch gives 60.
					int lastStaminaRecharge = (int)(Game.runtimeData.user.lastStaminaRecharge - new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;

					NativePlugins.StoreUserInformation(Game.runtimeData.user.uid.ToString(),
					                                   Game.runtimeData.user.name, Game.runtimeData.user.level,
					                                   Game.runtimeData.user.helperCard.monsterId,
					                                   Game.runtimeData.user.currentStamina,
					                                   Game.runtimeData.user.maxStamina,
					                                   Common.getTimeStamp(),
					                                   lastStaminaRecharge,
					                                   Game.runtimeData.user.timeZone,
					                                   Game.runtimeData.staminaRechargeSpan);

				}

				// Compares against the recorded ids before they are overwritten below. Moving the
				// recording lines above this check would stop the shine from ever playing.
				if(this._currentHelpCardId != Game.runtimeData.user.helperCard.cardId || this._currentHelperMonterId != Game.runtimeData.user.helperCard.monsterId) {
					this._helperCardIcon.PlayAnimationShinning();
				}

				this._helperCardIcon.Init (Game.runtimeData.user.helperCard);

				// Shows the rune ball outside the tutorial when the helper has a rune id above 0.
				// A changed rune makes it grow from scale 0, with an optional spark effect.
				if (!Game.tutorialMode && Game.runtimeData.user.helperRune != null && Game.runtimeData.user.helperRune.runeId > 0) {
					this.menuLayerHeader.helperRuneBall_sprite.gameObject.SetActive(true);
					if(this._currentHelpRuneId != Game.runtimeData.user.helperRune.runeId) {
						this.menuLayerHeader.helperRuneBall_sprite.localScale = Vector3.zero;
						if(this.menuLayerHeader.sparkAnimation_Prefab != null) {
							RuneIcon_s_SparkAnimation spark = GameObject.Instantiate(this.menuLayerHeader.sparkAnimation_Prefab).GetComponent<RuneIcon_s_SparkAnimation>();
							spark.transform.parent = this.menuLayerHeader.helperRuneBall_sprite.transform;
							spark.transform.localScale = new Vector3(1,1,1);
							spark.transform.localPosition = Vector3.zero;
							spark.Play();
						}
						// Scales back to 1 over 0.3 s after a 0.2 s delay. islocal makes it tween
						// localScale, which matches the zero scale set above.
						iTween.ScaleTo(this.menuLayerHeader.helperRuneBall_sprite.gameObject, iTween.Hash("scale",new Vector3(1,1,1),"time",0.3f,"easetype",iTween.EaseType.easeInOutBack,"islocal",true,"delay",0.2f));
					}
				} else if(this.menuLayerHeader !=null && this.menuLayerHeader.helperRuneBall_sprite != null && this.menuLayerHeader.helperRuneBall_sprite.gameObject != null) {
					// When a rune was recorded and the helper now has none, the ball shrinks over
					// 0.3 s and is deactivated once the tween completes. In every other case,
					// tutorial mode included, it is deactivated at once.
					if(!Game.tutorialMode && this._currentHelpRuneId>0 && Game.runtimeData.user.helperRune == null) {
						
						iTween.ScaleTo(this.menuLayerHeader.helperRuneBall_sprite.gameObject, iTween.Hash("scale",Vector3.zero,"time",0.3f,"easetype",iTween.EaseType.easeInOutBack,"islocal",true,"oncomplete",(System.Action<object>)delegate(object newVal){
							this.menuLayerHeader.helperRuneBall_sprite.gameObject.SetActive(false);
						}));
					} else {
						this.menuLayerHeader.helperRuneBall_sprite.gameObject.SetActive(false);
					}
				}

				// Recorded after the comparisons so the next update can detect a change. A null
				// rune is recorded as 0.
				this._currentHelperMonterId = Game.runtimeData.user.helperCard.monsterId;
				this._currentHelpCardId = Game.runtimeData.user.helperCard.cardId;

				if(Game.runtimeData.user.helperRune == null) {
					this._currentHelpRuneId = 0;
				} else {
					this._currentHelpRuneId = Game.runtimeData.user.helperRune.runeId;
				}
				helperBindLock_GO.SetActive(Game.Config.isHelperBindLeader);
				// While the bind-lock mark is shown, the mission "new" mark is hidden so the two
				// do not show together.
				if(helperBindLock_GO.GetActive())  missionAchieveNew_GO.SetActive(false);

				// The renderer is on only for the four listed eventSpecialEffect values; any other
				// value hides it.
				footerChristmas_Sprite.GetComponent<Renderer>().enabled = 
					(Game.runtimeData.eventSpecialEffect == 1 
						|| Game.runtimeData.eventSpecialEffect == 3 
						|| Game.runtimeData.eventSpecialEffect == 5 
						|| Game.runtimeData.eventSpecialEffect == 7);
				
				if (Game.runtimeData.user != null && Game.runtimeData.user.guild != null)
				{
					MenuLayerGuildHeader.UpdateInfo(Game.runtimeData.user.guild);
				}
			}
			// Runs on every invocation, even when the helper block above is skipped, except after
			// the early return for a null user.
			menuLayerArenaHeader.UpdateAllInfo();
		};
		Game.getInstance().onUserInfoUpdated += _onHelperUserInfoUpdated;
		
		// Makes HandleNotification receive HelperCardChanged. OnDestroy unregisters the observer.
		OBDEZA.MNotificationController.Instance().RegisterObserver(this,OBDEZA.MNotificationIndex.HelperCardChanged);

		if(_instance != null)
		{
			// The original rect height is stored before the rect is replaced below, and it later
			// serves as the container scale.
			_OriCamRect = _instance.interface_Camera.rect.height;
            if (Common.ratio < 1.5f)
            {
                // Example: Common.ratio 1.333 gives 960 / 1.333 ≈ 720, so width ≈ 0.889 and x ≈
                // 0.056, a centred viewport with equal side bars. Ratios of 1.5 or more use the
                // full screen.
                float width = 640 / (960f / Common.ratio);
                _instance.interface_Camera.rect = new Rect((1.0f - width) / 2, 0f, width, 1f);
			}
			else
			{
                _instance.interface_Camera.rect = new Rect(0f, 0f, 1.0f, 1.0f);
			}
			// Applies the stored height as the container's scale and offset, through the camRect >
			// 0 path of SetMenuLayerActive.
			SetMenuLayerActive(true, _OriCamRect);
		}
	}
	
	/// <summary>
	/// Builds the option list for the helper icon's popup. The profile entry is always added; the
	/// other entries depend on the current view, tutorial mode and guild membership.
	/// </summary>
	public void HelperCardIconOnTapAction() {

		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		List<CardOptions_View.Option> moreOptions = new List<CardOptions_View.Option>();
		moreOptions.Add(new CardOptions_View.Option(Locale.t ("LABEL_967"), delegate(){
			View.ViewData data = new View.ViewData();
			data.backViewIndex = ViewController.currentViewIndex;
			ViewController.SwitchView(ViewIndex.PREFERENCES_PERSONAL_PROFILE, data);
		}));
		// An entry is left out when the user is already on the view it would open.
		if (ViewController.currentViewIndex != ViewIndex.INVENTORY_HELPERSELECTION)
		{
			moreOptions.Add(new CardOptions_View.Option(Locale.t ("MENU_45"), delegate(){
				ViewController.SwitchView(ViewIndex.HELPER_SELECTION_ALL);
			}, true));
		}
		if (!Game.tutorialMode && ViewController.currentViewIndex != ViewIndex.RUNES_HELPERSELECTION)
		{
			moreOptions.Add(new CardOptions_View.Option(Locale.t ("LABEL_753"), delegate(){
				ViewController.SwitchView(ViewIndex.RUNES_HELPERSELECTION);
			}, true, null));
		}
		if (!Game.tutorialMode && ViewController.currentViewIndex != ViewIndex.WORLDMAP_SLOTMACHINE)
		{
			moreOptions.Add(new CardOptions_View.Option(Locale.t ("MENU_246"), delegate (){
				ViewController.SwitchView(ViewIndex.WORLDMAP_SLOTMACHINE);
			}, true, null));
		}
		if (!Game.tutorialMode && Game.runtimeData.user.isGuildMember)
		{
			int requestCount = 0;
			// Only the guild leader sees a request count: totalRequest when newRequest is above 0,
			// otherwise 0. Example: newRequest 2 and totalRequest 5 gives 5; any non-leader gets
			// 0.
			if (Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid)
			{
				if (Game.runtimeData.user.guild.newRequest > 0)
					{
						requestCount = Game.runtimeData.user.guild.totalRequest;
				}
				else
				{
						requestCount = 0;
				}
			}
			moreOptions.Add(new CardOptions_View.Option(Locale.t ("LABEL_184"), requestCount, delegate(){
					// A world guild first syncs user info and then chooses GUILD_MAIN or the
					// non-guild menu by the refreshed membership, since membership may have
					// changed.
					if (!Game.runtimeData.user.guild.isWorldGuild)
					{
						ViewController.SwitchView(ViewIndex.GUILD_MAIN);
					}
					else
					{
						ViewController.SwitchView(delegate() {
							Game.SyncUserInfo(delegate() {
								if (Game.runtimeData.user.isGuildMember)
								{
									ViewController.SwitchView(ViewIndex.GUILD_MAIN);
								}
								else
								{
									ViewController.SwitchView(ViewIndex.GUILD_NONGUILD_MENU);
								}
							});
						});
					}
			}, true));
		}

		// popup helper option
		if (!Game.tutorialMode)
        {
		    // Outside the tutorial, the prompt gets two extra buttons: a leader-bind toggle and a
		    // share button.
		    SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.SHARE_UID, Game.runtimeData.user);

		    LittleButton littleButton = null;
		    LittleButton littleButton2 = null;
		    littleButton = ResourcesManager.PrefabLoader.Load<LittleButton>(ResourcesManager.PrefabLoader.ID.LittleButton_Prefab);
		    // The label and icon show the action the tap will take: lock while the bind is off,
		    // unlock while it is on.
		    littleButton.Setup((!Game.Config.isHelperBindLeader) ? Locale.t("MENU_80") : Locale.t ("MENU_81"), (!Game.Config.isHelperBindLeader) ? "eo_leaderLock" : "eo_leaderUnlock", false);

		    littleButton.onTap = delegate()
		    {
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				CardOptions_View.Dismiss();
				_HelperBindLeader();
			};
            littleButton2 = ResourcesManager.PrefabLoader.Load<LittleButton>(ResourcesManager.PrefabLoader.ID.LittleButton_Prefab);
            littleButton2.Setup(Locale.t("LABEL_418"), "eo_shareFB", true);
            littleButton2.SetButtonSize(new Vector2(110f, 40f), 73f);

		    // When sharing is unavailable, the button stays visible but darkened, and its collider
		    // is turned off so it takes no taps.
		    if (socialSharing.CanShareFacebook)
		    {
		        littleButton2.onTap = delegate()
		        {
		            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		            CardOptions_View.Dismiss();
		            socialSharing.Share(SocialSharing.Platform.FACEBOOK, _helperCardIcon.Tap);
		        };
		    }
		    else
		    {
		        littleButton2.SetDarken(true);
		        littleButton2.GetComponent<Collider>().enabled = false;
		    }
			// Only the first and third slots are filled, with the bind and share buttons.
			CardOptions_View.ExtraOption extra = new CardOptions_View.ExtraOption(littleButton, null, littleButton2, null);

			CardOptions_View.Prompt(Game.runtimeData.user, Game.runtimeData.user.helperCard, Game.runtimeData.user.helperRune, moreOptions, extra, null);

        }
        else
        {
            // In the tutorial, the prompt has no rune and no extra buttons.
            CardOptions_View.Prompt(Game.runtimeData.user, Game.runtimeData.user.helperCard, moreOptions);
        }
	}

	/// <summary>
	/// Asks for confirmation first. Confirm flips isHelperBindLeader and calls
	/// Game.UserInfoUpdated. Both confirm and cancel end with _helperCardIcon.Tap(), on the icon
	/// whose onTap runs HelperCardIconOnTapAction.
	/// </summary>
	private void _HelperBindLeader() {
		PresetDialog.Create.Bind_Helper_Leader (
			execute: delegate() {
				Game.Config.isHelperBindLeader = !Game.Config.isHelperBindLeader;
				Game.UserInfoUpdated();
				_helperCardIcon.Tap();
	        }, 
			cancel: delegate() {
	            _helperCardIcon.Tap();
	        }
		).Show ();
	}

    // Clean the hover upon the menu icons
    private void _CleanButtonHover()
    {
        // Turns off all six footer hover renderers, so at most one stays lit after ButtonHover.
        _instance.menuLayerFooter.teamHover_R.enabled = false;
        _instance.menuLayerFooter.inventoryHover_R.enabled = false;
        _instance.menuLayerFooter.shopHover_R.enabled = false;
        _instance.menuLayerFooter.socialHover_R.enabled = false;
        _instance.menuLayerFooter.ballTankHover_R.enabled = false;
        _instance.menuLayerFooter.announcementPopUp_R.enabled = false;
    }

    // Turn on the hover
    public static void ButtonHover(FooterButton.Identifier identifier)
    {
        // Clears all hovers first, then lights only the renderer for the identifier. An identifier
        // with no case leaves every hover off.
        _instance._CleanButtonHover();
        switch (identifier)
        {
            case FooterButton.Identifier.INVENTORY:
                _instance.menuLayerFooter.inventoryHover_R.enabled = true;
                break;
            case FooterButton.Identifier.TEAM:
                _instance.menuLayerFooter.teamHover_R.enabled = true;
                break;
            case FooterButton.Identifier.SHOP:
                _instance.menuLayerFooter.shopHover_R.enabled = true;
                break;
            case FooterButton.Identifier.SOCIAL:
                _instance.menuLayerFooter.socialHover_R.enabled = true;
                break;
            case FooterButton.Identifier.WORLDMAP:
                _instance.menuLayerFooter.ballTankHover_R.enabled = true;
                break;
            case FooterButton.Identifier.ANNOUNCEMENTPOPUP:
                _instance.menuLayerFooter.announcementPopUp_R.enabled = true;
                break;
        }
    }

    // Turn off the hover
    public static void ButtonLeave(FooterButton.Identifier identifier)
    {
        // The identifier is ignored; every hover is cleared.
        _instance._CleanButtonHover();
    }

	// Called when the footer and balltank gets updated
	public static bool dataUpdateBlock = false;
	/// <summary>
	/// While dataUpdateBlock is true this returns at once, so neither the bars nor the story stage
	/// counts refresh.
	/// </summary>
	public void ReloadUserInfo()
	{
		// Precheck
		if(dataUpdateBlock)	return;
		
		// Set the values of Header
		try
		{
		menuLayerHeader.SetTitle(Game.runtimeData.user.name);
		menuLayerHeader.SetDiamond(Game.runtimeData.user.diamond);
		menuLayerHeader.SetGold(Game.runtimeData.user.coin);
		menuLayerHeader.SetLevel(Game.runtimeData.user.level);

			menuLayerHeader.SetExpBar(
				Game.runtimeData.user.currentLevelMaxExp, 
				Game.runtimeData.user.currentLevelExp
				);

		// For footer
		menuLayerFooter.SetStamina(
			Game.runtimeData.user.maxStamina,
			Game.runtimeData.user.currentStamina
		);
		menuLayerFooter.SetStaminaTimer();

		menuLayerFooter.ReloadBadge();
		menuLayerHeader.ReloadBadge();
		menuLayerArenaHeader.ReloadBadge();

		menuLayerArenaHeader.UpdateAllInfo();
		
		menuLayerHeader.UpdateSlotMachineBonus();
		menuLayerHeader.UpdateExpress();

		// Shows "UID " followed by the number, coloured yellow through Common.ColorText.
		menuLayerHeader.SetUId(Common.ColorText("UID " + Game.runtimeData.user.uid.ToString(), Color.yellow));
		}
		catch(System.Exception ex)
		{
			Watchdog.Log ("*******UI UserInfoUpdate Exception*******");
			Watchdog.Log (ex.ToString () + "\n" + ex.StackTrace);
		}
		// Called outside the try, so story counts refresh even when a bar update above throws and
		// gets logged.
		ReloadStoryStageInfo ();
	}
	public static void ShowAnnouncemPopUp(bool show, bool isTutorial){
		if(_instance != null) {
			// The idle sprite goes fully transparent and the options close at once. The menu is
			// active, and set up, only when show is true and isTutorial is false.
			_instance.menuLayerShortcutMenu.IdleButtonSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			_instance.menuLayerShortcutMenu.HideOptionsImmediate();
			_instance.menuLayerShortcutMenu.gameObject.SetActive(show && !isTutorial); 
			// each shortcut's state and tap, as the menu is shown (nothing else set them up)
			if (show && !isTutorial) _instance.menuLayerShortcutMenu.SetUp();
		}
	}
	public static void SetAnnouncementPopUpButtonSpriteAlpha(float alphaValue){
		if(_instance != null) {
			// Changes only alpha. The current RGB is kept, unlike the fade methods, which force
			// white.
			_instance.menuLayerShortcutMenu.IdleButtonSprite.color = new Color(_instance.menuLayerShortcutMenu.IdleButtonSprite.color.r, _instance.menuLayerShortcutMenu.IdleButtonSprite.color.g, _instance.menuLayerShortcutMenu.IdleButtonSprite.color.b, alphaValue);
		}
	}

	public static void FadeOutAnnouncementPopUpButton() {
		if(_instance != null) {
			// Fades from the current alpha to 0 over 0.3 s. Each update writes white with the
			// tweened alpha.
			iTween.ValueTo(_instance.gameObject, iTween.Hash(
				"from", _instance.menuLayerShortcutMenu.IdleButtonSprite.color.a,
				"to", 0,
				"time", 0.3f,
				"onupdate", (System.Action<object>)(newVal => {
					_instance.menuLayerShortcutMenu.IdleButtonSprite.color = new Color (1.0f, 1.0f, 1.0f, (float)newVal);
				})
			));
		}
	}

	public static void FadeInAnnouncementPopUpButton(float alphaValue) {
		if(_instance != null) {
			// The alpha is reset to 0 first, so the fade always starts from invisible and reaches
			// alphaValue in 0.3 s.
			_instance.menuLayerShortcutMenu.IdleButtonSprite.color = new Color(1.0f,1.0f, 1.0f ,0.0f);
			iTween.ValueTo(_instance.gameObject, iTween.Hash(
				"from", 0,
				"to", alphaValue,
				"time", 0.3f,
				"onupdate", (System.Action<object>)(newVal => {
					_instance.menuLayerShortcutMenu.IdleButtonSprite.color = new Color (1.0f, 1.0f,1.0f,(float)newVal);
				})
			));
		}
	}

	//Reload Stor StageStatus
	private void ReloadStoryStageInfo()
	{
		// The count is rebuilt from 0 on each call. The two played flags are only ever set to true
		// here, never reset. Example: five story floors with three cleared gives 3.
		Game.runtimeData.clearedStoryStageCount = 0;
		foreach (var floor in Game.database.floors.Values) 
		{
			if (Game.runtimeData.isPlayedAnyStoryStage == false && floor.stage.zone.isStoryZone && floor.isPlayed)
			{
				Game.runtimeData.isPlayedAnyStoryStage = true;
			}
			if (Game.runtimeData.isPlayedAnyStoryChallenge == false && floor.stage.zone.isStoryZone && floor.isChallengeFloor && floor.isPlayed)
			{
				Game.runtimeData.isPlayedAnyStoryChallenge = true;
			}
			if(floor.stage.zone.isStoryZone && floor.isCleared) {
				Game.runtimeData.clearedStoryStageCount ++;
			}
		}
	}

	private void SwitchTab(ViewIndex viewIndex)
	{
		// The click sound plays either way. The view switches only when a view is active and the
		// tab differs, so tapping the current tab does nothing else.
		if (ViewController.currentViewIndex != ViewIndex.NONE && ViewController.currentViewIndex != viewIndex)
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(viewIndex);
		}
		else
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		}
	}
	
	// Go to world map
	public static void BackToWorldMap()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	public static void SetCamera(bool on)
	{
		if(_instance != null)
		{
			// While the chat UI is enabled, the interface camera is left as it is. The menu
			// container still follows on, with no rescale, since camRect keeps its default.
			if(ChatUIController.isEnabled == false) {
				_instance.interface_Camera.gameObject.SetActive(on);
			}
			SetMenuLayerActive(on);
		}
	}
	
	public static void SetBaseCamera(bool on)
	{
		if(_instance != null)
		{
			// Toggles the interface camera and sets the base camera back to its fixed depth.
			_instance.interface_Camera.gameObject.SetActive(on);
			_instance.base_Camera.depth = Common.BASE_CAMERA_DEPTH;
		}
	}

	/// <summary>
	/// Falls back to Camera.main when no MenuLayer exists yet.
	/// </summary>
	public static Camera getCamera()
	{
		if(_instance==null) {
			return Camera.main;
		}

		return _instance.interface_Camera;
	}

	public static Plane[] getCameraPlanes()
	{
		if(_instance.interface_Camera == null)
			return null;
		// The planes are computed once and then reused, so later camera changes are not reflected
		// until the array is set to null or emptied.
		if(_instance.cameraPlanes == null || _instance.cameraPlanes.Length == 0)
			_instance.cameraPlanes = GeometryUtility.CalculateFrustumPlanes(getCamera());
		return _instance.cameraPlanes;
	}

	public static void DismissFooter(bool isDismiss)
	{
		_instance._DismissFooter(isDismiss);

	}
	
	public void _DismissFooter(bool isDismiss)
	{
        // Only walks the footer out, and only for views that require the UI. Passing false does
        // nothing; it does not walk the footer back in.
        if(ViewController.currentView.isRequireUI && isDismiss) {
            WalkOutFooter();
        }
	}


	public static void BlockFooter(bool isBlock) {

		// Acts only when the requested state differs from footerBlock, so repeated calls with the
		// same value do not restart the fade.
		if (isBlock && footerBlock == false)
		{
			_instance._BlockFooter(isBlock);
		} 
		if (isBlock == false && footerBlock == true ) 
		{
			_instance._BlockFooter(isBlock);
		}


	}

	/// <summary>
	/// Holds the target of the last block request, and is set before the fade finishes.
	/// </summary>
	public static bool footerBlock = false;
	public void _BlockFooter(bool isBlock)
	{
		// Updated before the tween, so a second BlockFooter call during the fade already sees the
		// new state.
		footerBlock = isBlock;

		// Stops any running fade on tweening_GO so two fades cannot write the overlay at once.
		iTween.Stop(tweening_GO);
		
		footerOverlay_Sprite.GetComponent<Renderer>().enabled = true;
		iTween.ValueTo(tweening_GO, iTween.Hash(
			"from", isBlock ? 0f : 1f,
			"to", isBlock ? 1f : 0f,
			"time", 0.3f,
			"onupdate", (System.Action<object>)(newVal => {
				// The overlay alpha peaks at 0.7: newVal 1 gives 0.7, newVal 0.5 gives 0.35.
				footerOverlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal * 0.7f);
				float badgeBrightness = 1f;
				if (isBlock)
				{
					// Badges darken toward 0.5 only while blocking. When unblocking, badgeBrightness stays 1,
					// so badges return to full brightness on the first update.
					badgeBrightness = 1f - (float)newVal * 0.5f;
				}
				GameObject[] badgeObjects = badges;
				for (int i = 0; i < badgeObjects.Length; i++)
				{
					GameObject badgeObject = badgeObjects[i];
					badgeObject.GetComponent<Badge>().Darken(badgeBrightness);
				}
				
				if (footerChristmas_Sprite != null)
				{
					// The tint goes down to 0.1 at full block. Example: newVal 0.5 gives 0.55
					// grey.
					float tint = 1f - (float)newVal * 0.9f;
					footerChristmas_Sprite.color = new Color(tint, tint, tint, 1f);
				}
			}),
			"oncomplete", (System.Action<object>)(newVal => {
				// Only an unblock ends at alpha exactly 0, and only then is the overlay renderer
				// turned off again.
				if (footerOverlay_Sprite.color.a == 0f)
				{
					footerOverlay_Sprite.GetComponent<Renderer>().enabled = false;
				}
				// The five tab buttons are hidden once the block completes and shown again once
				// the unblock completes. Preferences and the announcement button are left alone.
				menuButtons.WorldMap_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Inventory_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Shop_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Social_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Team_Btn.gameObject.SetActive(!isBlock);
			})
		));
    }

    public void HandleNotification(OBDEZA.MNotificationIndex notificationID, System.Object cardId, System.Object userInfo)
    {
		if(notificationID == OBDEZA.MNotificationIndex.HelperCardChanged) {
			// The unboxing cast throws unless the sender passes a boxed int as cardId.
			int changedCardId = (int)cardId;
			// Re-inits from the icon's own card only when the changed card is the one shown; other
			// cards are ignored.
			if(_helperCardIcon != null && _helperCardIcon.card != null && _helperCardIcon.card.cardId == changedCardId) {
				_helperCardIcon.Init(_helperCardIcon.card);
			}
		}
    }

    public void UpdateHelperIcon()
    {
        //update helper card
        if (_helperCardIcon != null)
        {
            // Takes the first card of the user JSON as the helper, stores all cards locally, and
            // sets the helper card id to 1 and the monster id from that card.
            var helperCardJson = GameJSON.ObjectParser.ParseCard(Game.runtimeData.userJson.cards[0]);

            //add data to local
            Game.runtimeData.user.SetCards(Game.runtimeData.userJson.cards, Game.runtimeData.user.uid);
            Game.runtimeData.user.helperCardId = 1;
            Game.runtimeData.user.helperCard.monsterId = helperCardJson.monsterId;

            Game.UserInfoUpdated();

            // Below this monster id, the icon is also re-inited with a freshly built Card for the
            // monster. Otherwise it relies on the refresh triggered by Game.UserInfoUpdated above.
            if (helperCardJson.monsterId < 100)
            {
                var card = new Card(helperCardJson.monsterId, 1, 1, 0, 0, 0, 0, false, 0);
                _helperCardIcon.Init (card, helperCardJson.monsterId);
            }
        }
    }

	// Menu Layer Overlay
	private bool _isMenuOverlaying = false;
	/// <summary>
	/// Changes only in Overlay, so it keeps its old value for the whole 0.3 s fade. During a
	/// fade-in it stays false until the fade completes.
	/// </summary>
	public static bool isMenuOverlaying
	{
		get
		{
			if(_instance==null)				return false;
			return _instance._isMenuOverlaying;
		}
	}
	public static void OverlayFadeOut(System.Action onComplete = null)
	{
		// Fades the overlay alpha from 1 to 0 over 0.3 s, then calls onComplete and
		// Overlay(false).
		iTween.ValueTo(_instance.gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 0.3f,
			"onupdate", (System.Action<object>)(newVal => {
				_instance.overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (System.Action<object>)(newVal => {
				// The exception is logged, so Overlay(false) still runs and hides the sprite even
				// when onComplete throws.
				try {
				if(onComplete != null)
				{
						onComplete();
				}
				} catch(System.Exception ex){
					Watchdog.Log ("!!!!!!!!!!!!Overlay FadeOut Exception!!!!!!!!!!!!");
					Watchdog.Log (ex.ToString () + "\n" + ex.StackTrace);
				}

				Overlay(false);
			})
		));
	}
	public static void OverlayFadeIn(System.Action onComplete = null)
	{
		// The sprite must be active before the fade. Overlay(true) at the end leaves it active and
		// opaque.
		_instance.overlay_Sprite.gameObject.SetActive(true);

		iTween.ValueTo(_instance.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.3f,
			"onupdate", (System.Action<object>)(newVal => {
				_instance.overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (System.Action<object>)(newVal => {
				if(onComplete != null)
				{
					onComplete();
				}

				Overlay(true);
			})
		));
	}
	/// <summary>
	/// Sets the flag and snaps the alpha to 1 or 0. Turning the overlay off also deactivates its
	/// GameObject.
	/// </summary>
	public static void Overlay(bool isOverlay)
	{
		_instance._isMenuOverlaying = isOverlay;

		if(isOverlay)
		{
			_instance.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			_instance.overlay_Sprite.color = new Color(1f, 1f, 1f, 0f);
		}

		if(isOverlay == false)
		{
			_instance.overlay_Sprite.gameObject.SetActive(false);
		}
	}

	// Menu Walk In & Out
	public GameObject tweening_GO;
	/// <summary>
	/// Each entry must carry a Badge component, since the footer fade calls Darken on every one.
	/// </summary>
	public GameObject[] badges;

	public tk2dSprite footerOverlay_Sprite;

	public tk2dSprite footerChristmas_Sprite;
	public tk2dSprite footer_Sprite;
	public tk2dSprite overlay_Sprite;

	/// <summary>
	/// Chooses which header the walk tweens move. NORMAL, ARENA and MULTIPLAY move their own
	/// header; GUILD and WARFARE both move the guild header.
	/// </summary>
	public static View.ViewType currentViewType = View.ViewType.NORMAL;

	/// <summary>
	/// True only after the last offset applied was 1 or more. A walk-in still in flight counts as
	/// out.
	/// </summary>
	private bool _isHeaderWalkedIn = false;
	private bool _isFooterWalkedIn = false;

	public static void WalkInUI(System.Action onComplete = null)
	{
		_instance._WalkInUI(onComplete);
	}

	public static void WalkOutUI(System.Action onComplete = null)
	{
		_instance._WalkOutUI(onComplete);
	}

	public static void WalkInHeader(System.Action onComplete = null, bool fastWalk = false)
	{
		_instance._WalkInHeader(onComplete, fastWalk);
	}

	public static void WalkOutHeader(System.Action onComplete = null, bool fastWalk = false)
	{
		_instance._WalkOutHeader(onComplete, fastWalk);
	}

	public static void WalkInFooter(System.Action onComplete = null)
	{
		_instance._WalkInFooter(onComplete);
	}

	public static void WalkOutFooter(System.Action onComplete = null)
	{
		_instance._WalkOutFooter(onComplete);
	}

	private void _WalkInUI(System.Action onComplete)
	{
		// onComplete goes to the header tween only; the footer walks in at the same time with no
		// callback.
		this._WalkInHeader(onComplete);
		this._WalkInFooter(null);
	}

	private void _WalkOutUI(System.Action onComplete)
	{
		this._WalkOutHeader(onComplete);
		this._WalkOutFooter(null);
	}

	private void _WalkInHeader(System.Action onComplete, bool fastWalk = false)
	{
		float timeRatio = 1.0f;
		if(fastWalk)
		{
			timeRatio = 0.5f;
		}

		Watchdog.Log("WalkInHeader() Called");
		// Already in: onComplete runs at once with no tween. Otherwise the header tweens in for
		// 0.3 s, or 0.15 s with fastWalk.
		if(_isHeaderWalkedIn == false)
		{
			Common.iTweenTo(this.menuLayerHeader.gameObject, 0.3f*timeRatio, (offset) =>
			{
				this._WalkInOutHeader(offset);
			},
			() => {
				if(onComplete != null)
				{
					onComplete();
				}
			},
			iTween.EaseType.easeOutCubic
			);
		}
		else
		{
			if(onComplete != null)
			{
				onComplete();
			}
		}
	}

	private void _WalkOutHeader(System.Action onComplete, bool fastWalk = false)
	{
		float timeRatio = 1.0f;
		if(fastWalk)
		{
			timeRatio = 0.5f;
		}

		_Echo("WalkOutHeader() Called");
		if(_isHeaderWalkedIn == true)
		{
			Common.iTweenTo(this.menuLayerHeader.gameObject, 0.3f*timeRatio, (offset) =>
			{
				// Feeding 1 - offset reuses the walk-in mapping backwards, so the header ends at
				// offset 0.
				this._WalkInOutHeader(1f - offset);
			},
			() => {
				if(onComplete != null)
				{
					onComplete();
				}
			}
			, iTween.EaseType.easeInCubic
			);
		}
		else 
		{ 
			// Reached when the header is not fully in, which includes a walk-in still running. The
			// tween is stopped and the header snapped to 0, so a late walk-in tween cannot move it
			// back afterwards.
			iTween.Stop(this.menuLayerHeader.gameObject); 
			_instance._WalkInOutHeader(0f);
			if(onComplete != null)
			{
				onComplete();
			} 
		}
	}

	private void _WalkInFooter(System.Action onComplete)
	{
		_Echo("WalkInFooter() Called");
		if(_isFooterWalkedIn == false)
		{
			Common.iTweenTo(this.menuLayerFooter.gameObject, 0.3f, (offset) =>
			{
				this._WalkInOutFooter(offset);
			},
			() => {
				if(onComplete != null)
				{
					onComplete();
				}
			}, iTween.EaseType.easeOutCubic
			);
		}
		else
		{
			if(onComplete != null)
			{
				onComplete();
			}
		}
	}

	private void _WalkOutFooter(System.Action onComplete)
	{
		_Echo("WalkOutFooter() Called");
		if(_isFooterWalkedIn == true)
		{
			Common.iTweenTo(this.menuLayerFooter.gameObject, 0.3f, (offset) =>
			{
				this._WalkInOutFooter(1f - offset);
			},
			() => {
				if(onComplete != null)
				{
					onComplete();
				}
			}, iTween.EaseType.easeInCubic
			);
		}
		else 
		{ 
			// As with the header, an unfinished footer walk-in is stopped and the footer snapped
			// fully out.
			iTween.Stop(this.menuLayerFooter.gameObject); 

			_instance._WalkInOutFooter(0f);
			if(onComplete != null)
			{
				onComplete();
			} 
		}
	}

	private void _WalkInOutHeader(float offset)
	{
		// Setting the flag here keeps it in step with every tween frame and with the Force calls.
		_isHeaderWalkedIn = (offset>=1f);
		// A view type without a case moves no header, but the flag and the buttons are still
		// updated.
		switch(currentViewType)
		{
		case View.ViewType.NORMAL:
			menuLayerHeader.localPositionY = Common.GetNormal(500f, 1f, offset);
			break;
		case View.ViewType.ARENA:
			menuLayerArenaHeader.localPositionY = Common.GetNormal(500f, 1f, offset);
			break;
		case View.ViewType.GUILD:
			menuLayerGuildHeader.SetKeyAlwaysShow();
				menuLayerGuildHeader.localPositionY = Common.GetNormal(500f, 1f, offset);
			break;
			case View.ViewType.MULTIPLAY:
			menuLayerMultiPlayHeader.localPositionY = Common.GetNormal(500f, 1f, offset);
			break;
			case View.ViewType.WARFARE:
			// The warfare score is re-applied on every frame of the walk, from
			// GuildWarfareManager's current user.
			menuLayerGuildHeader.SetGuildWarfareScore(GuildWarfareManager.GetInstance().warfareUser.guildScore);
			menuLayerGuildHeader.localPositionY = Common.GetNormal(500f, 1f, offset);
			break;
		}
		_UpdateButtonStatus();
	}

	private void _WalkInOutFooter(float offset)
	{
		_isFooterWalkedIn = (offset>=1f);
		// Read on every call, since the sprite bounds depend on where the footer currently sits.
		float footerBGHeight = this.footer_Sprite.GetBounds ().max.y;
		float footerMenuBGHeight = this.menuLayerFooterPopUpMenu.IdleButtonSprite.GetBounds ().max.y;
		menuLayerFooter.transform.position = new Vector3(
			menuLayerFooter.transform.position.x,
			Common.SCREEN_SAFE_AREA_BOTTOM,
			menuLayerFooter.transform.position.z
		);
		// Example: a footer top at 1.2 and a popup idle top at 0.9 give a walked-out y of
		// SCREEN_SAFE_AREA_BOTTOM - 1.5. Offset 1 gives SCREEN_SAFE_AREA_BOTTOM itself.
		menuLayerFooter.positionY = Common.GetNormal(Common.SCREEN_SAFE_AREA_BOTTOM - (footerBGHeight - footerMenuBGHeight) *5, Common.SCREEN_SAFE_AREA_BOTTOM, offset);
		_UpdateButtonStatus();
	}

	/// <summary>
	/// Snaps both bars to offset 1 with no tween, which also enables all their buttons.
	/// </summary>
	public static void ForceInUI()
	{
		_Echo("ForceInUI() Called");

		_instance._WalkInOutHeader(1f);
		_instance._WalkInOutFooter(1f);
	}

	public static void ForceOutUI()
	{
		_Echo("ForceOutUI() Called");

		_instance._WalkInOutHeader(0f);
		_instance._WalkInOutFooter(0f);

	}

	/// <summary>
	/// The five tab buttons follow the footer state; Preferences and the announcement button follow
	/// the header state.
	/// </summary>
	private void _UpdateButtonStatus()
	{
		menuButtons.Team_Btn.enable = _isFooterWalkedIn;
		menuButtons.Inventory_Btn.enable = _isFooterWalkedIn;
		menuButtons.WorldMap_Btn.enable = _isFooterWalkedIn;
		menuButtons.Shop_Btn.enable = _isFooterWalkedIn;
		menuButtons.Social_Btn.enable = _isFooterWalkedIn;

		menuButtons.Preferences_Btn.enable = _isHeaderWalkedIn;
		menuButtons.AnnouncementPopUp_btn.enable = _isHeaderWalkedIn;

	}

	#region Debug
	static void _Echo(string message)
	{
		// Prefixes "[MenuLayer]" and wraps the text in a rich-text colour tag so these lines stand
		// out in the log.
		Watchdog.Log("<color=#f043ff>[MenuLayer]" + message + "</color>");        
	}
	#endregion
}
