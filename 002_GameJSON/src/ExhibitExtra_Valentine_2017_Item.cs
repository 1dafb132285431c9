/*
 * Shows one item icon of the 2017 Valentine exhibit as a Button with three sprite states. SetItem
 * sets the plain "_A" sprite and stores the guild list. SetItemClaimStatus records whether the
 * guild and the player have claimed the item and, if a sprite is attached, shows "_B" for
 * guild-only or "_C" for self-claimed. SetAlpha darkens items the player did not claim, and
 * SetOnTapAction passes the list and this item's index to a callback on tap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;


public class ExhibitExtra_Valentine_2017_Item : Button
{
    public int itemID;
    public bool isGuildClaimed;
    public List<GuildShowRoomItem> myShowRoomItemList;
    public tk2dSprite mIconSprite;
    public BoxCollider mCollider;

    private Action<List<GuildShowRoomItem>, int> myOnTapAction;

    private bool isSelfClaimed = true;

  

    public void SetItem(int id, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        this.itemID = id;
        if (mIconSprite != null)
        {
            mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_A");
            mCollider.center = mIconSprite.GetBounds().center;
            mCollider.size = mIconSprite.GetBounds().size;
            // The collider stays disabled until SetItemSprite finds the item guild-claimed.
            mCollider.enabled = false;
        }
        this.myShowRoomItemList = itemsCollectedByGuild;
    }

    public void SetScale(Vector3 scale)
    {
        gameObject.transform.localScale = scale;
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
                // Icons the player did not claim are drawn at 80% brightness with the given alpha,
                // so alpha 1 gives RGB 0.8 and A 1.
                mIconSprite.color = new Color(alpha * 0.8f, alpha * 0.8f, alpha * 0.8f, alpha);
            }
        }
    }

    //是否是自己透過 upgrade 來領取的
    public void SetSelfClaimed(bool isClaimed)
    {
        isSelfClaimed = isClaimed;
        if (mIconSprite != null)
        {
            // Unlike SetItemSprite, this sets "_C" or "_B" without checking isGuildClaimed.
            if (isClaimed)
            {
                //icon 亮的
                mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_C");
            }
            else
            {
                //icon 暗的
                mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_B");
            }
        }

    }

    public void SetItemSprite()
    {
        // Only guild-claimed items get the "_B"/"_C" sprite, opaque white colour and an enabled
        // collider. Otherwise the item's own "_A" sprite is set and the collider
        // is left as it was.
        if (this.isGuildClaimed)
        {
            if (this.isSelfClaimed)
            {
                
                mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_C");
                mIconSprite.color = new  Color(1f,1f,1f,1f);
            }
            else
            {
                mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_B");
                mIconSprite.color = new Color(1f,1f,1f,1f);
            }
            mCollider.center = mIconSprite.GetBounds().center;
            mCollider.size = mIconSprite.GetBounds().size;
            mCollider.enabled = true;

            // Makes sure the sprite object is active once the item is guild-claimed.
            mIconSprite.gameObject.SetActive(true);
        }
        else
        {
            mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_A");
        }
    }
    public void SetItemClaimStatus(bool isGuildClaimed, bool isSelfClaimed)
    {
        this.isGuildClaimed = isGuildClaimed;
        this.isSelfClaimed = isSelfClaimed;
        // SetItemSprite has no null check of its own, so it is only called when a sprite is
        // attached.
        if (mIconSprite != null)
        {
            this.SetItemSprite();
        }
    }

    public void SetOnTapAction(Action<List<GuildShowRoomItem>, int> onTapAction)
    {
        myOnTapAction = onTapAction;
        onTap = () =>
        {
            // FindIndex runs on each tap and returns -1 if no entry matches itemID.
            int index = myShowRoomItemList.FindIndex(_item => _item.itemId == this.itemID);
            myOnTapAction(this.myShowRoomItemList ,index);
        };
    }

}
