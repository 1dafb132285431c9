/*
 * Builds a 5 by 5 bingo board of item prefabs from the board data, marks the ones the guild has
 * collected, and shows one of two objects depending on whether every cell reports BingoCompleted.
 * Items are kept by item id in dictOfItem, for claim marking, tap wiring and alpha, and by row and
 * column in bingoItems, for the completion check. SetUp must run before SetOnTouchAction and
 * SetComponentAlpha, which read dictOfItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TOS;
using static Game;

public class ExhibitExtra_Summer2018 : ExhibitExtra_Prefab
{
    public tk2dSpriteCollectionData SpriteCollectionData;
    public Dictionary<int, ExhibitExtra_Summer2018_Item> dictOfItem;

    /// <summary>
    /// Spacing between cell centres in both x and y.
    /// </summary>
    private const float ItemSize = 88.5f;
    private const int ROW = 5;
    private const int COL = 5;

    private Vector3 ItemInitialPos = new Vector3(-166f, -175f, -40);
    private Vector3 ItemScale = new Vector3(0.22f, 0.22f, 0.22f);
    private Vector3 IconScale = new Vector3(0.22f, 0.22f, 0.22f);

    private Vector3 NextItemPos;

    public ExhibitExtra_Summer2018_Item[,] bingoItems = new ExhibitExtra_Summer2018_Item[5, 5];

    public GameObject AllCollectedObject;
    public GameObject UnCollectedObject;

    private bool allCompleted = true;

    /// <summary>
    /// data.items_id needs exactly 25 entries, with bingoIcon_id and bingoCompleted at least as
    /// long: a 26th lands on row 5 and throws IndexOutOfRangeException, and fewer leave null cells
    /// that the completion loop reads. Duplicate item ids make Add throw.
    /// </summary>
    public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        dictOfItem = new Dictionary<int, ExhibitExtra_Summer2018_Item>();
        NextItemPos = ItemInitialPos;

        int x, y;
        x = 1;
        y = 0;

        for (int idx = 0; idx < data.items_id.Length; idx++)
        {
            ExhibitExtra_Summer2018_Item item =
                ResourcesManager.PrefabLoader.Load<ExhibitExtra_Summer2018_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_Summer_2018_Item_Prefab, gameObject.transform);
            item.SetItem(data.items_id[idx], data.bingoIcon_id[idx], data.bingoCompleted[idx], itemsCollectedByGuild);
            item.gameObject.transform.localPosition = NextItemPos;
            item.SetScale(ItemScale);
            dictOfItem.Add(item.ItemId, item);

            // x is a 1-based column counter; every fifth item starts a new row. Item 0 sits at
            // (-166, -175), item 4 at x 188, and item 5 back at x -166, y -263.5.
            bingoItems[y, x - 1] = item;

            if (x % 5 == 0)
            {
                NextItemPos.y = NextItemPos.y - ItemSize;
                NextItemPos.x = ItemInitialPos.x;
                x = 1;
                y++;
            }
            else
            {
                NextItemPos.x = NextItemPos.x + ItemSize;
                x++;
            }
        }

        // Loop thru data of all collected items
        for (int idx = 0; idx < itemsCollectedByGuild.Count; idx++)
        {
            // Each collected id must be on the board; an id not in dictOfItem makes the indexer
            // throw KeyNotFoundException.
            dictOfItem[itemsCollectedByGuild[idx].itemId].SetItemClaimStatus();
        }

        // The break leaves only the current row; one incomplete cell is enough to clear
        // allCompleted.
        for (int r = 0; r < 5; r++)
        {
            for (int c = 0; c < 5; c++)
            {
                if (!bingoItems[r, c].BingoCompleted)
                {
                    allCompleted = false;
                    break;
                }
            }
        }

        AllCollectedObject.SetActive(allCompleted);
        UnCollectedObject.SetActive(!allCompleted);
    }

    private void OnItemClicked(int itemIDClicked)
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
    }

    public override tk2dSpriteCollectionData GetSpriteCollecionData(int item_id)
    {
        return SpriteCollectionData;
    }

    public override void ItemTouch(int item_id)
    {
    }

    /// <summary>
    /// Every board item gets the same tap callback.
    /// </summary>
    public override void SetOnTouchAction(Action<List<GuildShowRoomItem>, int> onTap)
    {
        if (dictOfItem.Count > 0)
        {
            foreach (var pair in dictOfItem)
            {
                pair.Value.SetOnTapAction(onTap);
            }
        }
    }

    /// <summary>
    /// Builds the name from the icon id, e.g. 1234 gives "ICON_1234_B".
    /// </summary>
    public override string GetSpriteName(int iconId)
    {
        return "ICON_" + iconId + "_B";
    }

    public override Vector2 GetSpriteOffset(int item_id)
    {
        return Vector2.zero;
    }

    public override Vector2 GetSpriteScale(int item_id)
    {
        return IconScale;
    }

    public override bool OverRideExhibitItem()
    {
        return true;
    }

    public override void SetComponentAlpha(float alpha, bool isFadeOut)
    {
        foreach (var item in dictOfItem)
        {
            item.Value.SetAlpha(alpha);
        }
    }

    public override void FadeComplete()
    {
    }

    public override void SetFocus(bool isFocus)
    {
    }

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }
}
