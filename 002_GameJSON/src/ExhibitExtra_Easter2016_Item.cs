/*
 * A tappable showroom item icon: it shows a placeholder sprite with its collider off, then
 * switches to the item's own sprite and enables the collider once the guild claims it. On tap it
 * passes the shared list and the item's index to a callback set by the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;

public class ExhibitExtra_Easter2016_Item : Button
{
	public List<GuildShowRoomItem> myShowRoomItemList;
	public int itemID;
	public bool isGuildClaimed;
	public bool isSelfClaimed;

	public tk2dSprite mIconSprite;
	public BoxCollider mCollider;

	System.Action<List<GuildShowRoomItem>, int> myOnTapAction;

    public void SetItem(int id, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
		itemID = id;
		if (mIconSprite != null)
		{
			mIconSprite.SetSprite("ITEM_2000");
			// The collider fits the placeholder but stays disabled, so unclaimed items can't be
			// tapped.
			mCollider.center = mIconSprite.GetBounds().center;
			mCollider.size = mIconSprite.GetBounds().size;
			mCollider.enabled = false;
		}
		myShowRoomItemList = itemsCollectedByGuild;
	}

	public void SetScale(Vector3 scale)
	{
		this.gameObject.transform.localScale = scale;
	}

	public void SetAlpha(float alpha)
	{
		if (isSelfClaimed)
		{
			if (mIconSprite != null)
			{
				mIconSprite.color = new Color(alpha, alpha, alpha, alpha);
			}
		}
		else
		{
			if (mIconSprite != null)
			{
				// Items the player hasn't claimed are drawn at half brightness, with alpha
				// unchanged.
				mIconSprite.color = new Color(alpha * 0.5f, alpha * 0.5f, alpha * 0.5f, alpha);
			}
		}
	}

    public void SetItemClaimStatus(bool isGuildClaimed, bool isSelfClaimed)
    {
		this.isGuildClaimed = isGuildClaimed;
		this.isSelfClaimed = isSelfClaimed;

		if (mIconSprite != null)
		{
			if (isGuildClaimed)
			{
				mIconSprite.SetSprite("ITEM_" + itemID.ToString());
				// Claimed by the guild but not by the player: half opacity.
				mIconSprite.color = new Color(1f, 1f, 1f, isSelfClaimed ? 1f : 0.5f);
				mCollider.center = mIconSprite.GetBounds().center;
				mCollider.size = mIconSprite.GetBounds().size;
				mCollider.enabled = true;
			}
			else
			{
				mIconSprite.SetSprite("ITEM_2000");
				mIconSprite.color = new Color(1f, 1f, 1f, 1f);
			}
		}
    }

    public void SetOnTapAction(System.Action<List<GuildShowRoomItem>, int> onTapAction)
    {
        myOnTapAction = onTapAction;

        onTap = delegate
        {
            // This searches the list set by SetItem, and gives -1 when no entry matches itemID.
            int ind = myShowRoomItemList.FindIndex((GuildShowRoomItem _item) =>
                {
                    return (_item.itemId == itemID);
                });

            myOnTapAction(myShowRoomItemList, ind);
        };
    }
}
