/*
 * Shows one exhibit item as a tappable sprite. It starts as the placeholder "ITEM_A" with its
 * collider off, and switches to the item's own sprite "ITEM_<id>" once SetItemClaimStatus reports
 * a guild claim. The claim flags set there also drive SetAlpha's tint and SetItemSprite's
 * transparency. A tap hands the shared showroom list and this item's index in it to the callback
 * given to SetOnTapAction.
 */
using static Game;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExhibitExtra_Halloween_2016_Item : Button
{
	public List<GuildShowRoomItem> myShowRoomItemList;

	public int itemID;

	public bool isGuildClaimed;

	public bool isSelfClaimed;

	public tk2dSprite mIconSprite;

	public BoxCollider mCollider;

	private Action<List<GuildShowRoomItem>, int> myOnTapAction;

	public void SetItem(int id, List<GuildShowRoomItem> itemsCollectedByGuild)
	{
		UnityEngine.Debug.Log("SetItem");
		this.itemID = id;
		if (this.mIconSprite != null)
		{
			UnityEngine.Debug.Log("mIconSprite != null");
			if (!this.mIconSprite.SetSprite("ITEM_A"))
			{
				UnityEngine.Debug.Log("Fail to Setitem");
			}
			// The collider is sized to the placeholder's bounds but stays disabled, so an
			// unclaimed item cannot be tapped.
			this.mCollider.center = this.mIconSprite.GetBounds().center;
			this.mCollider.size = this.mIconSprite.GetBounds().size;
			this.mCollider.enabled = false;
		}
		this.myShowRoomItemList = itemsCollectedByGuild;
	}

	public void SetScale(Vector3 scale)
	{
		base.gameObject.transform.localScale = scale;
	}

	public void SetAngle(Vector3 angle)
	{
		this.transform.eulerAngles = angle;
	}

	public void SetAlpha(float alpha)
	{
		if (this.isSelfClaimed)
		{
			if (this.mIconSprite != null)
			{
				this.mIconSprite.color = new Color(alpha, alpha, alpha, alpha);
			}
		}
		else if (this.mIconSprite != null)
		{
			// Items not claimed by this player are dimmed: alpha 1 gives RGB 0.5 at full opacity.
			this.mIconSprite.color = new Color(alpha * 0.5f, alpha * 0.5f, alpha * 0.5f, alpha);
		}
	}

	/// <summary>
	/// Has no null check on mIconSprite; SetItemClaimStatus guards the call.
	/// </summary>
	public void SetItemSprite()
	{
		if (this.isGuildClaimed)
		{
			if (this.isSelfClaimed)
			{
				this.mIconSprite.SetSprite("ITEM_" + this.itemID);
				this.mIconSprite.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				this.mIconSprite.SetSprite("ITEM_" + this.itemID);
				this.mIconSprite.color = new Color(1f, 1f, 1f, 0.5f);
			}
			// The collider is refitted to the real sprite and enabled, which makes claimed items
			// tappable.
			this.mCollider.center = this.mIconSprite.GetBounds().center;
			this.mCollider.size = this.mIconSprite.GetBounds().size;
			this.mCollider.enabled = true;
			this.mIconSprite.gameObject.SetActive(true);
		}
		else
		{
			this.mIconSprite.SetSprite("ITEM_A");
		}
	}

	public void SetItemClaimStatus(bool isGuildClaimed, bool isSelfClaimed)
	{
		this.isGuildClaimed = isGuildClaimed;
		this.isSelfClaimed = isSelfClaimed;
		if (this.mIconSprite != null)
		{
			this.SetItemSprite();
		}
	}

	public void SetOnTapAction(Action<List<GuildShowRoomItem>, int> onTapAction)
	{
		this.myOnTapAction = onTapAction;
		this.onTap = delegate()
		{
			UnityEngine.Debug.Log("I am Clicked");
			// Taps are ignored while the static haveMoved flag is set, and FindIndex yields -1
			// when this id is absent from the list.
			if (!ExhibitExtra_Halloween_2016.haveMoved)
			{
				int gotoIndex = this.myShowRoomItemList.FindIndex((GuildShowRoomItem _item) => _item.itemId == this.itemID);
				this.myOnTapAction(this.myShowRoomItemList, gotoIndex);
			}
		};
	}

	public void OnItemClick()
	{
		UnityEngine.Debug.Log("I am Clicked");
		int gotoIndex = this.myShowRoomItemList.FindIndex((GuildShowRoomItem _item) => _item.itemId == this.itemID);
		this.myOnTapAction(this.myShowRoomItemList, gotoIndex);
	}
}
