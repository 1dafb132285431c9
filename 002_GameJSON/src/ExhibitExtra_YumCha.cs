/*
 * Builds a 5×5 bingo board from exhibit data. SetUp loads one item prefab per id, places the items
 * in rows of five and records them by id and by grid cell. It then marks the items the guild has
 * collected. It then lights each row, column and diagonal whose five cells all report
 * BingoCompleted, and shows either the all-collected object or the uncollected one. The remaining
 * overrides supply sprite data, names and scale to callers, and pass tap callbacks and alpha to
 * the items, so they need SetUp to have run first.
 */
using UnityEngine;
using static Game;
using System.Collections.Generic;
using System;
using System.Linq;

public class ExhibitExtra_YumCha : ExhibitExtra_Prefab 
{
    public tk2dSpriteCollectionData SpriteCollectionData;
    public Dictionary<int, ExhibitExtra_YumCha_Item> dictOfItem;
    
    /// <summary>
    /// Distance between neighbouring cells, in local units, used for both x and y steps.
    /// </summary>
    private const float ItemSize = 85f;
    private const int Row = 5;

    private Vector3 NextItemPos;
    /// <summary>
    /// Position of the top-left cell; rows go down from here by ItemSize.
    /// </summary>
    private Vector3 ItemInitialPos = new Vector3(-171.5f, -92f, -39f);
    private Vector3 ItemScale = new Vector3(0.22f, 0.22f, 0.22f);
    private Vector3 IconScale = new Vector3(0.22f, 0.22f, 0.22f);

    public List<GameObject> BingoHorizontalLights;
    public List<GameObject> BingoVerticalLights;
    public GameObject BingoDiagonalLightLeft;
    public GameObject BingoDiagonalLightRight;
    public GameObject AllCollectedObject;
    public GameObject UnCollectedObject;

    /// <summary>
    /// Indexed [row, column]. The line checks read all 25 cells, so data must give exactly 25
    /// items: fewer leaves null cells, and more pushes row to 5 and goes out of range.
    /// </summary>
    public ExhibitExtra_YumCha_Item[,] bingoItems = new ExhibitExtra_YumCha_Item[5,5];
    public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        // Places the board 250 units toward the camera (negative z) in local space.
        gameObject.transform.localPosition = new Vector3(0,0, -250);

        dictOfItem = new Dictionary<int, ExhibitExtra_YumCha_Item>();
        NextItemPos = ItemInitialPos;

        // column counts from 1 so that column % 5 == 0 marks the fifth cell of a row. For example,
        // i = 4 has column 5, is stored at [0,4], and moves the next position down 85 with x
        // reset.
        int column = 1;
        int row = 0;
        for (int i = 0; i < data.items_id.Length; i++)
        {
            ExhibitExtra_YumCha_Item item = ResourcesManager.PrefabLoader.Load<ExhibitExtra_YumCha_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_YumCha_Item_Prefab, gameObject.transform);
            item.SetItem(data.items_id[i], data.bingoIcon_id[i], data.bingoCompleted[i], itemsCollectedByGuild);
            item.gameObject.transform.localPosition = NextItemPos;
            item.SetScale(ItemScale);
            // Add throws on a duplicate ItemId, so item ids must be unique.
            dictOfItem.Add(item.ItemId, item);

            bingoItems[row, column - 1] = item;

            if (column % 5 == 0)
            {
                NextItemPos.y -= ItemSize;
                NextItemPos.x = ItemInitialPos.x;
                column = 1;
                ++row;
            }
            else
            {
                NextItemPos.x = NextItemPos.x + ItemSize;
                column = column + 1;     
            }
        }

        for (int i = 0; i < itemsCollectedByGuild.Count; i++)
        {
            // Each collected itemId must be on this board, or the dictionary lookup throws
            // KeyNotFoundException.
            dictOfItem[itemsCollectedByGuild[i].itemId].SetItemClaimStatus();
        }

        bool isDiagonal_Left_Complete = true;
        bool isDiagonal_Right_Complete = true;
        bool[] isVerticals_Complete = new bool[Row] { true, true, true, true, true };
        // diagonalCount equals i in every pass, so this tests k == 4 - i, the cells (0,4), (1,3),
        // (2,2), (3,1) and (4,0).
        int diagonalCount = 0;
        for (int i = 0; i < Row; i++)
        {
            bool isHorizontal_Complete = true;
            for (int k = 0; k < Row; k++)
            {
                if (i == k && !bingoItems[i, k].BingoCompleted)
                {
                    isDiagonal_Left_Complete = false;
                }
                if (i == diagonalCount && k == Row - 1 - diagonalCount && !bingoItems[i, k].BingoCompleted)
                {
                    isDiagonal_Right_Complete = false;
                }
                if (!bingoItems[i, k].BingoCompleted)
                {
                    isHorizontal_Complete = false;
                    isVerticals_Complete[k] = false;
                }
            }
            ++diagonalCount;
            BingoHorizontalLights[i].SetActive(isHorizontal_Complete);
        }

        for (int i = 0; i < isVerticals_Complete.Length; i++)
        {
            BingoVerticalLights[i].SetActive(isVerticals_Complete[i]);
        }
        BingoDiagonalLightLeft.SetActive(isDiagonal_Left_Complete);
        BingoDiagonalLightRight.SetActive(isDiagonal_Right_Complete);

        // Lit lines are all twelve only when every one of the 25 cells has BingoCompleted, because
        // five full rows already cover the board.
        AllCollectedObject.SetActive(BingoDiagonalLightLeft.activeSelf && BingoDiagonalLightRight.activeSelf &&
            BingoHorizontalLights.All(l => l.activeSelf) && BingoVerticalLights.All(l => l.activeSelf));

        UnCollectedObject.SetActive(!AllCollectedObject.activeSelf);
    }

    void OnItemClicked(int itemIDClicked)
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
    /// dictOfItem is created in SetUp, so calling this earlier dereferences null.
    /// </summary>
    public override void SetOnTouchAction(Action<List<GuildShowRoomItem>, int> onTap)
    {
        if (dictOfItem.Count > 0)
        {
            foreach (KeyValuePair<int, ExhibitExtra_YumCha_Item> item in dictOfItem)
            { 
                item.Value.SetOnTapAction(onTap);
            }
        }
    }

    /// <summary>
    /// For example, iconId 12 gives "ICON_12_B".
    /// </summary>
    public override string GetSpriteName(int iconId)
    {
        return "ICON_" + iconId + "_B";
    }

    public override Vector2 GetSpriteOffset(int item_id)
    {
        return Vector2.zero;
    }

    /// <summary>
    /// The Vector3 is converted to a Vector2, which drops the z component.
    /// </summary>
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
        // isFadeOut does not affect the result; the same alpha goes to every item.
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
