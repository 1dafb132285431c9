/*
 * Fills the left and right text boxes of a single-player PVE reward row by overriding the
 * merchandise row's hooks. Each hook stops the text toggle animation on its slot and returns
 * early, leaving the box as it was, when the merchandise is not a SinglePlayerPVERewardItem.
 * Otherwise it gathers localized parts in a fixed order and passes them as an array to
 * Common.SetNormalText, showing the box and slot only when there are parts.
 */
using System.Collections.Generic;

public class ScrollMenuOptionSinglePlayerPVEReward : ScrollMenuOptionMerchandise
{
    protected override void SetLeftBoxTC(Merchandise merchandise)
    {
        PresetAnimation.TextToggle.Stop(type_TC);

        var item = merchandise as SinglePlayerPVERewardItem;
        if (item == null)
            return;

        var p = new List<string>();
        // One availability entry always comes first: the unlimited text, the remaining count, or
        // the LABEL_1156 text once remaining is zero or below.
        if (item.isInfiniteAmount)
        {
            p.Add(Locale.t("LABEL_1154"));
        }
        else if (item.remaining > 0)
        {
            p.Add(Locale.t("LABEL_1153", "@num", item.remaining));
        }
        else
        {
            p.Add(Locale.t("LABEL_1156"));
        }

        if (item.shouldShowMerchandiseTypeName)
        {
            p.Add(item.merchandiseTypeName);
        }

        // Quantity is listed only above 1. For example, remaining 3 and quantity 2 on a non-card
        // reward with no type name gives two parts: the remaining line, then the quantity line.
        if (item.quantity > 1)
        {
            p.Add(Locale.t("LABEL_939", "@num", item.quantity.ToString()));
        }


        if (item.merchandiseType == TOS.RewardType.CARD)
        {            
            Card c = (Card)item.merchandiseContent;
            // Null card content skips both level parts, and each level part appears only when its
            // value is above 1.
            if (c != null)
            {
                if(c.level > 1)
                {
                    p.Add(Locale.t("LABEL_1047", "@num", c.level.ToString()));
                }
                if(c.skillLevel > 1)
                {
                    p.Add(Locale.t("LABEL_1048", "@num", c.skillLevel.ToString()));
                }
            }            
        }

        if (p.Count > 0)
        {
            leftBox.SetActive(true);

            type_TC.gameObject.SetActive(true);
            Common.SetNormalText(type_TC, p.ToArray());
        }
        else
        {
            leftBox.SetActive(false);

            type_TC.gameObject.SetActive(false);
        }

    }

    protected override void SetRightBoxTC(Merchandise merchandise)
    {
        PresetAnimation.TextToggle.Stop(price_TC);

        var item = merchandise as SinglePlayerPVERewardItem;
        if (item == null)
            return;

        var p = new List<string>();
        // The price goes inside a yellow rich-text tag and is followed by the time left until
        // endTime, measured against the current UTC time.
        p.Add("<color=yellow>" + Locale.t("MENU_212", "@num", Common.number(merchandise.price)) + "</color>");
        p.Add(Common.GetTimeLeftString(Common.timeDifference(Watchdog.GetDateTime(merchandise.endTime), Common.UtcNow)));

        // A requireType of 3 adds one more notice, tinted yellow.
        if (merchandise.requireType == 3)
        {
            p.Add(Common.ColorText(Locale.t("LABEL_1039"), UnityEngine.Color.yellow));
        }

        if (p.Count > 0)
        {
            rightBox.SetActive(true);

            price_TC.gameObject.SetActive(true);
            Common.SetNormalText(price_TC, p.ToArray());
        }
        else
        {
            rightBox.SetActive(false);

            price_TC.gameObject.SetActive(false);
        }
    }
}
