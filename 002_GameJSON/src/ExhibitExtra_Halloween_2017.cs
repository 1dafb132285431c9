/*
 * Builds a 5 by 5 bingo board of exhibit items, marks the ones the guild has collected, and lights
 * the bingo light for each fully completed row, column and diagonal. SetUp must run first, because
 * it creates dictOfItem and the bingoItems entries that SetOnTouchAction and SetComponentAlpha
 * walk. OnExit clears candies from every spawner.
 */
using Debug = UnityEngine.Debug;
using System;
using System.Collections.Generic;
using System.Linq;
using static Game;
using UnityEngine;

public class ExhibitExtra_Halloween_2017 : ExhibitExtra_Prefab
{
	public tk2dSpriteCollectionData SpriteCollectionData;

	private Vector3 ItemInitialPos = new Vector3(-181.4746f, -156.9395f, -39f);

	private Vector3 ItemScale = new Vector3(0.23f, 0.23f, 0.23f);

	private Vector3 IconScale = new Vector3(0.23f, 0.23f, 0.23f);

	private const float ItemSize = 90f;

	private const int Row = 5;

	public Dictionary<int, ExhibitExtra_Halloween_2017_Item> dictOfItem;

	private Vector3 NextItemPos;

	public ExhibitExtra_Halloween_2017_Item[,] bingoItems = new ExhibitExtra_Halloween_2017_Item[5, 5];

	public List<GameObject> BingoHorizontalLights;

	public List<GameObject> BingoVerticalLights;

	public GameObject BingoDiagonalLightLeft;

	public GameObject BingoDiagonalLightRight;

	public GameObject AllCollectedObject;

	public GameObject UnCollectedObject;

	public List<GameObject> ObjectsActivateOnColumnDone;

	public List<GameObject> ObjectsDeactivateOnColumnDone;

	public List<Halloween_2017_CandySpawner> CandySpawners;

	public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> itemsCollectedByGuild)
	{
		// Each SetUp call moves topLowBorder down another 14 units.
		topLowBorder.transform.localPosition = new Vector3(topLowBorder.transform.localPosition.x, topLowBorder.transform.localPosition.y - 14 ,topLowBorder.transform.localPosition.z);
		dictOfItem = new Dictionary<int, ExhibitExtra_Halloween_2017_Item>();
		NextItemPos = ItemInitialPos;
		int row = 1;
		int column = 0;
		for (int i = 0; i < data.items_id.Length; i++)
		{
			ExhibitExtra_Halloween_2017_Item item = ResourcesManager.PrefabLoader.Load<ExhibitExtra_Halloween_2017_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_Halloween_2017_Item_Prefab, base.gameObject.transform);
			item.SetItem(data.items_id[i], data.bingoIcon_id[i], data.bingoCompleted[i], itemsCollectedByGuild);

			item.gameObject.transform.localPosition = NextItemPos;
			item.SetScale(ItemScale);
			// Add throws on a duplicate item id.
			dictOfItem.Add(item.ItemId, item);

			// Here "row" is the slot within a line and "column" is the line, so the first index is
			// the line. Item 4 fills [0,4], then the position wraps 90 units down and item 5 fills
			// [1,0]. More than 25 items overflow the array and throw.
			bingoItems[column, row - 1] = item;

			if (row % 5 == 0)
			{
				NextItemPos.y -= ItemSize;
				NextItemPos.x = ItemInitialPos.x;
				row = 1;
				column++;
			}
			else
			{
				NextItemPos.x += ItemSize;
				row++;
			}
		}

		//Set Claimed items
		for (int i = 0; i < itemsCollectedByGuild.Count; i++)
		{
			// The indexer throws if a collected item id was not laid out above.
			dictOfItem[itemsCollectedByGuild[i].itemId].SetItemClaimStatus(); 
		}

		bool isBingoDiagLeft = true;
		bool isBingoDiagRight = true;

		bool[] isBingoVertical = new bool[5];

		for(int i = 0; i < isBingoVertical.Length; i++)
		{
			isBingoVertical[i] = true;
		}

		// rowIndex always equals rowCount, so the check below picks the anti-diagonal cell
		// [r,4-r].
		int rowIndex = 0;

		// Expects all 25 cells to be filled, since a null cell fails at BingoCompleted. Any
		// incomplete cell clears both its line's flag and its column's flag.
		for (int rowCount = 0; rowCount < 5; rowCount++)
		{
			bool isBingoHorizontal = true;
			for(int columnCount = 0; columnCount < 5; columnCount++)
			{
				if(rowCount == columnCount)
				{
					if(!bingoItems[rowCount,columnCount].BingoCompleted)
					{
						isBingoDiagLeft = false;
					}
				}

				if(rowCount == rowIndex && columnCount == 4 - rowIndex)
				{
					if(!bingoItems[rowCount,columnCount].BingoCompleted)
					{
						isBingoDiagRight = false;
					}
				}

				if(!bingoItems[rowCount,columnCount].BingoCompleted)
				{
					isBingoHorizontal = false;

					//vertical also is false here
					isBingoVertical[columnCount] = false;
				}
			}

			rowIndex++;

			BingoHorizontalLights[rowCount].SetActive(isBingoHorizontal);
		}

		for(int i=0; i < isBingoVertical.Length; i++)
		{
			BingoVerticalLights[i].SetActive(isBingoVertical[i]);

			ObjectsActivateOnColumnDone[i].SetActive(isBingoVertical[i]);
			ObjectsDeactivateOnColumnDone[i].SetActive(!isBingoVertical[i]);
		}

		BingoDiagonalLightLeft.SetActive(isBingoDiagLeft);
		BingoDiagonalLightRight.SetActive(isBingoDiagRight);

		//All Collected
		AllCollectedObject.SetActive(BingoDiagonalLightLeft.activeSelf && BingoDiagonalLightRight.activeSelf && BingoHorizontalLights.All((GameObject l) => l.activeSelf) && BingoVerticalLights.All((GameObject l) => l.activeSelf));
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

	public override void SetOnTouchAction(Action<List<GuildShowRoomItem>, int> onTap)
	{
		// dictOfItem is created in SetUp, so this must follow it; every laid-out item gets the
		// same callback.
		if (dictOfItem.Count > 0)
		{
			foreach (KeyValuePair<int, ExhibitExtra_Halloween_2017_Item> item in dictOfItem)
			{
				item.Value.SetOnTapAction(onTap);
			}
		}
	}

	public override string GetSpriteName(int iconId)
	{
		// Icon id 3 gives "ICON_3_B".
		return "ICON_" + iconId + "_B";
	}

	public override Vector2 GetSpriteOffset(int item_id)
	{
		return Vector2.zero;
	}

	public override Vector2 GetSpriteScale(int item_id)
	{
		// The Vector3 converts to Vector2 by dropping z, giving (0.23, 0.23).
		return IconScale;
	}

	public override bool OverRideExhibitItem()
	{
		return true;
	}

	public override void SetComponentAlpha(float alpha, bool isFadeOut)
	{
		// isFadeOut is not used; every item gets the same alpha.
		foreach (KeyValuePair<int, ExhibitExtra_Halloween_2017_Item> item in dictOfItem)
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
		CandySpawners.ForEach(s => s.DestoryCandies());
	}
}
