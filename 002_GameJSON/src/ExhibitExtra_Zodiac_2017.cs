/*
 * Builds a 5×5 bingo board. SetUp creates one item prefab per entry in data, spaced 90 units
 * apart, and keeps each item in a dictionary by id and in a grid by cell. It then marks
 * guild-collected items and lights the indicator for each row, column and diagonal whose cells all
 * have BingoCompleted. AllCollectedObject is shown only when every indicator is lit; no
 * uncollected counterpart is toggled. The other overrides return the sprite collection, name
 * pattern and icon scale, and pass taps and alpha through to the items, which SetUp must already
 * have created.
 */
using UnityEngine;
using static Game;
using System.Collections.Generic;
using System;
using System.Linq;

public class ExhibitExtra_Zodiac_2017 : ExhibitExtra_Prefab 
{
    public tk2dSpriteCollectionData SpriteCollectionData;
    public Dictionary<int, ExhibitExtra_Zodiac_2017_Item> dictOfItem;
    
    private const float ItemSize = 90f;
    private const int Row = 5;

    private Vector3 NextItemPos;
    /// <summary>
    /// Top-left cell position; the board grows rightward and downward from here.
    /// </summary>
    private Vector3 ItemInitialPos = new Vector3(-167.5957f, -202.0244f, -2f);
    private Vector3 ItemScale = new Vector3(0.34f, 0.34f, 0.34f);
    private Vector3 IconScale = new Vector3(0.34f, 0.34f, 0.34f);

	public List<GameObject> BingoHorizontalLights;
	public List<GameObject> BingoVerticalLights;
	public GameObject BingoDiagonalLightLeft;
	public GameObject BingoDiagonalLightRight;
	public GameObject AllCollectedObject;

	/// <summary>
	/// Filled as [row, column]. data must hold exactly 25 items: fewer leaves nulls for the checks
	/// below, and more overruns the row index.
	/// </summary>
	public ExhibitExtra_Zodiac_2017_Item[,] bingoItems = new ExhibitExtra_Zodiac_2017_Item[5,5];
	public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        dictOfItem = new Dictionary<int, ExhibitExtra_Zodiac_2017_Item>();
        NextItemPos = ItemInitialPos;

        int column = 1;
        int row = 0;
        // items_id drives the loop, so bingoIcon_id and bingoCompleted must be at least as long as
        // it.
        for (int i = 0; i < data.items_id.Length; i++)
        {
            ExhibitExtra_Zodiac_2017_Item item = ResourcesManager.PrefabLoader.Load<ExhibitExtra_Zodiac_2017_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_Zodiac_2017_Item_Prefab, gameObject.transform);
            item.SetItem(data.items_id[i], data.bingoIcon_id[i], data.bingoCompleted[i], itemsCollectedByGuild);
            item.gameObject.transform.localPosition = NextItemPos;
            item.SetScale(ItemScale);
            dictOfItem.Add(item.ItemId, item);

			bingoItems[row, column - 1] = item;

            // The fifth cell ends a row. For example, i = 4 goes to [0,4], after which the next
            // position moves to y -292.0244 with x back at -167.5957, and i = 5 starts row 1.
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
            // A collected id that is not on this board makes the lookup throw.
            dictOfItem[itemsCollectedByGuild[i].itemId].SetItemClaimStatus();
        }

		bool isDiagonal_Left_Complete = true;
		bool isDiagonal_Right_Complete = true;
		bool[] isVerticals_Complete = new bool[5]{true, true, true, true, true};
		int diagonalCount = 0;
		for(int i = 0; i < Row; i++)
		{
			bool isHorizontal_Complete = true;
			for (int k = 0; k < Row; k++)
			{
				if (i == k && !bingoItems [i, k].BingoCompleted) 
				{
					isDiagonal_Left_Complete = false;
				}
				// diagonalCount tracks i, so this picks cell (i, 4 - i). Row 2 checks (2,2), the
				// centre cell that both diagonals share.
				if (i == diagonalCount && k == Row - 1 - diagonalCount && !bingoItems [i, k].BingoCompleted)
				{
					isDiagonal_Right_Complete = false;
				}
				if (!bingoItems [i, k].BingoCompleted) 
				{
					isHorizontal_Complete = false;
					isVerticals_Complete [k] = false;;
				}
			}
			++diagonalCount;
			BingoHorizontalLights [i].SetActive (isHorizontal_Complete);
		}

		for (int i = 0; i < isVerticals_Complete.Length; i++)
		{
			BingoVerticalLights [i].SetActive (isVerticals_Complete[i]);
		}
		BingoDiagonalLightLeft.SetActive (isDiagonal_Left_Complete);
		BingoDiagonalLightRight.SetActive (isDiagonal_Right_Complete);

		// Because all rows lit already means every cell is complete, this is true exactly when the
		// whole board is complete.
		AllCollectedObject.SetActive(BingoDiagonalLightLeft.activeSelf && BingoDiagonalLightRight.activeSelf &&
			BingoHorizontalLights.All(l=>l.activeSelf) && BingoVerticalLights.All(l=>l.activeSelf));
	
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
    /// Needs dictOfItem, which exists only after SetUp; each item receives the same callback.
    /// </summary>
    public override void SetOnTouchAction(Action<List<GuildShowRoomItem>, int> onTap)
    {
        if (dictOfItem.Count > 0)
        {
            foreach (KeyValuePair<int, ExhibitExtra_Zodiac_2017_Item> item in dictOfItem)
            { 
                item.Value.SetOnTapAction(onTap);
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

    /// <summary>
    /// Converted to Vector2, so only the x and y of 0.34 are returned.
    /// </summary>
    public override Vector2 GetSpriteScale(int item_id)
    {
        return IconScale;
    }

    public override bool OverRideExhibitItem()
    {
        return true;
    }

    /// <summary>
    /// isFadeOut is ignored, and every item gets the same alpha.
    /// </summary>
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
