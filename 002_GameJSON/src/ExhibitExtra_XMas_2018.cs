/*
 * Builds the 2018 Christmas bingo board like the 2017 one, with 85-unit spacing and no line lights
 * or shake effect. SetUp moves the exhibit to z = -250 and flattens the border's z. It lays out
 * and registers the 25 items and marks guild-collected ones. AllCollectedObject is shown only when
 * every cell is completed, and every item is finally rescaled to 0.2. The other overrides forward
 * the tap callback and alpha to all items, so SetUp must run before them.
 */
using static Game;
using System.Collections.Generic;
using UnityEngine;

public class ExhibitExtra_XMas_2018 : ExhibitExtra_Prefab
{
    public tk2dSpriteCollectionData SpriteCollectionData;
    public Dictionary<int, ExhibitExtra_XMas_2018_Item> dictOfItem;
    private Vector3 NextItemPos;
    private Vector3 ItemInitialPos = new Vector3(-168, -58, 222);
    private Vector3 ItemScale = new Vector3(0.22f, 0.22f, 0.22f);
    private Vector3 IconScale = new Vector3(0.22f, 0.22f, 0.22f);

    const float ItemSize = 85;
    private const int ROW = 5;
    private const int COL = 5;

    private const int Row = 5;

    public GameObject AllCollectedObject;
    public GameObject UnCollectedObject;

    public ExhibitExtra_XMas_2018_Item[,] bingoItems = new ExhibitExtra_XMas_2018_Item[5, 5];

    public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, -250);
        // Only the border's z changes; its x and y are kept.
        this.topLowBorder.transform.localPosition = new Vector3(this.topLowBorder.transform.localPosition.x, this.topLowBorder.transform.localPosition.y, 0);
        dictOfItem = new Dictionary<int, ExhibitExtra_XMas_2018_Item>();
        NextItemPos = ItemInitialPos;

        // Items are placed row by row from ItemInitialPos in 85-unit steps; item index 6 goes to
        // bingoItems[1, 1] at (-83, -143).
        int c = 1;
        int r = 0;

        for (int i = 0; i < data.items_id.Length; i++)
        {
            ExhibitExtra_XMas_2018_Item item = ResourcesManager.PrefabLoader.Load<ExhibitExtra_XMas_2018_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_XMas_2018_Item_Prefab, this.gameObject.transform);
            // The three data arrays are read in parallel, and Add throws on a repeated item id.
            item.SetItem(data.items_id[i], data.bingoIcon_id[i], data.bingoCompleted[i], itemsCollectedByGuild);

            item.transform.localPosition = NextItemPos;
            item.SetScale(ItemScale);
            dictOfItem.Add(item.ItemId, item);

            bingoItems[r, c - 1] = item;

            if (c % 5 == 0)
            {
                NextItemPos.y -= ItemSize;
                NextItemPos.x = this.ItemInitialPos.x;
                c = 1;
                r++;
            }
            else
            {
                NextItemPos.x += ItemSize;
                c++;
            }
        }

        for (int i = 0; i < itemsCollectedByGuild.Count; i++)
        {
            // Throws if a collected id is not one of the board's items.
            dictOfItem[itemsCollectedByGuild[i].itemId].SetItemClaimStatus();
        }

        bool diagonalLeft = true;
        bool diagonalRight = true;

        bool[] isAllCompletes = new bool[5];
        for (int i = 0; i < isAllCompletes.Length; i++)
        {
            isAllCompletes[i] = true;
        }

        int j = 0;
        for (int i = 0; i < 5; i++)
        {
            bool hLight = true;
            for (int k = 0; k < 5; k++)
            {
                if (i == k)
                {
                    if (!bingoItems[i, k].BingoCompleted)
                    {
                        diagonalLeft = false;
                    }
                }

                if (i == j && k == 4 - j)
                {
                    if (!bingoItems[i, k].BingoCompleted)
                    {
                        diagonalRight = false;
                    }
                }

                if (!bingoItems[i, k].BingoCompleted)
                {
                    hLight = false;
                    isAllCompletes[k] = false;
                }
            }
            j++;
        }

        // Any incomplete cell clears the flag. The break only ends that row's scan, and since the
        // flag never turns true again, the result is the same.
        bool isCompleteAll = true;
        for (int i = 0; i < 5; i++)
        {
            for (int k = 0; k < 5; k++)
            {
                if (!bingoItems[i, k].BingoCompleted)
                {
                    isCompleteAll = false;
                    break;
                }
            }
        }

        this.AllCollectedObject.SetActive(isCompleteAll);
        UnCollectedObject.SetActive(!AllCollectedObject.activeSelf);

        // Runs after layout, so 0.2 replaces whatever SetScale applied. Items are found by their
        // data id, which must match the ItemId they were registered under.
        for (int i = 0; i < data.items_id.Length; i++)
        {
            dictOfItem[data.items_id[i]].gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
    }

    private void OnItemClicked(int itemIDClicked)
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
    }

    public override tk2dSpriteCollectionData GetSpriteCollecionData(int item_id)
    {
        return this.SpriteCollectionData;
    }

    public override void ItemTouch(int item_id)
    {

    }


    public override void SetOnTouchAction(System.Action<List<GuildShowRoomItem>, int> onTap)
    {
        if (dictOfItem.Count > 0)
        {
            foreach (KeyValuePair<int, ExhibitExtra_XMas_2018_Item> item in dictOfItem)
            {
                item.Value.SetOnTapAction(onTap);
            }
        }
    }

    public override string GetSpriteName(int iconId)
    {
        // iconId 3 gives "ICON_3_B".
        return "ICON_" + iconId + "_B";
    }

    public override Vector2 GetSpriteOffset(int item_id)
    {
        return Vector2.zero;
    }

    public override Vector2 GetSpriteScale(int item_id)
    {
        // Narrowed to a Vector2, dropping z.
        return this.IconScale;
    }

    public override bool OverRideExhibitItem()
    {
        return true;
    }

    /// <summary>
    /// isFadeOut is ignored here.
    /// </summary>
    public override void SetComponentAlpha(float alpha, bool isFadeOut)
    {
        foreach (KeyValuePair<int, ExhibitExtra_XMas_2018_Item> item in this.dictOfItem)
        {
            item.Value.SetAlpha(alpha);
        }
    }

    public void FixedUpdate()
    {

    }

    public override void FadeComplete() { }

    public override void SetFocus(bool isFocus) { }
    public override void OnEnter() { }

    public override void OnExit() { }
}
