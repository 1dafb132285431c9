/*
 * Shows a leader and a helper card or rune side by side, each with a name, a scrolling description
 * and its own card icon. Both icons are loaded lazily under their own containers and reused across
 * Setup calls. Each side is filled on its own: a null entry clears that side's text and shows an
 * empty icon, while the other side is still filled. LockLongTap turns long-tap on both icons off
 * or back on.
 */
using System;
using UnityEngine;

public class TeamViewSkillsPanel : iMonoBehaviour
{
    public TextContent label_SkillName_TC;
    public TextContent label_SkillDescription_TC;
    public SkillDescriptionText leaderSkillDescription_TC;
    public TextContent label_helperSkillName_TC;
    public TextContent label_helperSkillDescription_TC;
    public SkillDescriptionText helperSkillDescription_TC;
    public Transform cardIconContainer_T;

    GridViewDataCardIcon _cardIcon;
    GridViewDataCardIcon cardIcon
    {
        get
        {
            if (_cardIcon == null)
            {
                _cardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, cardIconContainer_T);
                _cardIcon.Setup();
            }
            return _cardIcon;
        }
    }

    public Transform helperCardIconContainer_T;

    GridViewDataCardIcon _helperCardIcon;
    GridViewDataCardIcon helperCardIcon
    {
        get
        {
            if (_helperCardIcon == null)
            {
                _helperCardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, helperCardIconContainer_T);
                _helperCardIcon.Setup();
                // Only the helper icon has its scale reset to one when it is created.
                _helperCardIcon.transform.localScale = Vector3.one;
            }
            return _helperCardIcon;
        }
    }

    public void Setup(Card leaderCard, Card helperCard)
    {
        // An empty leader slot shows the NONE icon type and clears the name and description.
        if (leaderCard == null)
        {
            label_SkillName_TC.Text = string.Empty;
            _SetLeaderSkillDesc(string.Empty);

            var data = new DataCardIcon(DataCardIcon.Type.NONE);
            cardIcon.Init(data);
        }
        else
        {
            label_SkillName_TC.Text = leaderCard.leaderSkill.name;
            _SetLeaderSkillDesc(leaderCard.leaderSkill.description);

            var data = new DataCardIcon(leaderCard);
            // Hides the favourite marker and text background on the leader icon when it is
            // initialised.
            data.SetInitAction((_data, prefab) =>
            {
                prefab.addOn.myFav.gameObject.SetActive(false);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            });
            cardIcon.Init(data);
        }

        // The helper side is handled the same way with its own labels and icon.
        if (helperCard == null)
        {
            label_helperSkillName_TC.Text = string.Empty;
            _SetHelperSkillDesc(string.Empty);

            var data = new DataCardIcon(DataCardIcon.Type.NONE);
            helperCardIcon.Init(data);
        }
        else
        {
            label_helperSkillName_TC.Text = helperCard.leaderSkill.name;
            _SetHelperSkillDesc(helperCard.leaderSkill.description);

            var data = new DataCardIcon(helperCard);
            data.SetInitAction((_data, prefab) =>
            {
                prefab.addOn.myFav.gameObject.SetActive(false);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            });
            helperCardIcon.Init(data);
        }
    }

    public void Setup(Rune leaderRune, Rune helperRune)
    {
        if (leaderRune == null)
        {
            label_SkillName_TC.Text = string.Empty;
            _SetLeaderSkillDesc(string.Empty);

            // Empty rune slots use INVENTORY_RUNES_NONE rather than NONE.
            var data = new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_NONE);
            cardIcon.Init(data);
        }
        else
        {
            label_SkillName_TC.Text = leaderRune.name;
            var data = new DataCardIcon(leaderRune);
            data.SetInitAction((_data, prefab) =>
            {
                prefab.addOn.myFav.gameObject.SetActive(false);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            });
            cardIcon.Init(data);
            // For runes the charging type name fills the description field.
            _SetLeaderSkillDesc(leaderRune.chargingTypeName);
        }

        if (helperRune == null)
        {
            label_helperSkillName_TC.Text = string.Empty;
            _SetHelperSkillDesc(string.Empty);

            var data = new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_NONE);
            helperCardIcon.Init(data);
        }
        else
        {
            label_helperSkillName_TC.Text = helperRune.name;
            var data = new DataCardIcon(helperRune);
            data.SetInitAction((_data, prefab) =>
            {
                prefab.addOn.myFav.gameObject.SetActive(false);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            });
            helperCardIcon.Init(data);
            _SetHelperSkillDesc(helperRune.chargingTypeName);
        }
    }

    public void LockLongTap(bool isLock)
    {
        // Reading these properties creates any icon not yet loaded, so locking can happen before
        // Setup; enableLongTap is set to the inverse of isLock.
        if (helperCardIcon != null && helperCardIcon.cardIcon != null)
        {
            helperCardIcon.cardIcon.enableLongTap = !isLock;
        }

        if (cardIcon != null && cardIcon.cardIcon != null)
        {
            cardIcon.cardIcon.enableLongTap = !isLock;
        }
    }

    void _SetLeaderSkillDesc(string desc)
    {
        // Shows the scrolling leader description and hides the plain label so the two never show
        // together.
        leaderSkillDescription_TC.Setup(desc);
        leaderSkillDescription_TC.SetActive(true);
        label_SkillDescription_TC.SetActive(false);
    }

    void _SetHelperSkillDesc(string desc)
    {
        // Same swap for the helper side, using its own description and label.
        helperSkillDescription_TC.Setup(desc);
        helperSkillDescription_TC.SetActive(true);
        label_helperSkillDescription_TC.SetActive(false);
    }
}
