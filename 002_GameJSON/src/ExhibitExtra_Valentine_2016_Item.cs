/*
 * Shows one collectible item icon of the 2016 Valentine exhibit as a tappable Button. SetItem
 * gives it an id, a sprite and the guild's collected-item list. SetSelfClaimed and SetAlpha then
 * choose a bright or darker sprite and tint. SetOnTapAction wires a tap to a callback that
 * receives the list and this item's index in it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;


public class ExhibitExtra_Valentine_2016_Item : Button
{
    
    public int itemID;
    public List<GuildShowRoomItem> myShowRoomItemList;
    public tk2dSprite mIconSprite;
    public BoxCollider mCollider;

    private Action<List<GuildShowRoomItem>,int> myOnTapAction;

    private bool isSelfClaimed = true;

    public void SetItem(int id, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        this.itemID = id;

        if (mIconSprite != null)
        {
            mIconSprite.SetSprite("ITEM_" + id.ToString());
            mCollider.center = mIconSprite.GetBounds().center;
            mCollider.size = mIconSprite.GetBounds().size;
            // The collider is sized to the sprite bounds but left disabled, because the plate
            // class reaches this item by calling Tap itself.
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
            // Items the player did not claim keep the full alpha but drop to 80% brightness, so
            // alpha 0.5 gives RGB 0.4 and A 0.5.
            if (mIconSprite != null)
            {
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
            // The sprite name is built from itemID, so SetItem must run before this to pick the
            // right icon.
            if (isClaimed)
            {
                //icon 亮的
                mIconSprite.SetSprite("ITEM_" + itemID.ToString());
            }
            else
            {
                //icon 暗的
                mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_u");
            }
        }
       
    }

    public void RelocatingItemOnPlate(Vector3 itemLocalPos, Vector3 plateLocalPos)
    {
        gameObject.transform.localPosition = itemLocalPos;
    }

    public void SetOnTapAction(Action<List<GuildShowRoomItem>,int> onTapAction)
    {
        myOnTapAction = onTapAction;
        onTap = () =>
        {
            // The index is looked up at tap time, and FindIndex returns -1 when the list has no
            // entry with this id.
            int index = myShowRoomItemList.FindIndex(_item => _item.itemId == this.itemID);
            myOnTapAction(this.myShowRoomItemList, index);
        };
    }

}
