/*
 * Fills one row of a scrollable reward list from the Reward object passed in as the row's data.
 * _Init casts the data to Reward and then builds the icon, the localized type label, the detail
 * text and the requirement badge, in that order. It sets the title last, and the title's line
 * length depends on whether the badge is shown. SetIcon destroys the icon it made on an earlier
 * init before it creates a new one, so a reused row does not hold two icons. The detail label can
 * carry a time-left text toggle, and any toggle left on that label is stopped first on every init.
 */
using UnityEngine;
using TOS;

public class ScrollMenuOptionRewardHistory : ScrollMenuOption
{
    public TextContent title_TC;
    public TextContent rewardType_TC;
    public TextContent detail_TC;
    public TextContent itemRequire_TC;
    public tk2dSprite itemRequire_Sprite;
    public GameObject itemRequire_GO;
    public tk2dSprite canAccess_Sprite;

    private Button _iconObject;
    private Reward _reward;
    private int detail;

    protected override void _Init()
    {
        // Animation is switched on before SetDetailText, which may start a text toggle.
        PresetAnimation.enable = true;
        // This is a direct cast rather than `as`, so data must be a Reward; any other type throws
        // InvalidCastException here.
        _reward = (Reward)this.data;
        SetIcon(_reward);
        SetTypeText(_reward);
        SetDetailText(_reward);

        // The access sprite is shown for every reward, whatever its type.
        canAccess_Sprite.gameObject.SetActive(true);
        // SetRequiredItem returns true only when the multiplay badge is visible. The title then
        // gets the narrower 310 line length; otherwise it gets 400.
        bool hasSubLabel = SetRequiredItem(_reward);
        if(hasSubLabel)
            title_TC.lineLength = 310f;
        else 
            title_TC.lineLength = 400f;

        // The title is assigned last, after this row's line length has been chosen.
        title_TC.Text = _reward.title;
    }

    private void SetDetailText(Reward reward)
    {
        string text = reward.GetDetailText();

        // Any toggle left on detail_TC from an earlier init is stopped with an empty string.
        // Without this, a reused row showing a reward with no expiry could keep the previous
        // reward's toggle running.
        PresetAnimation.TextToggle.Stop(detail_TC, string.Empty);
        if(reward.hasExpireTime)
        {
            detail_TC.Text = text;
            // Time left is the expiry minus the current UTC time, and Common.GetTimeLeftString
            // formats it.
            string expireText = Common.GetTimeLeftString(reward.expireTime - Common.UtcNow); 
            // The plain detail text is set first, so the label has content before both strings are
            // handed to the toggle.
            PresetAnimation.TextToggle.Start(detail_TC, text, expireText);
        }
        else
        {
            detail_TC.Text = text;
        }
    }

    private void SetTypeText(Reward reward)
    {
        // Types with no case below leave the label empty but still colored. One such type is
        // ITEM_SCROLL, which SetIcon does handle.
        string typeText = string.Empty;
        // Several types share one key. CARD, NEWBIE_CARD, CHOOSE_ONE_LUCKYDRAW and
        // CARD_UNCOLLECTED all use MENU_57; LUCKYDRAW and SPECIFIC_MONSTER use MENU_61; RECOVERY
        // and STAMINA_WITH_CERTAIN_AMOUNT use MENU_62.
        switch(reward.rewardType)
        {
        case RewardType.CARD:
            typeText = Locale.t("MENU_57");
            break;
        case RewardType.COIN:
            typeText = Locale.t("MENU_56");
            break;
        case RewardType.DIAMOND:
            typeText = Locale.t("MENU_55");
            break;
        case RewardType.FRIENDPOINT:
            typeText = Locale.t("MENU_58");
            break;
        case RewardType.RECOVERY:
            typeText = Locale.t("MENU_62"); // stamina
            break;
        case RewardType.LUCKYDRAW:
            typeText = Locale.t("MENU_61");
            break;
        case RewardType.SPECIFIC_MONSTER:
            typeText = Locale.t("MENU_61");
            break;
        case RewardType.FRIEND_SLOT:
            typeText = Locale.t("MENU_117");
            break;
        case RewardType.INVENTORY:
            typeText = Locale.t("MENU_59");
            break;
        case RewardType.SOUL:
            typeText = Locale.t("LABEL_443");
            break;
        case RewardType.FRIEND_GIFT:
            typeText = Locale.t("LABEL_450");
            break;
        case RewardType.ACCUMULATE_LUCKYDRAW:
            typeText = Locale.t("LABEL_452");
            break;
        case RewardType.MULTIPLAY_STAMINA:
            typeText = Locale.t("LABEL_797");
            break;
        case RewardType.MONSTER_SKIN:
            typeText = Locale.t("LABEL_658");
            break;
        case RewardType.DRAGON_CRAFT:
            typeText = Locale.t("LABEL_766");
            break;
        case RewardType.GUILD_KEY:
            typeText = Locale.t("LABEL_993");
            break;
        case RewardType.RUNE_CUSTOM:
            typeText = Locale.t("LABEL_1036");
            break;
        case RewardType.RUNE_ESSENCE:
            typeText = Locale.t("LABEL_1029");
            break;
        case RewardType.RUNE_INVENTORY:
            typeText = Locale.t("LABEL_1035");
            break;
        case RewardType.NEWBIE_CARD:
            typeText = Locale.t("MENU_57");
            break;
        case RewardType.EMOJI:
            typeText = Locale.t("MENU_204");
            break;
        case RewardType.WALLPAPER:
            typeText = Locale.t("MENU_203");
            break;
        case RewardType.CHOOSE_ONE_LUCKYDRAW:
            typeText = Locale.t("MENU_57");
            break;
        case RewardType.ARENA_POINT:
            typeText = Locale.t("MENU_224");
            break;
        case RewardType.ARENA_STAMINA:
            typeText = Locale.t("MENU_223");
            break;
        case RewardType.CARD_UNCOLLECTED:
            typeText = Locale.t("MENU_57");
            break;
        case RewardType.LUCKY_DRAW_TOKEN:
            typeText = Locale.t("MENU_229");
            break;
        case RewardType.STAMINA_WITH_CERTAIN_AMOUNT:
            typeText = Locale.t("MENU_62");
            break;
        case RewardType.EXP_BONUS_TIME:
            typeText = Locale.t("LABEL_1259");
            break;
        case RewardType.GOLD_BONUS_TIME:
            typeText = Locale.t("LABEL_1260");
            break;
        case RewardType.ARENA_RETRY_TICKET:
            typeText = Locale.t("LABEL_1492");
            break;
        case RewardType.PASS_TOKEN:
            typeText = Locale.t("LABEL_1693");
            break;
        }

        // Every type label gets the same RGBA color: 255, 198, 0, fully opaque.
        rewardType_TC.SetColorText(typeText, 255, 198, 0, 255);
    }

    private void SetIcon(Reward reward)
    {
        // DestroyImmediate removes the old icon at once rather than at the end of the frame,
        // before a replacement is made for this reward.
        if(_iconObject != null)
        {
            GameObject.DestroyImmediate(_iconObject.gameObject);
        }

        // Some icons are shared. The card-like types use REWARD_CARDS, EXP_BONUS_TIME and
        // GOLD_BONUS_TIME use LUCKYDRAW_TOKEN, and DRAGON_CRAFT and RUNE_CUSTOM use REWARD_RUNE. A
        // type with no case leaves _iconObject unassigned by this switch.
        switch (reward.rewardType)
        {
            case RewardType.NEWBIE_CARD:
            case RewardType.CARD_UNCOLLECTED:
            case RewardType.CARD:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null);
                break;

            case RewardType.COIN:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_COIN, null);
                break;

            case RewardType.DIAMOND:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_DIAMOND, null);
                break;

            case RewardType.FRIENDPOINT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_FRIEND_POINT, null);
                break;

            case RewardType.STAMINA_WITH_CERTAIN_AMOUNT:
            case RewardType.RECOVERY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_STAMINA, null);
                break;

            case RewardType.LUCKYDRAW:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null);
                break;

            case RewardType.SPECIFIC_MONSTER:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null);
                break;

            case RewardType.FRIEND_SLOT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_EXTEND_FRIEND_SLOT, null);
                break;
 
            case RewardType.INVENTORY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_EXTEND_BOX, null);
                break;

            case RewardType.SOUL:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_SOUL, null);
                break;
            
            case RewardType.FRIEND_GIFT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_FRIEND_GIFT, null);
                break;

            case RewardType.ACCUMULATE_LUCKYDRAW:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_ACCUMULATE_CARDS, null);
                break;

            case RewardType.MULTIPLAY_STAMINA:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_ENERGY, null);
                break;

            case RewardType.MONSTER_SKIN:
                // For a skin reward, rewardValue holds the skin id. The owning monster id is
                // looked up from it, and the skin id is also passed as the last Card argument. The
                // result is drawn as a CardIcon instead of a generic MenuIcon.
                int monsterId = MonsterSkinManager.GetInstance().GetMonsterIdWithSkinId(reward.rewardValue); 
                _iconObject = CardIcon.Create(new Card(monsterId, 1, 1, 0, 0, reward.rewardValue), null);
                break;

            case RewardType.DRAGON_CRAFT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_RUNE, null);
                break;

            case RewardType.RUNE_CUSTOM:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_RUNE, null);
                break;

            case RewardType.GUILD_KEY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.GUILD_BLACK_KEY, null);
                break;

            case RewardType.RUNE_INVENTORY:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.EXTEND_RUNE_BOX, null);
                break;

            case RewardType.RUNE_ESSENCE:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.ESSENCE_MIX, null);
                break;

            case RewardType.WALLPAPER:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.PROFILE_SKIN, null);
                break;

            case RewardType.EMOJI:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.EMOJI_SETTING, null);
                break;

            case RewardType.CHOOSE_ONE_LUCKYDRAW:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null);
                break;

            case RewardType.ARENA_POINT:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.ARENA_COIN, null);
                break;

            case RewardType.ARENA_STAMINA:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.ARENA_CRYSTAL, null);
                break;

            case RewardType.LUCKY_DRAW_TOKEN:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_TOKEN, null);
                break;

            case RewardType.EXP_BONUS_TIME:
            case RewardType.GOLD_BONUS_TIME:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.LUCKYDRAW_TOKEN, null);
                break;

            case RewardType.ITEM_SCROLL:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_SCROLL_ICON, null);
                break;

            case RewardType.ARENA_RETRY_TICKET:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_RETRYTICKET, null);
                break;

            case RewardType.PASS_TOKEN:
                _iconObject = MenuIcon.Create(MenuIcon.IconType.PASS_TOKEN, null);
                break;
        }

        if(_iconObject != null)
        {
            // Whatever icon was made has its events cleared, passThrough set and hover turned off
            // before it is placed into the panel.
            _iconObject.CleanEvents();
            _iconObject.passThrough = true;
            _iconObject.enableHover = false;
            _panel.SetIcon(_iconObject.gameObject);
        }
    }

    //bool exception - MULTIPLAY_STAMINA has modified label in some reward
    private bool SetRequiredItem(Reward reward)
    {
        //multiply stamina 
        if(reward.category.ToLower().Contains("multiplay") && MParser.ParseToInt(ref reward.categoryValue, 0) > 0)
        {
            // The badge appears only when category contains "multiplay" in any letter case and
            // categoryValue parses to an int above zero. For example, category "MultiPlay" with
            // categoryValue "5" shows "5" beside the multiplayPoints sprite. A value such as "0"
            // or "abc" falls through to the hidden case.
            itemRequire_TC.Text = reward.categoryValue + string.Empty;
            itemRequire_Sprite.gameObject.SetActive(true);
            itemRequire_GO.SetActive(true);
            itemRequire_Sprite.SetSprite("multiplayPoints");
            return true;
        }

        // When there is no badge, the text is cleared and both badge objects are hidden, so a
        // reused row does not keep an earlier reward's badge.
        itemRequire_TC.Text = string.Empty;
        itemRequire_GO.SetActive(false);
        itemRequire_Sprite.gameObject.SetActive(false);

        return false;
    }
}
