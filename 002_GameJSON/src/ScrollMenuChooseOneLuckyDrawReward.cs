/*
 * Shows a choose-one reward as a row of card icons, one per group of monster ids, and records the
 * player's pick in the Reward's rewardValue. _Init repositions the panel and hands the Reward to
 * SetIcons, which builds the icons, lays them out through the panel and preselects the first one.
 * Tapping an icon moves the selection and the select effect. A long tap opens InfoBox, which lists
 * every monster in that icon's group with its name, and leaving the icon closes the box.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScrollMenuChooseOneLuckyDrawReward : ScrollMenuOption
{
    public GameObject InfoBox;
    public GameObject InfoBoxIconContainer;
    public List<TextContent> InfoBoxCardIconNames;
    public GameObject SelectEffect;
    protected override void _Init()
    {
        _panel.panel_Sprite.enabled = false;
        // The x is mirrored against the panel's current x. After the base Init places the panel at
        // -305, this gives -503.
        _panel.transform.localPosition = new Vector3(-808 - _panel.transform.localPosition.x, 58, 0);
        // Placing the effect under cardIconsContainer means the local position and scale that
        // SetSelectedIcon copies from an icon apply within that container.
        SelectEffect.transform.parent = _panel.cardIconsContainer.transform;
        Destroy(_panel.panel_Sprite);
        PresetAnimation.enable = true;
        _reward = data as Reward;
        SetIcons(_reward);
    }

    List<CardIcon> _iconObjects;
    List<CardIcon> _subIconObjects;
    Reward _reward;
    int detail = 0;

    void SetIcons(Reward reward)
    {
        if (_iconObjects != null && _iconObjects.Count > 0)
        {
            for (int i = 0; i < _iconObjects.Count; i++)
            {
                GameObject.Destroy(_iconObjects[i]);
            }
        }


        _iconObjects = new List<CardIcon>();

        foreach (List<int> ids in reward.chooseOneValues)
        {
            // The row shows only the group's first id. The whole list goes to SetIcon for the
            // long-tap box.
            Card card = new Card(ids[0], 1, 1, 0, 0, 0, 0, false, 0);
            CardIcon icon = CardIcon.Create(card, null);
            icon.cardIconSpriteView.SetDefaultMonster();
            _iconObjects.Add(icon);
            SetIcon(icon, ids);
        }


        _panel.SetMultipleIcons(_iconObjects);
        // The first icon is selected by default. This means chooseOneValues needs at least one
        // entry, and the reward has a value and the tapped flag is set even before any tap.
        SetSelectedIcon(_iconObjects[0]);

    }

    CardIcon _currentSelectedIcon;
    const float IconObjectPadding = 40;

    void SetSelectedIcon(CardIcon icon)
    {
        if (_currentSelectedIcon != null)
        {
            _currentSelectedIcon.shinningBorder.SetActive(false);
        }
        _currentSelectedIcon = icon;
        _currentSelectedIcon.shinningBorder.SetActive(true);
        // The chosen value is the first id of the icon's group, because that is the card the icon
        // was built from.
        _reward.rewardValue = _currentSelectedIcon.card.monsterId;


        Game.runtimeData.selectedRewardMonsterTapped = true;

        SelectEffect.transform.localScale = _currentSelectedIcon.transform.localScale;
        SelectEffect.transform.localPosition = _currentSelectedIcon.transform.localPosition;
    }

    private void SetIcon(CardIcon icon, List<int> ids)
    {
        icon.CleanEvents();
        icon.passThrough = false;
        icon.enableHover = true;
        icon.onTap += () =>
        {
            SetSelectedIcon(icon);
            PopUpDialog.ModifyButton(0, false);
        };
        icon.onLongTap += () =>
        {
            if (_subIconObjects != null && _subIconObjects.Count > 0)
            {
                for (int i = 0; i < _subIconObjects.Count; i++)
                {
                    GameObject.Destroy(_subIconObjects[i].gameObject);
                }
            }

            _subIconObjects = new List<CardIcon>();

            foreach (TextContent e in InfoBoxCardIconNames)
            {
                e.Text = string.Empty;
            }
            InfoBox.SetActive(true);
            foreach (var id in ids)
            {
                Card card = new Card(id, 1, 1, 0, 0, 0, 0, false, 0);
                CardIcon CardIcon = CardIcon.Create(card, null);
                CardIcon.CleanEvents();
                CardIcon.passThrough = true;
                CardIcon.enableHover = false;
                _subIconObjects.Add(CardIcon);
            }
            // The first sub icon is parented and set to unit scale before its bounds are read. Its
            // width is then used as the spacing for the whole group.
            _subIconObjects[0].transform.parent = InfoBoxIconContainer.transform;
            _subIconObjects[0].transform.localScale = Vector3.one;
            float size = _subIconObjects[0].CardIconBounds.size.x;
            // The layout centres the group on 0. With 3 icons, width 100 and padding 40, the start
            // is -2 × (20 + 50) = -140. That gives label centres of -140, 0 and 140, and icon
            // positions half a width to the left at -190, -50 and 90.
            float tmpPosX = -(_subIconObjects.Count - 1) * (IconObjectPadding / 2 + (size / 2));
            for (int i = 0; i < _subIconObjects.Count; i++)
            {
                _subIconObjects[i].transform.parent = InfoBoxIconContainer.transform;
                _subIconObjects[i].transform.localScale = Vector3.one;
                _subIconObjects[i].transform.localPosition = new Vector3(tmpPosX - size / 2, 0, 0);

                // InfoBoxCardIconNames needs at least as many labels as the group has ids. Any
                // extra labels stay empty from the clearing above.
                InfoBoxCardIconNames[i].Text = _subIconObjects[i].card.name;
                InfoBoxCardIconNames[i].transform.localPosition = new Vector3(tmpPosX, IconObjectPadding, InfoBoxCardIconNames[i].transform.localPosition.z);

                tmpPosX += IconObjectPadding + size;
            }


        };
        icon.onLeave += () =>
         {
             InfoBox.SetActive(false);
         };
    }
}
