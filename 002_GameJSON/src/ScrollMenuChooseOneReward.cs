/*
 * Shows a choose-one reward as a grid of monster icons and writes the tapped monster's id into the
 * Reward's rewardValue. _Init hides the panel background, builds the icons through SetIcons and
 * the panel's SetMultipleIcons, then sizes a box collider to cover all the grid rows. No icon is
 * preselected, so the value, the tapped flag and the dialog button change only on a tap, which
 * also moves the select effect and plays a click. When Init was called with showNew, monsters not
 * yet in the user's collection get an extra "iconNew" sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollMenuChooseOneReward : ScrollMenuOption
{
    public GameObject selectEffect;
    public tk2dSpriteCollectionData newIconCollection;
    public BoxCollider boxCollider;

    protected override void _Init()
    {
        _panel.panel_Sprite.enabled = false;
        _panel.transform.localPosition = new Vector3(-808, 58, 0);
        selectEffect.transform.parent = _panel.cardIconsContainer.transform;

        Destroy(_panel.panel_Sprite);
        PresetAnimation.enable = true;

        _reward = data as Reward;
        SetIcons(_reward);

        // The height allows one row per MAX_WIDTH icons, with rows = floor((count - 1) /
        // MAX_WIDTH) + 1. For example, 7 icons at MAX_WIDTH 5 give 2 rows and a height of -(2 ×
        // iconSize + 2 × ICON_OBJECT_PADDING).
        boxCollider.size = new Vector3(
                boxCollider.size.x,
                -((Mathf.FloorToInt((_iconObjects.Count - 1) / _panel.MAX_WIDTH) + 1) * (_panel.iconSize) + (Mathf.FloorToInt((_iconObjects.Count - 1) / _panel.MAX_WIDTH) + 1) * _panel.ICON_OBJECT_PADDING),
                boxCollider.size.z
                );
        // Centring at half the size puts one corner of the box at the local origin, so it spans x
        // from 0 to size.x and y from 0 to the negative size.y.
        boxCollider.center = new Vector3(boxCollider.size.x / 2, boxCollider.size.y / 2);

    }

    Reward _reward;
    List<Card> _cards;
    CardIcon _currentSelectedIcon;
    List<CardIcon> _iconObjects;
    List<CardIcon> _subIconObjects;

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

        foreach (int id in reward.chooseOneMonster)
        {
            // Each card takes the reward's isIngredient flag and is drawn at 90% scale.
            CardIcon icon = CardIcon.Create(new Card(id, 1, 1, 0, 0, 0, 0, _reward.isIngredient ? true : false, 0), null);
            icon.cardIconSpriteView.SetMonster(icon.monsterSpriteName,icon.MainWorkSetName);
            icon.transform.localScale = Vector3.one * 0.9f;
            _iconObjects.Add(icon);
            SetIcon(icon, id);
        }

        _panel.SetMultipleIcons(_iconObjects);
    }

    void SetSelectedIcon(CardIcon icon)
    {
        if (_currentSelectedIcon != null)
        {
            _currentSelectedIcon.shinningBorder.SetActive(false);
        }
        _currentSelectedIcon = icon;
        _currentSelectedIcon.shinningBorder.SetActive(true);
        _reward.rewardValue = _currentSelectedIcon.card.monsterId;
        selectEffect.transform.localScale = _currentSelectedIcon.transform.localScale;
        selectEffect.transform.localPosition = _currentSelectedIcon.transform.localPosition;

        Game.runtimeData.selectedRewardMonsterTapped = true;
        PopUpDialog.ModifyButton(0, false);

        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
    }

    private void SetIcon(CardIcon icon, int monsterId)
    {
        icon.CleanEvents();
        icon.passThrough = false;
        icon.enableHover = true;
        icon.onTap += () =>
        {
            SetSelectedIcon(icon);
        };

        if (_showNew)
        {
            // Only monsters missing from collectedMonsterIds get the marker. It is parented to the
            // icon, so it moves and is destroyed along with it.
            if (!Game.runtimeData.user.collectedMonsterIds.Contains(monsterId))
            {
                GameObject obj_new = new GameObject();
                obj_new.name = "iconNew";
                obj_new.AddComponent<tk2dSprite>().SetSprite(newIconCollection, "iconNew");
                obj_new.gameObject.transform.SetParent(icon.gameObject.transform);
                obj_new.gameObject.transform.localPosition = new Vector3(0, 0, -10);
            }
        }
    }
}
