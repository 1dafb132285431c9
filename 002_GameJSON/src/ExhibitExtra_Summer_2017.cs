/*
 * Builds a 5 by 5 bingo board of item prefabs from the board data, marks collected items, and
 * lights a marker for each completed row, column and diagonal. Items are indexed by item id in
 * dictOfItem, used for claim marking, tap wiring and alpha, and by row and column in bingoItems,
 * used to test the twelve lines. The all-collected object appears only when every line marker is
 * lit. SetUp must run before SetOnTouchAction and SetComponentAlpha, which read dictOfItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;
using static Game;

public class ExhibitExtra_Summer_2017 : ExhibitExtra_Prefab
{
    public tk2dSpriteCollectionData SpriteCollectionData;
    public Dictionary<int, ExhibitExtra_Summer2017_Item> dictOfItem;

    private const float ItemSize = 99f;
    private const int Row = 5;

    private Vector3 ItemInitialPos = new Vector3(-200f, -162f, -2);
    private Vector3 ItemScale = new Vector3(0.38f, 0.38f, 0.38f);
    private Vector3 IconScale = new Vector3(0.38f, 0.38f, 0.38f);

    private Vector3 NextItemPos;

    public ExhibitExtra_Summer2017_Item[,] bingoItems = new ExhibitExtra_Summer2017_Item[5, 5];

    public List<GameObject> BingoHorizontalLights;
    public List<GameObject> BingoVerticalLights;
    public GameObject BingoDiagonalLightLeft;
    public GameObject BingoDiagonalLightRight;

    public GameObject AllCollectedObject;

    public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        // The shift is relative, so each SetUp call lowers the inherited border by another 180
        // units.
        topLowBorder.transform.localPosition = new Vector3(
            topLowBorder.transform.localPosition.x,
            topLowBorder.transform.localPosition.y - 180,
            topLowBorder.transform.localPosition.z);

        dictOfItem = new Dictionary<int, ExhibitExtra_Summer2017_Item>();
        NextItemPos = ItemInitialPos;

        int x, y;
        x = 1;
        y = 0;

        // data.items_id needs exactly 25 entries, with bingoIcon_id and bingoCompleted at least as
        // long; more throw at bingoItems[5, 0] and fewer leave null cells the line check reads.
        for (int idx = 0; idx < data.items_id.Length; idx++)
        {
            ExhibitExtra_Summer2017_Item item =
                ResourcesManager.PrefabLoader.Load<ExhibitExtra_Summer2017_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_Summer_2017_Item_Prefab, gameObject.transform);
            item.SetItem(data.items_id[idx], data.bingoIcon_id[idx], data.bingoCompleted[idx], itemsCollectedByGuild);
            item.gameObject.transform.localPosition = NextItemPos;
            item.SetScale(ItemScale);
            dictOfItem.Add(item.ItemId, item);

            // Cells step 99 units right, then wrap to a new row 99 units lower: item 0 at (-200,
            // -162), item 4 at x 196, item 5 at (-200, -261).
            bingoItems[y, x - 1] = item;

            if (x % Row == 0)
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
            // Each collected id must be on the board, or the indexer throws KeyNotFoundException.
            dictOfItem[itemsCollectedByGuild[idx].itemId].SetItemClaimStatus();
        }

        bool d1 = true;
        bool d2 = true;

        bool[] isVerticalLinesDone = new bool[5];
        for (int i = 0; i < isVerticalLinesDone.Length; i++)
        {
            isVerticalLinesDone[i] = true;
        }

        int d2_index = 0;

        // One pass over all cells: an incomplete cell clears its row flag and its column flag, and
        // clears d1 on the main diagonal or d2 on the other diagonal. d2_index always equals r, so
        // the second diagonal is c = 4 - r, e.g. row 1 column 3.
        for (int r = 0; r < 5; r++)
        {
            bool isHorizontalLineDone = true;
            for (int c = 0; c < 5; c++)
            {
                if (r == c && !bingoItems[r, c].BingoCompleted)
                {
                    d1 = false;
                }
                if (r == d2_index && c == 4 - d2_index && !bingoItems[r, c].BingoCompleted)
                {
                    d2 = false;
                }
                if (!bingoItems[r, c].BingoCompleted)
                {
                    isHorizontalLineDone = false;
                    isVerticalLinesDone[c] = false;
                }
            }

            d2_index++;
            // BingoHorizontalLights and BingoVerticalLights each need at least five entries.
            BingoHorizontalLights[r].SetActive(isHorizontalLineDone);
        }

        for (int i = 0; i < isVerticalLinesDone.Length; i++)
        {
            BingoVerticalLights[i].SetActive(isVerticalLinesDone[i]);
        }

        BingoDiagonalLightLeft.SetActive(d1);
        BingoDiagonalLightRight.SetActive(d2);
        // activeSelf reads the states just set, so this is true only when all rows, columns and
        // both diagonals are complete.
        AllCollectedObject.SetActive(BingoDiagonalLightLeft.activeSelf && BingoDiagonalLightRight.activeSelf && BingoHorizontalLights.All(l => l.activeSelf) && BingoVerticalLights.All(l => l.activeSelf));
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

    public void FixedUpdate()
    {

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
