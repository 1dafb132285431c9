/*
 * A tappable icon for one exhibit item. SetItem shows the item's "_A" sprite, fits the collider to
 * it, and keeps the collider disabled. SetItemClaimStatus later switches guild-claimed items to
 * the "_B" sprite and enables tapping. SetOnTapAction makes a tap report this item's position in
 * the guild list that SetItem stored, so SetItem must run first.
 */
using UnityEngine;
using static Common;
using System;
using System.Collections.Generic;
using static Game;

public class ExhibitExtra_Easter2017_Item : Button
{
	public List<GuildShowRoomItem> myShowRoomItemList ;
	public int itemID;
	public bool isGuildClaimed;
	public bool isSelfClaimed;
	public tk2dSprite mIconSprite;
	public BoxCollider mCollider;

	private Action<List<GuildShowRoomItem>, int> myOnTapAction;

	public void SetItem(int id, List<GuildShowRoomItem> itemsCollectedByGuild)
	{
		itemID = id;
		if(mIconSprite != null)
		{
			mIconSprite.SetSprite("ITEM_"+itemID+"_A");
			
			mCollider.center = mIconSprite.GetBounds().center;
			mCollider.size = mIconSprite.GetBounds().size;
			mCollider.enabled = false;
		}
		myShowRoomItemList = itemsCollectedByGuild;
	}

	public void SetScale(Vector3 scale)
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
				mIconSprite.color = new Color(alpha,alpha,alpha,alpha);
			}
		}
	}

	public void SetItemClaimStatus(bool isGuildClaimed, bool isSelfClaimed)
	{
		this.isGuildClaimed = isGuildClaimed;
		this.isSelfClaimed = isSelfClaimed;

		if(mIconSprite != null)
		{
			if(isGuildClaimed)
			{
				mIconSprite.SetSprite("ITEM_"+itemID+"_B");
				// Guild-claimed items are fully opaque if the player claimed them too, and half
				// transparent (alpha 0.5) otherwise.
				mIconSprite.color = new Color(1,1,1,isSelfClaimed?1.0f:0.5f);
				// The "_B" sprite may differ in size, so the collider is refitted to it.
				mCollider.center = mIconSprite.GetBounds().center;
				mCollider.size = mIconSprite.GetBounds().size;
				mCollider.enabled = true;
			}
			else
			{
				mIconSprite.SetSprite("ITEM_"+itemID+"_A");
				mIconSprite.color = new Color(1,1,1,1);
			}
		}
	}


	// assign to Itemclick delegate 
	public void SetOnTapAction(Action<List<GuildShowRoomItem>, int> onTapAction)
	{
		myOnTapAction = onTapAction;
		
		onTap = () => {
			// FindIndex returns -1 when this item is not in the stored list, and that -1 is passed
			// on unchanged.
			int index = myShowRoomItemList.FindIndex(_item => _item.itemId == itemID);
			myOnTapAction(myShowRoomItemList,index);
		};
	}
}
