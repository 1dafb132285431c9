/*
 * Shows one leader skill or rune in a panel: its name, a scrolling description and a card icon.
 * The icon is loaded on first use under cardIconContainer_T and reused for every later Setup, and
 * a null card or rune clears the text and shows an empty icon.
 */
using System;
using UnityEngine;

public class TeamViewSkillPanel : iMonoBehaviour
{
    public TextContent label_SkillName_TC;
    public TextContent label_SkillDescription_TC;
    public SkillDescriptionText scrollSkillDescription_TC;
    public Transform cardIconContainer_T;

    GridViewDataCardIcon _cardIcon;
    GridViewDataCardIcon cardIcon
    {
        get
        {
            if (_cardIcon == null)
            {
                // Loaded once and kept, so repeated Setup calls re-initialise the same icon
                // instead of stacking new ones.
                _cardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, cardIconContainer_T);
                _cardIcon.Setup();
            }
            return _cardIcon;
        }
    }

    public void Setup(Card card, bool isLeader = true, bool overrideDesc = false, string overrideDescText = "")
    {
        if (card == null)
        {
            label_SkillName_TC.Text = string.Empty;
            _SetScrollSkillDesc(string.Empty);

            // An empty card slot uses the NONE icon type; the rune overload uses
            // INVENTORY_RUNES_NONE instead.
            var data = new DataCardIcon(DataCardIcon.Type.NONE);
            cardIcon.Init(data);
        }
        else
        {
            label_SkillName_TC.Text = card.leaderSkill.name;
            // overrideDescText replaces the leader skill description only when overrideDesc is
            // true; the skill name always comes from the card.
            if (overrideDesc)
            {
                _SetScrollSkillDesc(overrideDescText);
            }
            else
            { 
                _SetScrollSkillDesc(card.leaderSkill.description);
            }

            var data = new DataCardIcon(card);
            // Runs when the icon is initialised and hides its favourite marker and text
            // background, which this panel does not show.
            data.SetInitAction((_data, prefab) =>
            {
                prefab.addOn.myFav.gameObject.SetActive(false);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            });
            cardIcon.Init(data);
        }

        cardIcon.transform.localScale = Vector3.one;
    }

    public void Setup(Rune rune, bool isLeader = true)
    {
        if (rune == null)
        {
            label_SkillName_TC.Text = string.Empty;
            _SetScrollSkillDesc(string.Empty);

            var data = new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_NONE);
            cardIcon.Init(data);
        }
        else
        {
            var data = new DataCardIcon(rune);
            label_SkillName_TC.Text = rune.name;
            // For a rune the charging type name is shown where a card shows its skill description.
            _SetScrollSkillDesc(rune.chargingTypeName);
            data.SetInitAction((_data, prefab) =>
            {
                prefab.addOn.myFav.gameObject.SetActive(false);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            });
            cardIcon.Init(data);
        }
    }

    void _SetScrollSkillDesc(string desc)
    {
        // The scrolling description is shown and the plain description label hidden, so only one
        // of the two is visible.
        scrollSkillDescription_TC.Setup(desc);
        scrollSkillDescription_TC.SetActive(true);
        label_SkillDescription_TC.SetActive(false);
    }
}
