/*
 * Builds and drives a tappable menu icon that shows one sprite chosen by an `IconType`, by a
 * `Merchandise` reward, or by a sprite taken directly from a caller's collection. Each static
 * `Create` overload loads the icon prefab, attaches it under an optional parent with zero offset
 * and unit scale, and then calls the matching `Init`. Every `Init` resets shared state first:
 * bottom text hidden, frame and new-badge off, and only one of the two sprite objects active.
 * After that, the `iconType` setter resolves the sprite by enum name, and the merchandise path
 * installs a long-tap handler. The tint, shine and spark methods only change visuals and can be
 * called at any time after `Init`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public partial class MenuIcon : Button
{
	/// <summary>
	/// The setter of `iconType` passes the member name from `ToString()` as the sprite name.
	/// Renaming a member therefore breaks its sprite lookup, even when the numeric value stays the
	/// same.
	/// </summary>
	public enum IconType : int
	{
        NONE = 0, // no sprite and not active.

        RANKING = 1 ,
        ACCOUNT_INFO = 2 ,
        BINDING_EMAIL = 3 ,
        BINDING_FACEBOOK = 4 ,
        BINDING_QQ = 5 ,
        BINDING_NORMAL = 6 ,
        BINDING_SINA = 7 ,
        BINDING_TWITTER = 8 ,
        BINDING_WECHAT = 9 ,
        CARD_BRONZE = 10 ,
        CARD_GOLD = 11 ,
        CARD_NORMAL = 12 ,
        CARD_PLATINUM = 13 ,
        CARD_BLACK = 14 ,
        CARD_SILVER = 15 ,
        CARD_XYSWORD = 16 ,
        CARD_PALADIN = 17 ,
        CARD_PINBALL = 18 ,
        CARD_MONOPOLY = 19 ,
        CARD_PILI = 20 ,
        CARD_KOF = 21 ,
        CARD_ZENTATIX = 22 ,
        CARD_CRASHFEVER = 23 ,
        CARD_HxH = 24 ,
        CARD_YUYUHAKUSHO = 25 ,
        CARD_MUSICNOTE = 26 ,
        CARD_KONOSUBA = 27 ,
        CARD_FAIRYTAIL = 28 ,
        CHECK_IN = 29 ,
        COOPPLAY = 30 ,
        EMOJI_SETTING = 31 ,
        EXTEND_BOX = 32 ,
        EXTEND_RUNE_BOX = 33,
        EXTEND_FRIEND_SLOT = 34 ,
        EXTEND_TEAM_SLOT = 35 ,
        FRAME_DARK = 36 ,
        FRAME_EARTH = 37 ,
        FRAME_FIRE = 38 ,
        FRAME_HOLY = 39 ,
        FRAME_WATER = 40 ,
        FRIEND_CONFIRM = 41 ,
        FRIEND_LIST = 42 ,
        FRIEND_SEARCH = 43 ,
        GAMER_COM = 44 ,
        RENT_HELPER = 45 ,
        INVENTORY_EXTEND = 46 ,
        INVENTORY_NONE = 47 ,
        INVENTORY_REMOVE = 48 ,
        INVENTORY_UNKNOWN = 49 ,
        LINE = 50 ,
        LUCKYDRAW = 51 ,
        LUCKYDRAW_DIAMOND = 52 ,
        LUCKYDRAW_FRIEND = 53 ,
        LUCKYDRAW_FRIEND_SINGLE = 54 ,
        LUCKYDRAW_FRIEND_MUILT = 55 ,
        LUCKYDRAW_DISNEY = 56 ,
        LUCKYDRAW_XYSWORD = 57 ,
        LUCKYDRAW_TOKEN = 58 ,
        LUCKYDRAW_KUJI = 59 ,
        MERCHANT = 60 ,
        REWARD = 61 ,
        REWARD_CARDS = 62 ,
        REWARD_COIN = 63 ,
        REWARD_DIAMOND = 64 ,
        REWARD_EXTEND_BOX = 65 ,
        REWARD_EXTEND_FRIEND_SLOT = 66 ,
        REWARD_STAMINA = 67,
        REWARD_FRIEND_POINT = 68 ,
        REWARD_SOUL = 69 ,
        REWARD_ACCUMULATE_CARDS = 70 ,
        REWARD_FRIEND_GIFT = 71 ,
        REWARD_ENERGY = 72 ,
        REWARD_RUNE = 73 ,
        REWARD_TOKEN = 74 ,
        REWARD_SCROLL_ICON = 75 ,
        REWARD_RETRYTICKET = 76 ,
        STAMINA = 77 ,
        DIAMOND = 78 ,
        PACKAGE_1 = 79 ,
        STORY_HOROSCOPE_01 = 80 ,
        STORY_HOROSCOPE_02 = 81 ,
        STORY_HOROSCOPE_03 = 82 ,
        STORY_HOROSCOPE_04 = 83 ,
        STORY_HOROSCOPE_05 = 84 ,
        STORY_HOROSCOPE_06 = 85 ,
        STORY_HOROSCOPE_07 = 86 ,
        STORY_HOROSCOPE_08 = 87 ,
        STORY_HOROSCOPE_09 = 88 ,
        STORY_HOROSCOPE_10 = 89 ,
        STORY_HOROSCOPE_11 = 90 ,
        STORY_HOROSCOPE_12 = 91 ,
        STORY_FS_01 = 92 ,
        STORY_FS_02 = 93 ,
        STORY_FS_03 = 94 ,
        STORY_FS_04 = 95 ,
        STORY_FS_05 = 96 ,
        STORY_DISNEY_01 = 97 ,
        STORY_DISNEY_02 = 98 ,
        STORY_DISNEY_03 = 99 ,
        STORY_DISNEY_04 = 100 ,
        STORY_DISNEY_05 = 101 ,
        STORY_DISNEY_06 = 102 ,
        STORY_DISNEY_07 = 103 ,
        STORY_STEAMPUNK_01 = 104 ,
        STORY_STEAMPUNK_02 = 105 ,
        STORY_STEAMPUNK_03 = 106 ,
        STORY_STEAMPUNK_04 = 107 ,
        STORY_STEAMPUNK_05 = 108 ,
        STORY_HYAKKI_01 = 109 ,
        STORY_HYAKKI_02 = 110 ,
        STORY_HYAKKI_03 = 111 ,
        STORY_HYAKKI_04 = 112 ,
        STORY_HYAKKI_05 = 113 ,
        STORY_XUANYUANSWORD_01 = 114 ,
        STORY_XUANYUANSWORD_02 = 115 , 
        STORY_XUANYUANSWORD_03 = 116 ,
        STORY_XUANYUANSWORD_04 = 117 ,
        STORY_XUANYUANSWORD_05 = 118 ,
        STORY_LEGENDSWORDFAIRY_01 = 119 ,
        STORY_LEGENDSWORDFAIRY_02 = 120 ,
        STORY_LEGENDSWORDFAIRY_03 = 121 ,
        STORY_LEGENDSWORDFAIRY_04 = 122 ,
        STORY_LEGENDSWORDFAIRY_05 = 123 ,
        STORY_NORDIC_WATER = 124 ,
        STORY_NORDIC_FIRE = 125 ,
        STORY_NORDIC_WOOD = 126 ,
        STORY_NORDIC_LIGHT = 127 ,
        STORY_NORDIC_DARK = 128 ,
        STORY_SUMMONERS_01 = 129 ,
        STORY_SUMMONERS_02 = 130 ,
        STORY_SUMMONERS_03 = 131 ,
        STORY_SUMMONERS_04 = 132 ,
        STORY_SUMMONERS_05 = 133 ,
        STORY_PILI_01 = 134 ,
        STORY_PILI_02 = 135 ,
        STORY_PILI_03 = 136 ,
        STORY_PILI_04 = 137 ,
        STORY_PILI_05 = 138 ,
        STORY_TIANZHU_01 = 139 ,
        STORY_TIANZHU_02 = 140 ,
        STORY_TIANZHU_03 = 141 ,
        STORY_TIANZHU_04 = 142 ,
        STORY_TIANZHU_05 = 143 ,
        STORY_ANCIENTEGYPT_01 = 144 ,
        STORY_ANCIENTEGYPT_02 = 145 ,
        STORY_ANCIENTEGYPT_03 = 146 ,
        STORY_ANCIENTEGYPT_04 = 147 ,
        STORY_ANCIENTEGYPT_05 = 148 ,
        SEAL8_GODITEM_01 = 149 ,
		SEAL8_GODITEM_02 = 150 ,
		SEAL8_GODITEM_03 = 151 ,
		SEAL8_GODITEM_04 = 152 ,
		SEAL8_GODITEM_05 = 153 ,
        GUILD_DONATION_ONE = 154 ,
        GUILD_DONATION_LESS = 155 ,
        GUILD_DONATION_MORE = 156 ,
        GUILD_DONATION_TON = 157 ,
        GUILD_DONATION_TEN_TON = 158 ,
        GUILD_DONATION_TWO_TEN_TON = 159 ,
        GUILD_DONATION_FIVE_TEN_TON = 160 ,
        GUILD = 161 ,
        GUILD_CREATE = 162 ,
        GUILD_INVITATION = 163 ,
        GUILD_KICK = 164 ,
        GUILD_PUNISHMENT = 165 ,
        GUILD_SEARCH = 166 ,
        GUILD_ANNOUNCEMENT = 167 ,
        GUILD_DISMISS = 168 ,
        GUILD_EMBLEM = 169 ,
        GUILD_UPGRADE = 170 ,
        GUILD_UPGRADE_FAIL = 171 ,
        GUILD_RECOMMEND = 172 ,
        GUILD_DONATION = 173 ,
        GUILD_QUIT = 174 ,
        GUILD_CHAT = 175 ,
        NO_DIAMOND = 176 ,
        NO_GOLD = 177 ,
        NO_LEVEL = 178 ,
        GUILD_MISSION = 179 ,
        GUILD_MISSION_COMPLETE_FLOOR_COUNT = 180 ,
        GUILD_MISSION_COMPLETE_FLOOR_TURNS = 181 ,
        GUILD_MISSION_DONATE_COIN = 182 ,
        GUILD_MISSION_SUBMIT_CARD = 183 ,
        GUILD_MISSION_SUBMIT_CARD_EXP = 184 ,
        GUILD_MISSION_PAY_ITEM = 185 ,
        GUILD_MISSION_UNKNOWN = 186 ,
        GUILD_BLACK_KEY = 187 ,
        MAIL_BOX = 188 ,
        AVG_ANONYMOUS = 189 ,
        RECORDING = 190,
        RECORDING_HISTORY = 191 ,
        RECORDING_FACIAL = 192 ,
        MULTIPLAY = 193 ,
        MULTIPLAY_NORMAL = 194,
        MULTIPLAY_RECORD = 195 ,
        CREATE_ROOM = 196 ,
        SEARCH_ROOM = 197 ,
        QUICK_JOIN_ROOM = 198 ,
        OPTION_SEARCH_ROOM = 199 ,
        MULTIPLAY_PROFILE  = 200 ,
        MULTIPLAY_POINTS = 201 ,
        MULTIPLAY_USER_ICON = 202 ,
        MULTIPLAY_STAMINA = 203 ,
        MULTIPLAY_SEASONS = 204 ,
        /// <summary>
        /// These members have no explicit values, so they count up from 204. `GUILD_XMASBOX` is 205
        /// and, 83 lines later, `SOCIAL_SLOTMACHINE` is 287, which lets `OT_APP_ICON` continue at
        /// 288. Inserting a member anywhere in this run shifts every later value by one. The last
        /// one would then equal 288 and share its value with `OT_APP_ICON`.
        /// </summary>
        GUILD_XMASBOX,
        GUILD_XMASFRAME,
        GUILD_VALENTBOX,
        GUILD_VALENTFRAME,
        GUILD_EASTEREGG,
        GUILD_EASTERFRAME,
        GUILD_PAPERBIRD,
        GUILD_SUMMERSHAKER,
        GUILD_MIDLANTERN,
        GUILD_HALLOWEEN,
        GUILD_XMAS_GINGERBREAD,
        GUILD_COK,
        GUILD_VALENTINE_2016 ,
        GUILD_EASTER_2016 ,
        GUILD_EARLYSUMMER_2016 ,
        GUILD_DRAGON_2016 ,
        GUILD_RICHMAN_2016 ,
        GUILD_HALLOWEEN_2016 ,
        GUILD_XMAS_2016 ,
        GUILD_VALENTINE_2017 ,
        GUILD_EASTER_2017,
        GUILD_DRAGONBOAT_2017 ,
        GUILD_SUMMER_2017,
        GUILD_ZODIAC_2017,
        GUILD_MOON_2017 ,
        GUILD_HALLOWEEN_2017 ,
        GUILD_XMAS_2017 ,
        RUNE_EQUIPMENT ,
        GUILD_NEWYEAR_2018 ,
        GUILD_EASTER_2018,
        GUILD_SUMMER_2018,
        GUILD_YUMCHA,
        GUILD_HALLOWEEN_2018,
        GUILD_XMAS_2018,
        GUILD_ROBOT,
        RUNE_EXTEND,
        RUNE_NONE,
        RUNE_REMOVE,
        RUNE_UNKNOWN,
        RUNE_DEFAULT,
        RUNE_MATERIAL,
        RUNE_BASE_MIX ,
        ESSENCE_MIX,
        RUNE_ESSENCE_1,
        RUNE_ESSENCE_2,
        RUNE_ESSENCE_3,
        MERIT_TASK ,
        MERIT_COLLECTION ,
        MERIT_GOLD ,
        MERIT_SILVER ,
        MERIT_COPPER ,
        FB_INVITE ,
        GUILD_WAR,
        USER_COME_BACK,
        QUESTIONNAIRE,
        PROFILEBGICON_00 ,
        PROFILEBGICON_01 ,
        PROFILEBGICON_02 ,
        PROFILEBGICON_03 ,
        PROFILEBGICON_04 ,
        PROFILEBGICON_05 ,
        PROFILEBGICON_06 ,
        PROFILEBGICON_07 ,
        PROFILEBGICON_08 ,
        PROFILEBGICON_09 ,
        PROFILEBGICON_10 ,
        PROFILEBGICON_11 ,
        PROFILEBGICON_12 ,
        PROFILEBGICON_13 ,
        PROFILE_SKIN,
        STAMINA_CONSUMED,
        STAMINA_CONSUMING_FLOOR_COMPLETED,
        KILL_MONSTER_GAIN_SCORE,
        SINGLEPLAYERPVE_MENUICON,
        SELLINGSTAGE_MENUICON,
        ARENA_COIN,
        ARENA_CRYSTAL,
        TOKEN,
        SHOP_EXTEND,
        SHOP_RECOVER,
        MH_GIRL,
        WHITE_ARROW,
        SOCIAL_SLOTMACHINE,
        /// <summary>
        /// From here on, values are explicit again, so they stay fixed even if the implicit run
        /// above changes length.
        /// </summary>
        OT_APP_ICON = 288,
        SHARE_STAGE_ZH = 289,
        SHARE_STAGE_EN = 290,
        MARKET_EVOLVE = 291,
        MARKET_LEVELUP = 292,
        MARKET_SPECIAL = 293,
        MARKET_ICON = 294,
        MARKET_TRANSACTION = 295,
        MARKET_SOULSHOP = 296,
        MARKET_ZENTATIX = 297,
        BUDO_REWARD_TICKET = 298,
        SCRIPT_PLAYER = 299,
        REWARD_ARENA_STAMINA = 300,
        RED_POCKET_ICON = 301 ,
        TOKEN_EXCHANGE = 302,
        UNKNOWN_DARK = 303,
        UNKNOWN_WHITE = 304,
        CHOCOLATE_COIN_REWARD = 305 ,
        FB_Icon_a = 306 ,
        CHECKUP_CENTER = 307,
        PACKAGE_2 = 308,
        PACKAGE_3 = 309,
        HELPER_CARD_DEFAULT = 310,
        HELPER_CARD_A = 311,
        HELPER_CARD_B = 312,
        HELPER_CARD_GUILD = 313,
        PASS_TOKEN = 314,
        CO_FT_MIRA = 315,
    }

    // for background grow particle
    public GameObject cardIconShinning_Prefab ;
    public GameObject cardIconBorderShinning_Prefab ;
    public ParticleSystem backgroundGrow_PS ;

    /// <summary>
    /// Tween target for the shine animation. It is also the parent of the spawned shine effects and
    /// of every overlay passed to `AddOverlayIcon`.
    /// </summary>
    public Transform center;

    /// <summary>
    /// Shows icons picked by `IconType`. `Init(tk2dSpriteCollectionData, ...)` deactivates it, and
    /// the two `IconType`/`Merchandise` paths activate it.
    /// </summary>
    public tk2dSprite texture_Sprite ;
    /// <summary>
    /// Shows a sprite from a caller-supplied collection. It is active only after the collection
    /// overload of `Init` and stays hidden on the other paths.
    /// </summary>
    public tk2dSprite texture_Diff_Collection_Sprite ;
    /// <summary>
    /// Badge toggled through the write-only `isNew` property. Every `Init` turns it off.
    /// </summary>
    public GameObject isNew_GO ;
    /// <summary>
    /// Optional prefab. When it is null, `playSparkAnimation` does nothing.
    /// </summary>
    public GameObject sparkAnimation_Prefab ;

	/// <summary>
	/// Set only by `Init(Merchandise)`. The gift-pack long-tap handler reads it when the tap
	/// happens, not when the handler is installed.
	/// </summary>
	private Merchandise _merchandise = null ;

    /// <summary>
    /// Shown only by the collection overload of `Init`, with the `FRAME_01` sprite. The other
    /// overloads hide it.
    /// </summary>
    public tk2dSprite frame_Sprite ;

	/// <summary>
	/// Backing value for `iconType`. `Init(IconType.NONE)` and the collection overload leave it
	/// unchanged, so it can still hold an earlier type.
	/// </summary>
	private IconType _iconType = IconType.NONE ;

    /// <summary>
    /// Hidden by every `Init` and shown again only by `ShowBotText`, so call `ShowBotText` after
    /// `Init`.
    /// </summary>
    public GameObject botText_GO;
    public TextContent botText_TC;


    // 播放放大閃光動畫
    private bool _isPlaying = false;

    private static Action fee;

    /**
	 * playBackgroundGrow
	 * 呼叫這個方法後， 會播放一次 背景放大的 particle
	 * */
    public void PlayBackgroundGrow ()
    {
        // Stop and clear come before `Play` so that a call during a running burst restarts it from
        // the beginning instead of adding to it.
        backgroundGrow_PS.Stop();
        backgroundGrow_PS.Clear();
        backgroundGrow_PS.Play();
    }

    /// <summary>
    /// Write-only. When `isNew_GO` is set, it must carry a `Renderer`, because
    /// `GetComponent&lt;Renderer&gt;()` is dereferenced without a check.
    /// </summary>
    public bool isNew
    {
        set
        {
            if (isNew_GO != null)
            {
                isNew_GO.GetComponent<Renderer>().enabled = value;
            }
        }
    }

    public IconType iconType
    {
        get
        {
            return _iconType;
        }

        set
        {
            _iconType = value;

            // The sprite collection depends on whether the tutorial is finished. Once a local user
            // exists and the step is at or past `TUTORIAL_END`, the `MenuIcon` collection is used,
            // otherwise `TutorialUI`. Either way the sprite name is the enum name, so that name
            // must exist in the selected collection.
            if (Game.localUserExists && TutorialController.currentStep >= TutorialController.Step.TUTORIAL_END)
                texture_Sprite.SetSprite(Boot_Prefab_Library.instance.textureCollectionController.getSpriteCollection(TextureCollectionController.SpriteCollection.MenuIcon).collectionData, value.ToString());
            else
                texture_Sprite.SetSprite(Boot_Prefab_Library.instance.textureCollectionController.getSpriteCollection(TextureCollectionController.SpriteCollection.TutorialUI).collectionData, value.ToString());
        }
    }


    //--------------------------------------
    //Icon Anchor
    //--------------------------------------
    //                                      
    //    UpperLeft           MiddleCenter                
    //                                      
    //--------------------------------------

    public static MenuIcon Create(IconType iconType = IconType.NONE, Transform parent_T = null)
    {
        MenuIcon ret;

        // All three `Create` overloads load the same prefab. They differ only in which `Init` they
        // call at the end.
        ret = ResourcesManager.PrefabLoader.Load<MenuIcon>(ResourcesManager.PrefabLoader.ID.MenuIcon_Prefab);

        // If parent_T is not null, set the parent of this MenuIcon to parent_T, and set the local position to zero
        if (parent_T != null)
        {
            // The local position and scale are reset after reparenting, so the icon sits exactly
            // at the parent's origin at unit scale. Without a parent it keeps the transform it was
            // loaded with.
            ret.transform.parent = parent_T;
            ret.transform.localPosition = Vector3.zero;
            ret.transform.localScale = Vector3.one;
        }

        // `Init` runs after parenting, so the tutorial check in the `iconType` setter sees the
        // current game state.
        ret.Init(iconType);

        return ret;
    }

    public void Init(IconType iconType)
    {
        // Resets everything a previous `Init` on this same instance may have turned on, so a
        // reused icon does not carry over text, a frame or the other sprite.
        botText_GO.SetActive(false);

        // If it is a texture icon, active and initialize the data firstly
        texture_Sprite.gameObject.SetActive(true);
        texture_Diff_Collection_Sprite.gameObject.SetActive(false);

        // Hide the frame
        frame_Sprite.gameObject.SetActive(false);


        // Goes through the property, so the badge renderer is switched off only when `isNew_GO`
        // exists.
        isNew = false;

        // `NONE` hides the sprite and also disables the collider, so the icon can no longer be
        // tapped. `_iconType` is not set to `NONE` here and keeps its previous value.
        if (iconType == IconType.NONE)
        {
            // Hide the icon and mask
            texture_Sprite.GetComponent<Renderer>().enabled = false;
            collider.enabled = false;
        }
        else
        {
            // Show the icon and mask
            texture_Sprite.GetComponent<Renderer>().enabled = true;
            collider.enabled = true;

            // The `this.` prefix selects the property, whose setter both stores the type and loads
            // the sprite, rather than the parameter of the same name.
            this.iconType = iconType;
        }


    }

    public static MenuIcon Create(Merchandise merchandise, Transform parent_T = null)
    {
        Debug.LogError("WHY YOU HERE");
        MenuIcon ret;

        ret = ResourcesManager.PrefabLoader.Load<MenuIcon>(ResourcesManager.PrefabLoader.ID.MenuIcon_Prefab);

        // If parent_T is not null, set the parent of this MenuIcon to parent_T, and set the local position to zero
        if (parent_T != null)
        {
            ret.transform.parent = parent_T;
            ret.transform.localPosition = Vector3.zero;
            ret.transform.localScale = Vector3.one;
        }

        ret.Init(merchandise);

        return ret;
    }

    public void Init(Merchandise merchandise)
    {
        botText_GO.SetActive(false);

        // If it is a texture icon, active and initialize the data firstly
        texture_Sprite.gameObject.SetActive(true);
        texture_Diff_Collection_Sprite.gameObject.SetActive(false);

        // Hide the frame
        frame_Sprite.gameObject.SetActive(false);


        isNew = false;



        // Show the icon and mask
        texture_Sprite.GetComponent<Renderer>().enabled = true;
        collider.enabled = true;


        this._merchandise = merchandise;

        if (_merchandise != null)
        {
            // Only the four types listed with handlers change the sprite or attach a long-tap
            // action. Any other type, including `RUNE_ESSENCE` and a null merchandise, keeps
            // whatever sprite `texture_Sprite` already had.
            switch (_merchandise.merchandiseType)
            {
                case TOS.RewardType.GUILD_KEY:
                    DisplayGuildKey();
                    break;
                case TOS.RewardType.STORY_ITEM:
                    DisplayStoryItem();
                    break;
                case TOS.RewardType.GIFT_PACK:
                    DisplayGiftPack();
                    break;
                case TOS.RewardType.COIN:
                    DisplayCoins();
                    break;
                case TOS.RewardType.RUNE_ESSENCE:
                    break;
                default:
                    break;
            }
        }
    }



    public static MenuIcon Create(tk2dSpriteCollectionData collection, string textureSpriteName, Transform parent_T = null, IconAnchor iconAnchor = IconAnchor.UpperLeft)
    {
        MenuIcon ret;

        ret = ResourcesManager.PrefabLoader.Load<MenuIcon>(ResourcesManager.PrefabLoader.ID.MenuIcon_Prefab);

        // If parent_T is not null, set the parent of this MenuIcon to parent_T, and set the local position to zero
        if (parent_T != null)
        {
            ret.transform.parent = parent_T;
            ret.transform.localPosition = Vector3.zero;
            ret.transform.localScale = Vector3.one;
        }

        ret.Init(collection, textureSpriteName, iconAnchor);

        return ret;
    }

    public void Init(tk2dSpriteCollectionData collection, string textureSpriteName, IconAnchor iconAnchor = IconAnchor.UpperLeft)
    {
        botText_GO.SetActive(false);
        // If it is a texture collection, active and initialize the data firstly
        texture_Sprite.gameObject.SetActive(false);
        // This overload swaps which sprite object is visible. Later calls to `iconType` therefore
        // update a sprite that stays hidden until another `Init` overload runs.
        texture_Diff_Collection_Sprite.gameObject.SetActive(true);

        // Show the frame
        if (Game.localUserExists && TutorialController.currentStep >= TutorialController.Step.TUTORIAL_END)
            frame_Sprite.SetSprite(Boot_Prefab_Library.instance.textureCollectionController.getSpriteCollection(TextureCollectionController.SpriteCollection.MenuIcon).collectionData, "FRAME_01");
        else
            frame_Sprite.SetSprite(Boot_Prefab_Library.instance.textureCollectionController.getSpriteCollection(TextureCollectionController.SpriteCollection.TutorialUI).collectionData, "FRAME_01");
        // The frame follows the same tutorial-dependent choice of collection as the `iconType`
        // setter, and its sprite name is fixed to `FRAME_01`.
        frame_Sprite.gameObject.SetActive(true);

        isNew = false;

        // Show the icon and mask
        texture_Diff_Collection_Sprite.GetComponent<Renderer>().enabled = true;
        collider.enabled = true;

        // Any anchor other than `MiddleCenter` falls through `default` to `UpperLeft`. `UpperLeft`
        // shifts the sprite by (-51, 51), while `MiddleCenter` leaves it at the icon's origin.
        switch (iconAnchor)
        {
            default:
            case IconAnchor.UpperLeft:
                texture_Diff_Collection_Sprite.transform.localPosition = new Vector3(-51, 51, 0);
                break;
            case IconAnchor.MiddleCenter:
                texture_Diff_Collection_Sprite.transform.localPosition = new Vector3(0, 0, 0);
                break;
        }

        texture_Diff_Collection_Sprite.SetSprite(collection, textureSpriteName);
    }

    // Add the icon of 光輝, 王冠 etc to the frame.
    public void AddOverlayIcon(GameObject go)
    {
        // The overlay is parented to `center` rather than the root, so it follows the shine scale
        // tween when that tween targets `center`. At z -10 it sits at a different depth from the
        // shine effects, which are placed at -5.
        go.transform.parent = center;
        go.transform.localPosition = new Vector3(0f, 0f, -10f);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
    }


    public void playSparkAnimation(Action onComplete = null)
    {
        if (sparkAnimation_Prefab != null)
        {
            // The spark is parented to the root transform and placed at its origin. When the
            // prefab is missing, nothing is spawned and `onComplete` is never called.
            GameObject spark_GO = GameObject.Instantiate(sparkAnimation_Prefab) as GameObject;
            CardIcon_SparkAnimation spark = spark_GO.GetComponent<CardIcon_SparkAnimation>() as CardIcon_SparkAnimation;
            spark.transform.parent = transform;
            spark.transform.localScale = new Vector3(1.0f, 1.0f, 1f);
            spark.transform.localPosition = Vector3.zero;
            spark.Play(onComplete);
        }
    }
    
    public static IconType Mission2Type(GuildMission mission)
    {
        // Two mission types share the floor-count icon. Any type not listed returns `NONE`, which
        // `Init` turns into a hidden, untappable icon.
        switch (mission.type)
        {
            case GuildMission.Type.SUBMIT_CARD: // submit card
                return IconType.GUILD_MISSION_SUBMIT_CARD;
            case GuildMission.Type.SUBMIT_CARD_EXP: // submit card exp
                return IconType.GUILD_MISSION_SUBMIT_CARD_EXP;
            case GuildMission.Type.COMPLETE_FLOOR_COUNT: // complete floor
            case GuildMission.Type.GUILD_FLOOR_LIMITATIONS:
                return IconType.GUILD_MISSION_COMPLETE_FLOOR_COUNT;
            case GuildMission.Type.COMPLETE_FLOOR_TURNS: // complete floor turns
                return IconType.GUILD_MISSION_COMPLETE_FLOOR_TURNS;
            case GuildMission.Type.DONATE_COIN: // donate coin
                return IconType.GUILD_MISSION_DONATE_COIN;
            case GuildMission.Type.PAY_ITEMS: // pay items
                return MenuIcon.IconType.GUILD_MISSION_PAY_ITEM;
            default:
                return  MenuIcon.IconType.NONE;
                
        }
    }

    #region OT125
    public void ShowBotText(string text)
    {
        // Must come after `Init`, because every `Init` deactivates `botText_GO` again.
        botText_GO.SetActive(true);
        botText_TC.Text = text;
    }

    public void SetAlphaToAllComponents( float alpha )
	{
        // Only `texture_Sprite` is tinted, and its RGB is forced to white. This discards any
        // darkening from `SetDarken`, and the frame and the collection sprite keep their colors.
        texture_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , alpha ) ;
	}

    public void PlayAnimationShinningFast( bool isCenter = true )
    {
		// `_isPlaying` drops repeated calls while the grow phase runs, so one shine cycle cannot
		// stack with another.
		if( _isPlaying == false )
		{
	        _isPlaying = true ;

			StartCoroutine( _PlayAnimationShinningFast( isCenter ) ) ;
		}
    }

	private IEnumerator _PlayAnimationShinningFast( bool isCenter ) 
	{
		// With `isCenter`, only the inner `center` transform scales, leaving the root and any
		// parent layout untouched. Otherwise the whole icon scales.
		GameObject tweenTarget_GO = isCenter ? center.gameObject : gameObject ;

		iTween.ScaleTo( tweenTarget_GO , iTween.Hash( "scale" , new Vector3( 1.12f , 1.12f , 1.0f ) , 
													  "time" , 0.3f , 
													  "easetype" , iTween.EaseType.easeInOutQuad , 
													  "islocal" , true ) ) ;

		// The wait matches the 0.3 s tween, so the shine spawns once the icon reaches its 1.12
		// scale.
		yield return new WaitForSeconds( 0.3f ) ;

		// The flag is cleared before the shrink tween starts. A new call can therefore begin its
		// grow tween while this shrink is still running, and iTween then works on the same target.
		_isPlaying = false ;

		// The far-off spawn point is replaced at once by the local position below, placing the
		// effect at `center` at z -5. This method keeps no reference to the spawned object
		// afterward.
		GameObject cardIconShinning = GameObject.Instantiate( cardIconShinning_Prefab , new Vector3( 9999.0f , 9999.0f , 9999.0f ) , Quaternion.identity ) as GameObject ; 
		cardIconShinning.transform.parent = center ;
		cardIconShinning.transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f ) ;
		cardIconShinning.transform.localPosition = new Vector3( 0f ,
															    0f ,
															    -5.0f ) ;

		// Scales back to exactly 1.0 in local space, undoing the 1.12 grow over the same 0.3 s
		// with the same easing.
		iTween.ScaleTo( tweenTarget_GO , iTween.Hash( "scale" , new Vector3( 1.0f , 1.0f , 1.0f ) , 
													  "time" , 0.3f , 
													  "easetype" , iTween.EaseType.easeInOutQuad , 
													  "islocal" , true ) ) ;		

		GameObject cardIconBorderShinning = GameObject.Instantiate( cardIconBorderShinning_Prefab , new Vector3( 9999.0f , 9999.0f , 9999.0f ) , Quaternion.identity ) as GameObject ; 
		cardIconBorderShinning.transform.parent = center ;
		cardIconBorderShinning.transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f ) ;
		cardIconBorderShinning.transform.localPosition = new Vector3( 0f ,
															    0f ,
															    -5.0f ) ;
	}
    #endregion

	public void SetDarken( bool isDarken )
	{
		if( isDarken == true )
		{
			// Darkening multiplies RGB by 0.3 at full alpha. The frame and the collection sprite
			// are checked for null, but `texture_Sprite` must be assigned.
			texture_Sprite.color = new Color( 0.3f , 0.3f , 0.3f , 1.0f ) ;
			
			if( frame_Sprite != null )
				frame_Sprite.color = new Color( 0.3f , 0.3f , 0.3f , 1.0f ) ;

			if( texture_Diff_Collection_Sprite != null )
				texture_Diff_Collection_Sprite.color = new Color( 0.3f , 0.3f , 0.3f , 1.0f ) ;
		}
		else
		{
			// Resets to plain white at full alpha. Any transparency from `SetTransparent` or
			// `SetAlphaToAllComponents` is also removed.
			texture_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;
			
			if( frame_Sprite != null )
				frame_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;

			if( texture_Diff_Collection_Sprite != null )
				texture_Diff_Collection_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;
		}
	}

	public void SetTransparent( bool isTransparent )
	{
		if( isTransparent == true )
		{
			// Makes the icon 60% opaque with white RGB. Calling this after `SetDarken(true)`
			// removes the darkening, and the reverse order removes the transparency, because each
			// call sets the whole color.
			texture_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 0.6f ) ;
			
			if( frame_Sprite != null )
				frame_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 0.6f ) ;
			
			if( texture_Diff_Collection_Sprite != null )
				texture_Diff_Collection_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 0.6f ) ;
		}
		else
		{
			// Same full reset as `SetDarken(false)`, so either call restores the default look.
			texture_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;
			
			if( frame_Sprite != null )
				frame_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;
			
			if( texture_Diff_Collection_Sprite != null )
				texture_Diff_Collection_Sprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;
		}
	}

    private void DisplayStoryItem()
    {
        // The merchandise content is read as a story item id. It is captured in a local, so the
        // long-tap handler keeps this id even if `_merchandise` changes later.
        int _storyItemID = (int)_merchandise.merchandiseContent;
        // Assigning the property loads the sprite through the tutorial-dependent collection
        // choice.
        iconType = StoryItem.GetIconType(_storyItemID);
        enable = true;
        passThrough = false;

        onLongTap = () =>
            {
                // Scrolling stays locked until the dialog button below runs its cleanup. No other
                // path in this handler releases it.
                ViewController.SetScrollLock(true);
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                StoryItem_Animation storyItem = ResourcesManager.PrefabLoader.Load<StoryItem_Animation>(ResourcesManager.PrefabLoader.ID.StoryItem_Animation_Prefab);
                storyItem.transform.parent = transform;
                // The animation is parented to the icon but positioned in world space, at the
                // dialog layer's position offset by +320 on x and -480 on y, at the dialog layer's
                // depth.
                storyItem.transform.position = new Vector3(MenuLayer.dialogLayer_T.position.x + 320, MenuLayer.dialogLayer_T.position.y - 480, MenuLayer.dialogLayer_T.position.z);
                storyItem.transform.localScale = Vector3.one;
                storyItem.Setup(_storyItemID);

                Owl.Create(false);

                Common.CreateGameMenuMask(new Rect(320f, 480f, 0f, 0f));

                string owlMessage = string.Empty;

                // When no stage is found, `owlMessage` stays empty and the dialog shows an empty
                // title. `DIALOG_309` is used when the stage has challenge floors and names the
                // first of them; otherwise `DIALOG_311` names only the item.
                Stage stage = StoryItem.GetStageByItemId(_storyItemID);
                if (stage != null)
                {
                    if (stage.challengeFloors != null && stage.challengeFloors.Count > 0)
                    {
                        owlMessage = Locale.t("DIALOG_309", new object[] { "@name1", Common.ItemId2Name(_storyItemID), "@name2", StoryItem.GetStageByItemId(_storyItemID).challengeFloors[0].name });
                    }
                    else
                    {
                        owlMessage = Locale.t("DIALOG_311", new object[] { "@name1", Common.ItemId2Name(_storyItemID) });
                    }
                }

                DialogBuilder builder = new DialogBuilder();
                builder.Title = owlMessage;
                // The single button undoes every step of the long tap: it kills the `Owl` instance
                // and the tutor mask, destroys the animation, and unlocks scrolling.
                builder.AddButton(string.Empty, () =>
                {
                    Owl.instance.Kill();
                    MenuLayer.KillTutorMask();
                    Destroy(storyItem.gameObject);
                    ViewController.SetScrollLock(false);

                });

                builder.Show();
            };
    }

    private void DisplayGiftPack()
    {
        iconType = IconType.REWARD;
        // Unlike the coin, story-item and guild-key handlers, this one does not set `passThrough`,
        // so that flag keeps its earlier value.
        enable = true;

        onLongTap = () =>
            {
                ViewController.SetScrollLock(true);
                // The dialog uses the same screen offset from the dialog layer as the story-item
                // animation, but its z is 200 less than the icon's own z.
                Vector3 position = new Vector3(MenuLayer.dialogLayer_T.position.x + 320f, MenuLayer.dialogLayer_T.position.y - 480f, transform.position.z - 200f);
                MerchandiseGiftPackDialog merchandiseGiftPackDialog = ResourcesManager.PrefabLoader.Load<MerchandiseGiftPackDialog>(ResourcesManager.PrefabLoader.ID.MerchandiseGiftPackDialog_Prefab, transform, Vector3.zero);
                merchandiseGiftPackDialog.transform.position = position;

                // Reads `_merchandise` at tap time. A null `listOfItemInThisMerchandise` makes the
                // `foreach` throw before `Show` is reached.
                foreach (Merchandise merchandise in _merchandise.listOfItemInThisMerchandise)
                {
                    merchandiseGiftPackDialog.AddMerchandise(merchandise);
                }
                merchandiseGiftPackDialog.Show();
            };
    }

    private void DisplayCoins()
    {
        iconType = IconType.REWARD_COIN;
        enable = true;
        passThrough = false;

        // A long tap on coins only plays the blocked sound. It opens no dialog and does not lock
        // scrolling.
        onLongTap = () =>
        {
            AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
        };
    }

    
    private void DisplayGuildKey()
    {
        iconType = IconType.GUILD_BLACK_KEY;
        enable = true;
        passThrough = false;

        onLongTap = () =>
        {
            ViewController.SetScrollLock(true);
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            StoryItem_Animation storyItem = ResourcesManager.PrefabLoader.Load<StoryItem_Animation>(ResourcesManager.PrefabLoader.ID.StoryItem_Animation_Prefab);
            storyItem.transform.parent = transform;
            storyItem.transform.position = new Vector3(MenuLayer.dialogLayer_T.position.x + 320, MenuLayer.dialogLayer_T.position.y - 480, MenuLayer.dialogLayer_T.position.z);
            storyItem.transform.localScale = Vector3.one;
            // Unlike the story-item handler, the animation is set up from the `GUILD_BLACK_KEY`
            // icon type rather than from an item id.
            storyItem.Setup(MenuIcon.IconType.GUILD_BLACK_KEY);

            Owl.Create(false);

            Common.CreateGameMenuMask(new Rect(320f, 480f, 0f, 0f));

            string owlMessage = string.Empty;
            // The key count is read from the inventory when the tap happens, so the message shows
            // the current count rather than the count when the icon was built.
            owlMessage = Locale.t("DIALOG_440", new object[] { "@num", Game.runtimeData.user.inventory.ItemCount(Core.Config.GuildSetting.keyItemIndex) });

            DialogBuilder builder = new DialogBuilder();
            builder.Title = owlMessage;
            // Same cleanup as the story-item dialog. The scroll lock set at the start of the tap
            // is released only when this button is pressed.
            builder.AddButton(string.Empty, () =>
            {
                Owl.instance.Kill();
                MenuLayer.KillTutorMask();
                Destroy(storyItem.gameObject);
                ViewController.SetScrollLock(false);

            });

            builder.Show();
        };
    }
}
