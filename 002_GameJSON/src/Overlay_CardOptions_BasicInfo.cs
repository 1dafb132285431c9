/*
 * Fills a card detail panel. SetCard writes the card's stats, shows the skill level only when it
 * is positive, and hides the rune row with the info block lowered. setHelperRune can then show a
 * helper's rune and raise the block. BlockSuspendUser overwrites everything with zeroed
 * placeholder values and a status title chosen by its code. setInformationPanelY is the shared
 * switch that moves the block to y = 10 when a rune is shown and to y = -10 when none is.
 */
using UnityEngine;

public class Overlay_CardOptions_BasicInfo : MonoBehaviour
{
    public TextContent title_TC;
    public TextContent hp_TC;
    public TextContent atk_TC;
    public TextContent regen_TC;
    public TextContent level_TC;
    public TextContent skillLevel_TC;
    public TextContent race_TC;
    public TextContent rune_TC;
    public TextContent skillLevel_Title_TC;
    public tk2dSprite raceIcon_Sprite;
    public tk2dSprite runeIcon_Sprite;
    public GameObject runeIcon_s_go;
    public Transform information_T;

	public void Setup()
    {

    }

    public void SetCard(Card card)
    {
        // A null card leaves the previous contents untouched.
        if (card == null)
            return;

        title_TC.Text = card.name;
        level_TC.Text = card.level + string.Empty;
        hp_TC.Text = card.HP + string.Empty;
        atk_TC.Text = card.attack + string.Empty;
        regen_TC.Text = card.recover + string.Empty;
        race_TC.Text = card.typeName;

        if (card.skillLevel <= 0)
        {
            skillLevel_TC.gameObject.SetActive(false);
            skillLevel_Title_TC.gameObject.SetActive(false);
        }
        else
        {
            skillLevel_TC.Text = card.skillLevel + string.Empty;
            skillLevel_TC.gameObject.SetActive(true);
            skillLevel_Title_TC.gameObject.SetActive(true);
        }
        raceIcon_Sprite.SetSprite(Common.Race2SmallSprite(card.type));

        // The rune row is cleared here on every call, so a caller with a helper rune must call
        // setHelperRune after SetCard.
        rune_TC.gameObject.SetActive(false);
        runeIcon_Sprite.gameObject.SetActive(false);
        runeIcon_s_go.SetActive(false);
        setInformationPanelY(false);
    }

    public void setInformationPanelY(bool isUser)
    {
        if (isUser)
            information_T.localPosition = new Vector3(0, 10, 0);
        else
            information_T.localPosition = new Vector3(0, -10, 0);
    }

    public void setHelperRune(Rune rune)
    {
        if (rune != null)
        {
            rune_TC.gameObject.SetActive(true);
            runeIcon_Sprite.gameObject.SetActive(true);
            runeIcon_s_go.SetActive(true);

            rune_TC.Text = Common.ColorText(" " + rune.name, new Color(1f, 0.8f, 0f, 1f));
            setInformationPanelY(true);
            // Only a positive rune type has an icon. The sprite name pads the type to two digits,
            // so type 7 gives icon_rune07. Zero or less hides the row again and drops the block
            // back down.
            if ((int)rune.runeType > 0)
            {
                runeIcon_Sprite.SetSprite("icon_rune" + string.Format("{0:00}", (int)rune.runeType));
            }
            else
            {
                rune_TC.gameObject.SetActive(false);
                runeIcon_Sprite.gameObject.SetActive(false);
                runeIcon_s_go.SetActive(false);
                setInformationPanelY(false);
            }
        }
        else
        {
            // With no rune the label ends up empty and the icon objects are hidden, but rune_TC
            // itself stays active.
            rune_TC.Text = Locale.t("LABEL_760");
            runeIcon_s_go.SetActive(false);
            setInformationPanelY(false);
            runeIcon_Sprite.gameObject.SetActive(false);
            rune_TC.Text = string.Empty;
        }
    }

    /// <summary>
    /// 將隊員檢視畫面，拒絕/被拒絕的選項調整樣式
    /// </summary>
    public void BlockSuspendUser(int helperSuspend)
    {
        // 0 keeps the current title, 1 shows a red-orange label, and any other value shows a
        // yellow one. The zeroed stats below apply in every case.
        switch (helperSuspend)
        {
            case 0:
                break;
            case 1: // 拒絕隊員
                title_TC.Text = Common.ColorText(Locale.t("LABEL_950"), 255, 35, 0);
                break;
            default: // 被拒絕隊員
                title_TC.Text = Common.ColorText(Locale.t("LABEL_944"), 255, 255, 0);
                break;
        }

        level_TC.Text = "0";
        hp_TC.Text = "0";
        atk_TC.Text = "0";
        regen_TC.Text = "0";
        race_TC.Text = Locale.t("LABEL_92");
        raceIcon_Sprite.SetSprite(Common.Race2Sprite(Monster.RacialType.HUMAN, false));
        skillLevel_TC.Text = "0";

        skillLevel_TC.gameObject.SetActive(true);
        skillLevel_Title_TC.gameObject.SetActive(true);

        setHelperRune(null);
    }
}
