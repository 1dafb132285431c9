/*
 * Builds a 5x5 bingo board for the 2018 exhibit. SetUp loads one item prefab per id in data, lays
 * the items out row by row, and records each by id and by grid cell. It then marks guild-collected
 * items as claimed and checks each row, column and diagonal for BingoCompleted cells. For every
 * fully completed line it turns the matching light on, and it shows AllCollectedObject only when
 * every line is lit. SetOnTouchAction and SetComponentAlpha walk dictOfItem, so they need SetUp to
 * have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ExhibitExtra_Easter2018 : ExhibitExtra_Prefab
{
	public tk2dSpriteCollectionData SpriteCollectionData;

	public Dictionary<int, ExhibitExtra_Easter2018_Item> dictOfItem;

	private Vector3 ItemInitialPos = new Vector3(-171.5f, -158f, -39f);
	private Vector3 NextItemPos;
	private Vector3 ItemScale = new Vector3(0.22f, 0.22f, 0.22f);
	private Vector3 IconScale = new Vector3(0.22f, 0.22f, 0.22f);
	const float ItemSize = 85f;
	const int Row = 5;

	public List<GameObject> BingoHorizontalLights;
	public List<GameObject> BingoVerticalLights;
	public GameObject BingoDiagonalLightLeft;
	public GameObject BingoDiagonalLightRight;
	public GameObject AllCollectedObject;
	public GameObject UnCollectedObject;

	/// <summary>
	/// Indexed as [row, column]. The bingo check reads all 25 cells, so data must supply exactly 25
	/// ids.
	/// </summary>
	public ExhibitExtra_Easter2018_Item[,] bingoItems = new ExhibitExtra_Easter2018_Item[5,5];

	public override void SetUp(ExhibitBoard_Prefab_Data data, List<Game.GuildShowRoomItem> itemsCollectedByGuild)
	{
		dictOfItem = new Dictionary<int, ExhibitExtra_Easter2018_Item>();

		NextItemPos = ItemInitialPos;

		int counter = 1;
		int row = 0;

		// Layout trace: item 0 sits at x = -171.5, and item 4 at -171.5 + 4*85 = 168.5. The fifth
		// item then moves y from -158 to -243 and resets x for the next row.
		for (int i = 0; i < data.items_id.Length; i++)
		{
			ExhibitExtra_Easter2018_Item item = ResourcesManager.PrefabLoader.Load<ExhibitExtra_Easter2018_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_Easter_2018_Item_Prefab, transform);
			item.SetItem(data.items_id[i], data.bingoIcon_id[i], data.bingoCompleted[i],itemsCollectedByGuild);
			item.gameObject.transform.localPosition = NextItemPos;
			item.SetScale(ItemScale);
			// Dictionary.Add throws if two board items share an ItemId.
			dictOfItem.Add(item.ItemId, item);
			bingoItems[row, counter - 1] = item;
            if (counter % 5 == 0)
			{
				NextItemPos.y -= ItemSize;
				NextItemPos.x = ItemInitialPos.x;
				counter = 1;
				row++;
			}
			else
			{
				NextItemPos.x += ItemSize;
				counter++;
			}
		}

		for(int i = 0; i < itemsCollectedByGuild.Count; i++)
		{
			// The indexer throws if a guild-collected item has no cell on this board.
			dictOfItem[itemsCollectedByGuild[i].itemId].SetItemClaimStatus();
		}

		// bingo check
		bool isLeftDiagonalLightUp = true;
		bool isRightDiagonalLightUp = true;
		bool[] isVerticalCompleted = new bool[5];
		for (int i = 0; i < isVerticalCompleted.Length; i++)
		{
			isVerticalCompleted[i] = true;
		}

		// Within the inner loop, rightDiagonalNum equals i, so the anti-diagonal cells checked are
		// (0,4), (1,3), (2,2), (3,1) and (4,0).
		int rightDiagonalNum = 0;
		for (int i = 0; i < 5; i++) // horizontal
		{
			bool isHorizontalCompleted = true;
			for (int j = 0; j < 5; j++) // column
			{
				// left diagonal
				if (i == j && !bingoItems[i, j].BingoCompleted)
				{
					isLeftDiagonalLightUp = false;
				}
				// right diagonal
				if(i == rightDiagonalNum && j == 4 - rightDiagonalNum && !bingoItems[i, j].BingoCompleted)
				{
					isRightDiagonalLightUp = false;
				}
				// One incomplete cell clears both its row flag and its column flag.
				if (!bingoItems[i, j].BingoCompleted)
				{
					isHorizontalCompleted = false;
					isVerticalCompleted[j] = false;
				}
			}
			rightDiagonalNum++;
			BingoHorizontalLights[i].SetActive(isHorizontalCompleted);
		}

		for (int i = 0; i < isVerticalCompleted.Length; i++)
		{
			BingoVerticalLights[i].SetActive(isVerticalCompleted[i]);
		}

		BingoDiagonalLightLeft.SetActive(isLeftDiagonalLightUp);
		BingoDiagonalLightRight.SetActive(isRightDiagonalLightUp);
		// activeSelf reflects the SetActive calls just made, so this is true only when all 12
		// lines are complete, which means every cell is complete.
		AllCollectedObject.SetActive((BingoDiagonalLightLeft.activeSelf && BingoDiagonalLightRight.activeSelf && BingoHorizontalLights.All(l => l.activeSelf) && BingoVerticalLights.All(l => l.activeSelf)));
		UnCollectedObject.SetActive(!AllCollectedObject.activeSelf);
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

	// assign tapAction
	public override void SetOnTouchAction(Action<List<Game.GuildShowRoomItem>, int> onTap)
	{
		if (dictOfItem.Count > 0)
		{
			foreach (KeyValuePair<int, ExhibitExtra_Easter2018_Item> pairdictOfItem in dictOfItem)
			{
				pairdictOfItem.Value.SetOnTapAction(onTap);
			}
		}
	}

	public override string GetSpriteName(int iconId)
	{
		// Uses the icon's own id, not the item id, to build the sprite name.
		return "ICON_"+iconId+"_B";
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

	/// <summary>
	/// isFadeOut is ignored, and every board item receives the same alpha.
	/// </summary>
	public override void SetComponentAlpha(float alpha, bool isFadeOut)
	{
		foreach (KeyValuePair<int, ExhibitExtra_Easter2018_Item> pairdictOfItem in dictOfItem)
		{
			pairdictOfItem.Value.SetAlpha(alpha);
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
