/*
 * Builds a 5 by 5 bingo board of showroom items for the 2017 Christmas exhibit and lights its
 * completed lines. SetUp loads one item prefab per entry and lays them out row by row. It
 * registers each item in dictOfItem and bingoItems and marks guild-collected ones. It then sets
 * the row, column and diagonal lights and chooses between the all-collected and uncollected
 * objects. While the all-collected object is shown, Update reads device acceleration and replays
 * the snow on a shake. The remaining overrides forward callbacks and alpha to the items, so SetUp
 * must run before them.
 */
using static Game;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExhibitExtra_XMas_2017 : ExhibitExtra_Prefab
{
	public tk2dSpriteCollectionData SpriteCollectionData;
    public Dictionary<int, ExhibitExtra_XMas_2017_Item> dictOfItem;
    private Vector3 NextItemPos;
    private Vector3 ItemInitialPos = new Vector3(-178, -188, -39);
    private Vector3 ItemScale = new Vector3(0.21f, 0.21f, 0.21f);
    private Vector3 IconScale = new Vector3(0.21f, 0.21f, 0.21f);
  
    const float ItemSize = 88;
    private const int Row = 5;
    
    public List<GameObject> BingoHorizontalLights;
    public List<GameObject> BingoVerticalLights;
    public GameObject BingoDiagonalLightLeft;
    public GameObject BingoDiagonalLightRight;
    public GameObject AllCollectedObject;
    public GameObject UnCollectedObject;
    public List<ParticleSystem> Snows;

    /// <summary>
    /// Indexed [row, column]. The line check reads all 25 cells, so data must supply 25 items.
    /// </summary>
    public ExhibitExtra_XMas_2017_Item[,] bingoItems = new ExhibitExtra_XMas_2017_Item[5, 5];
    
    Vector3 lastAccel;

    /// <summary>
    /// Stop before Play restarts each system from the beginning even if it is still running.
    /// </summary>
    private void SnowEffectPlay()
    {
        foreach (var fx in Snows)
        {
            fx.Stop();
            fx.Play();
        }
    }

    private void Update()
    {
        if (AllCollectedObject.activeSelf)
        {
            // deltaX takes the change of the first axis (x, y, z) past 0.25, made positive.
            float deltaX = Input.acceleration.x - lastAccel.x;

            // Only the first axis past 0.25 counts. With x changing by 0.28 and y by 0.5, deltaX
            // is 0.28, y is never checked, and no snow plays. If no axis passes, deltaX keeps the
            // signed x change, which is within 0.25 and never triggers.
            if (Input.acceleration.x - lastAccel.x > 0.25f || Input.acceleration.x - lastAccel.x < -0.25f)
            {
                if (deltaX < 0)
                    deltaX = -deltaX;
            }
            else if (Input.acceleration.y - lastAccel.y > 0.25f || Input.acceleration.y - lastAccel.y < -0.25f)
            {
                deltaX = Input.acceleration.y - lastAccel.y;
                if (deltaX < 0)
                    deltaX = -deltaX;
            }
            else if (Input.acceleration.z - lastAccel.z > 0.25f || Input.acceleration.z - lastAccel.z < -0.25f)
            {
                deltaX = Input.acceleration.z - lastAccel.z;
                if (deltaX < 0)
                    deltaX = -deltaX;
            }

            // Snow is played again on a large x tilt or the A key; lastAccel is updated every frame,
            // so the comparison is against the tilt of the previous frame.
            if (Input.GetKeyDown(KeyCode.A) || deltaX > 0.3f)
            {
                SnowEffectPlay();
            }

            lastAccel = Input.acceleration;
        }
    }

    public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        // Seeds the previous reading so the first Update doesn't compare against zero.
        lastAccel = Input.acceleration;
        dictOfItem = new Dictionary<int, ExhibitExtra_XMas_2017_Item>();
        NextItemPos = ItemInitialPos;

        // c is a 1-based column counter and r the row; after the fifth item, y drops by ItemSize
        // and x resets. Item index 6 lands in bingoItems[1, 1] at (-90, -276).
        int c = 1;
        int r = 0;

        for (int i = 0; i < data.items_id.Length; i++)
        {
            ExhibitExtra_XMas_2017_Item item = ResourcesManager.PrefabLoader.Load<ExhibitExtra_XMas_2017_Item>(ResourcesManager.PrefabLoader.ID.ExhibitExtra_XMas_2017_Item_Prefab, this.gameObject.transform);
            // The three data arrays are read in parallel, so bingoIcon_id and bingoCompleted must
            // be at least as long as items_id. Add throws on a repeated id.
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
                c ++;
            }
        }

        for (int i = 0; i < itemsCollectedByGuild.Count; i++)
        {
            // Every collected id must be on the board, as the indexer throws on a missing key.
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

                // j rises with i, so this selects k = 4 - i, the anti-diagonal from top right to
                // bottom left.
                if (i == j && k == 4 - j)
                {
                    if (!bingoItems[i, k].BingoCompleted)
                    {
                        diagonalRight = false;
                    }
                }

                // An incomplete cell clears both its row light and its column flag.
                if (!bingoItems[i, k].BingoCompleted)
                {
                    hLight = false;
                    isAllCompletes[k] = false;
                }
            }
            j++;
            BingoHorizontalLights[i].SetActive(hLight);
        }

        for (int i = 0; i < isAllCompletes.Length; i++)
        {
            BingoVerticalLights[i].SetActive(isAllCompletes[i]);
        }

        BingoDiagonalLightLeft.SetActive(diagonalLeft);
        BingoDiagonalLightRight.SetActive(diagonalRight);
        // Every row being lit already means all 25 cells are completed.
        this.AllCollectedObject.SetActive(BingoDiagonalLightLeft.activeSelf && BingoDiagonalLightRight.activeSelf && BingoHorizontalLights.All(l => l.activeSelf) && BingoVerticalLights.All(l => l.activeSelf));
        UnCollectedObject.SetActive(!AllCollectedObject.activeSelf);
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
            foreach (KeyValuePair<int, ExhibitExtra_XMas_2017_Item> item in dictOfItem)
			{
				item.Value.SetOnTapAction(onTap);
			}
        }
    }

	/// <summary>
	/// iconId 7 gives "ICON_7_B".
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
	/// The Vector3 is implicitly narrowed to a Vector2, dropping z.
	/// </summary>
	public override Vector2 GetSpriteScale(int item_id)
	{
		return this.IconScale;
	}

	public override bool OverRideExhibitItem()
	{
		return true;
	}

    /// <summary>
    /// isFadeOut is ignored; every item gets the same alpha.
    /// </summary>
    public override void SetComponentAlpha(float alpha, bool isFadeOut)
    {
        foreach (KeyValuePair<int, ExhibitExtra_XMas_2017_Item> item in this.dictOfItem)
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
