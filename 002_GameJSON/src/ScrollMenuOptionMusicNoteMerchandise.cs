/*
 * Shows one music-note shop item as a scroll row. _Init casts data to a Merchandise, rebuilds the
 * main icon and the required-monster slots, fills the rotating price, stock and time text, and
 * blocks access when stock has run out. Each required slot shows either a card icon with an
 * owned/needed count or a removal placeholder. SetMonsterRequiredValue sets isMissingRequired when
 * any owned count falls short, and _Init clears that flag before the slots are rebuilt, so it
 * reflects only the current item.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollMenuOptionMusicNoteMerchandise : ScrollMenuOption
{
    public GameObject rightBox;
    public TextContent title_TC;
    public TextContent price_TC;
    public GameObject accessBlocker;
    public GameObject[] requiredMonsters_GO;
    public TextContent[] requiredMonsters_TC;
    public tk2dSprite confirm_Sprite;
    public Button confirmBtn;
    public TextContent display_TC;
    private bool isIconEnableTouch = true;

    protected override void _Init()
    {
        _merchandise = (Merchandise)data;
        title_TC.Text = Locale.t("LABEL_1586");

        isMissingRequired = false;
        SetIcon(_merchandise);
        SetRightBoxTC(_merchandise);
        // The blocker is active only when remaining is 0 or less and the amount is not infinite.
        accessBlocker.SetActive(!(_merchandise.remaining > 0 || _merchandise.isInfiniteAmount));
        _panel.panelType = (ScrollMenuOptionPanel.PanelType)(_merchandise.isWeeklySpecialMerchandise ? ScrollMenuOptionPanel.PanelType.TYPE_G : ScrollMenuOptionPanel.PanelType.TYPE_A);
        confirmBtn._tk2dNormalSpriteId = confirm_Sprite.GetSpriteIdByName("cardOptionButton");
        confirmBtn._tk2dHoverSpriteId = confirm_Sprite.GetSpriteIdByName("cardOptionButtonHover");
        display_TC.textmesh.characterSize = 13;
        display_TC.Text = Locale.t("LABEL_7");
    }

    Button _iconObject;
    Merchandise _merchandise;

    CardIcon iconButton;

    public Button[] requiredMonsters_Btn = new Button[3];

    /// <summary>
    /// Destroys the previous main icon and slot buttons immediately, so a repeated init does not
    /// stack new icons on top of the old ones. The main icon then comes from
    /// MerchandiseOverlayDisplay through the out parameter.
    /// </summary>
    private void SetIcon(Merchandise merchandise)
    {
        if (_iconObject != null)
        {
            Object.DestroyImmediate(_iconObject.gameObject);
        }

        foreach (Button item in requiredMonsters_Btn)
        {
            if (item != null)
            {
                Object.DestroyImmediate(item.gameObject);
            }
        }

        var displayTool = new MerchandiseOverlayDisplay();
        displayTool.InitScrollMenuOptionMerchandiseIcon(this, out _iconObject, merchandise);

        if (_iconObject != null)
        {
            _panel.SetIcon(_iconObject.gameObject);
        }

        for (int i = 0; i < requiredMonsters_GO.Length; i++)
        {
            // Slots that have a requirement get a card icon. With two requirements and three
            // slots, for example, slots 0 and 1 get cards, while slot 2 gets the removal icon and
            // its count label's parent is hidden.
            if (i <= (_merchandise.requireValueContent.Count - 1))
            {
                Card _card = (Card)_merchandise.requireValueContent[i];
                iconButton = CardIcon.Create(_card);
                iconButton.enable = true;
                // A long tap locks scrolling while the card popup is open, and the popup's close
                // callback unlocks it again.
                iconButton.onLongTap = () =>
                {
                    ViewController.SetScrollLock(true);
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    CardViewController.PopUp(_card, iconButton, () =>
                        {
                            AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
                            ViewController.SetScrollLock(false);
                        });
                };

                iconButton.gameObject.transform.parent = requiredMonsters_GO[i].transform;
                iconButton.gameObject.transform.localScale = Vector3.one * 1.2f;
                iconButton.gameObject.transform.localPosition = Vector3.zero;
                SetMonsterRequiredValue(_card, _merchandise, iconButton, i);
                requiredMonsters_Btn[i] = iconButton;
            }
            else
            {
                MenuIcon remove = MenuIcon.Create(MenuIcon.IconType.INVENTORY_REMOVE);
                remove.gameObject.transform.parent = requiredMonsters_GO[i].transform;
                remove.gameObject.transform.localScale = Vector3.one;
                remove.gameObject.transform.localPosition = Vector3.zero;
                requiredMonsters_TC[i].gameObject.transform.parent.gameObject.SetActive(false);
                requiredMonsters_Btn[i] = remove;
            }
        }
    }

    /// <summary>
    /// Stops any running toggle on the price label and rebuilds the text list. ARENA items have no
    /// price line, and GUILD items use a different price label from all other types. Then come the
    /// stock line, a time-left line when both start and end times are set, and a note when
    /// requireType is 3. The label then cycles through these texts.
    /// </summary>
    protected virtual void SetRightBoxTC(Merchandise merchandise)
    {
        PresetAnimation.TextToggle.Stop(price_TC);
        var _rightText = new List<string>();
        switch (merchandise.merchantType)
        {
            case Merchandise.MerchantType.ARENA:
                break;
            case Merchandise.MerchantType.GUILD:
                _rightText.Add("<color=yellow>" + Locale.t("LABEL_17_2", "@num", Common.number(merchandise.price)) + "</color>");
                break;
            default:
                _rightText.Add("<color=yellow>" + Locale.t("LABEL_17_1", "@num", Common.number(merchandise.price)) + "</color>");
                break;
        }

        if (merchandise.isInfiniteAmount)
        {
            _rightText.Add(Locale.t("LABEL_1151"));
        }
        else
        {
            if (merchandise.remaining > 0)
            {
                _rightText.Add(Locale.t("LABEL_922", "@num", merchandise.remaining));
            }
            else
            {
                _rightText.Add(Locale.t("LABEL_923"));
            }
        }
        
        if (merchandise.startTime > 0 && merchandise.endTime > 0)
        {
            var leftTime = Common.timeDifference(Watchdog.GetDateTime(merchandise.endTime), Common.UtcNow);
            _rightText.Add(Common.GetTimeLeftString(leftTime));
        }

        if (merchandise.requireType == 3)
        {
            var displayTime = Common.ColorText(Locale.t("LABEL_1039"), Color.yellow);
            _rightText.Add(displayTime);
        }

        var _rightTexts = _rightText.ToArray();
        PresetAnimation.TextToggle.Start(price_TC, _rightTexts);
    }

    private void SetMonsterRequiredValue(Card card, Merchandise merchandise, CardIcon cardIcon, int index)
    {
        int requiredCounts;

        // Counts from the ingredients inventory when it holds this monster id, and otherwise
        // counts the matching cards in the card inventory. The result is then capped at 999.
        requiredCounts = Game.runtimeData.user.ingredientsInventory.ingredients.ContainsKey(card.monsterId) ? Game.runtimeData.user.ingredientsInventory.ingredients[card.monsterId].Quantity : Game.runtimeData.user.inventory.FindCards(card.monsterId).Count;
        requiredCounts = requiredCounts < 999 ? requiredCounts : 999;

        int needValue = merchandise.requireValueContentCount[index];
        string ownedCountText;
        // Any shortfall turns the count red and marks the item as missing a requirement, but the
        // icon is darkened only when none are owned. For example, owning 1 of 3 shows "1/3" in red
        // without darkening, while owning 0 of 3 also darkens the icon.
        if (requiredCounts < needValue)
        {
            cardIcon.SetDarken(requiredCounts == 0);

            ownedCountText = "<color=red>" + requiredCounts.ToString() + "</color>";
            isMissingRequired = true;
        }
        else
        {
            ownedCountText = requiredCounts.ToString();
        }

        requiredMonsters_TC[index].Text = ownedCountText + "/" + needValue.ToString();
    }

    /// <summary>
    /// Requires _iconObject to exist, which means SetIcon must have produced a main icon first.
    /// </summary>
    public void SetEnableIconTouch(bool enable)
    {
        _iconObject.enable = enable;
        isIconEnableTouch = enable;
    }

    public override void OnExitDidFinish()
    {
        base.OnExitDidFinish();
    }
}
