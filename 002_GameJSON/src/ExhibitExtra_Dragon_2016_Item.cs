/*
 * A tappable exhibit item that shows the fixed sprite ITEM_2200 until its guild claims it, then
 * the item's own sprite, dimmed unless the player claimed it too. SetItem stores the id and guild
 * list and disables the collider. SetItemClaimStatus then picks the sprite, and on a guild claim
 * it fits and enables the collider so taps register. A tap looks up the id in the stored list and
 * passes the list and index to the callback set by SetOnTapAction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;

[System.Serializable]
public class ExhibitExtra_Dragon_2016_LightList
{
	public tk2dSprite[] lightSprites;
}

public class ExhibitExtra_Dragon_2016_Item : Button {

	public List<GuildShowRoomItem> myShowRoomItemList;
	public int itemID;
	public bool isGuildClaimed;
	public bool isSelfClaimed;

	public GameObject lightContainer_GO;
	public GameObject[] light_GO;
	public ExhibitExtra_Dragon_2016_LightList[] light_tk2d;

	public tk2dSprite mIconSprite;
	public tk2dSprite badgeSprite;
	public BoxCollider mCollider;

	/// <summary>
	/// The onTap closure reads this field, so calling SetOnTapAction again replaces the callback
	/// that taps reach.
	/// </summary>
	private Action<List<GuildShowRoomItem>, int> myOnTapAction;

	public void SetItem(int id, List<GuildShowRoomItem> itemsCollectedByGuild)
	{
		itemID = id;
		if(mIconSprite != null)
		{
			mIconSprite.SetSprite("ITEM_2200");
			// The collider takes the sprite's bounds but stays off until a guild claim enables it
			// in SetItemSprite.
			mCollider.center = mIconSprite.GetBounds().center;
			mCollider.size = mIconSprite.GetBounds().size;
			mCollider.enabled = false;
		}
		myShowRoomItemList = itemsCollectedByGuild;
	}

	public  void SetScale(Vector3 scale)
	{
		gameObject.transform.localScale = scale;
	}

	public void SetAlpha(float alpha)
	{
		if(isSelfClaimed)
		{
			if(mIconSprite != null)
			{
				mIconSprite.color = new Color(alpha, alpha, alpha, alpha);
			}
		}
		else
		{
			if(mIconSprite != null)
			{
				// For items the player has not claimed, RGB is halved and alpha kept, so an alpha
				// of 0.8 gives RGB 0.4 at alpha 0.8.
				mIconSprite.color = new Color(alpha * 0.5f, alpha * 0.5f, alpha* 0.5f, alpha);
			}
		}
	}

	public void SetItemSprite()
	{
		if (isGuildClaimed) 
		{
			if(isSelfClaimed)
			{
				mIconSprite.SetSprite("ITEM_"+itemID.ToString());
			}
			else
			{
				mIconSprite.SetSprite("ITEM_"+itemID.ToString()+"_A");
			}

			mCollider.center = mIconSprite.GetBounds().center;
			mCollider.size = mIconSprite.GetBounds().size;
			mCollider.enabled = true;
			mIconSprite.gameObject.SetActive(true);
		} 
		else 
		{
			mIconSprite.SetSprite("ITEM_2200");
		}
	}

	public void SetItemClaimStatus(bool isGuildClaimed, bool isSelfClaimed)
	{
		this.isGuildClaimed = isGuildClaimed;
		this.isSelfClaimed = isSelfClaimed;
		if (mIconSprite != null) 
		{
			SetItemSprite ();
		}
	}

	public void SetOnTapAction(Action<List<GuildShowRoomItem>, int> onTapAction)
	{
		myOnTapAction = onTapAction;
		
		this.onTap = delegate() {
			// FindIndex yields -1 when no entry has this id, and that -1 is passed on unchanged.
			int _index = myShowRoomItemList.FindIndex(x => x.itemId == this.itemID);
			
			myOnTapAction(myShowRoomItemList, _index);
		};
	}
}
