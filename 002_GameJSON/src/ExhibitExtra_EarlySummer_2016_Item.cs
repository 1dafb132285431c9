/*
 * A tappable exhibit item whose sprite name takes the suffix _A before its guild claims it, _B
 * when only the guild has it, and _C when the player has claimed it too. The collider is fitted to
 * the current sprite and enabled only on a guild claim. A tap passes the stored guild list and the
 * item's index to a callback, but taps are ignored while ExhibitExtra_EarlySummer_2016.haveMoved
 * is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;

public class ExhibitExtra_EarlySummer_2016_Item : Button {

	public List<GuildShowRoomItem> myShowRoomItemList;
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
			mIconSprite.SetSprite("ITEM_"+itemID.ToString()+"_A");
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
				// Items the player has not claimed are dimmed: RGB is alpha times 0.5, and alpha
				// is unchanged.
				mIconSprite.color = new Color(alpha * 0.5f, alpha * 0.5f, alpha* 0.5f, alpha);
			}
		}
	}

	/// <summary>
	/// This method has no null check of its own; SetItemClaimStatus calls it only when mIconSprite
	/// is set.
	/// </summary>
	public void SetItemSprite()
	{
		if (isGuildClaimed) 
		{
			if(isSelfClaimed)
			{
				mIconSprite.SetSprite("ITEM_"+itemID.ToString()+"_C");
			}
			else
			{
				mIconSprite.SetSprite("ITEM_"+itemID.ToString()+"_B");
			}

			mCollider.center = mIconSprite.GetBounds().center;
			mCollider.size = mIconSprite.GetBounds().size;
			mCollider.enabled = true;
			mIconSprite.gameObject.SetActive(true);
		} 
		else 
		{
			mIconSprite.SetSprite("ITEM_"+itemID.ToString()+"_A");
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
			// The static haveMoved flag suppresses taps, so the callback runs only while the flag
			// is false.
			if (!ExhibitExtra_EarlySummer_2016.haveMoved) 
			{
				int _index = myShowRoomItemList.FindIndex(x => x.itemId == this.itemID);
				myOnTapAction(myShowRoomItemList, _index);
			}
		};
	}
}
