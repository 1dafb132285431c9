/*
 * Drives one collectible icon on the 2016 Christmas exhibit, plus a fade helper for card sprites.
 * SetItem gives an item its id and the guild's collected list. SetItemClaimStatus then picks the
 * icon variant. SetOnTapAction makes both the icon and a paired light bulb report the item's index
 * in that list. XMas2016CardItemFade tweens a sprite's alpha, and its Active flag is the wanted
 * end state: once the flag flips, a running tween stops writing.
 */
using System.Collections.Generic;
using static Game;
using UnityEngine;
using System;



public class ExhibitExtra_XMas_2016_Item : Button
{
    // Reference For Info Panel
    public List<GuildShowRoomItem> myShowRoomItemList;

    public int itemID;
    /// <summary>
    /// Stays at -1 until set elsewhere; the icon's own tap only fires while the exhibit's
    /// CurrentCardIndex equals this value.
    /// </summary>
    public int CardIndex=-1;

    public bool isGuildClaimed;
    public bool isSelfClaimed;
    public tk2dSprite mIconSprite;
    public BoxCollider mCollider;

    private Action<List<GuildShowRoomItem>, int> myOnTapAction;
    private ExhibitExtra_XMas_2016 XMas2016;

    /// <summary>
    /// Shows the outline variant and fits the collider to that sprite's bounds; id 12 asks for
    /// "ITEM_12_OUTLINE". A failed sprite lookup is only logged.
    /// </summary>
    public void SetItem(int id, List<GuildShowRoomItem> itemsCollectedByGuild)
    {
        itemID = id;
        if (mIconSprite != null)
        {
            if (!mIconSprite.SetSprite("ITEM_" + itemID + "_OUTLINE"))
            {
                Debug.Log("Fail to Setitem");
            }
            mCollider.center = mIconSprite.GetBounds().center;
            mCollider.size = mIconSprite.GetBounds().size;
            mCollider.enabled = true;
        }
        myShowRoomItemList = itemsCollectedByGuild;

    }

    public void SetScale(Vector3 scale)
    {
        this.gameObject.transform.localScale = scale;
    }

    public void SetAngle(Vector3 angle)
    {
        this.transform.localEulerAngles = angle;
    }

    /// <summary>
    /// Self-claimed icons keep full brightness. All others have their colour channels halved while
    /// alpha stays as given, so 0.6 becomes (0.3, 0.3, 0.3, 0.6).
    /// </summary>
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
                mIconSprite.color = new Color(alpha * 0.5f, alpha * 0.5f, alpha * 0.5f, alpha);
            }
        }
    }

    /// <summary>
    /// mIconSprite is read without a null check here. Claimed items get scale 1 and the full or
    /// greyscale sprite, and the collider is fitted after the sprite change so its bounds match.
    /// Unclaimed items shrink to zero scale and lose their collider, so they can't be tapped.
    /// </summary>
    public void SetItemSprite()
    {
        if (isGuildClaimed)
        {
            if (isSelfClaimed)
            {
                mIconSprite.scale = new Vector3(1, 1, 1);
                mIconSprite.SetSprite("ITEM_" + itemID.ToString());
                mIconSprite.color = new Color(1, 1, 1, 1);
            }
            else
            {
                mIconSprite.scale = new Vector3(1, 1, 1);
                mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_GREYSCALE");
                mIconSprite.color = new Color(1, 1, 1, 1);
            }
            mCollider.enabled = true;
            mCollider.center = mIconSprite.GetBounds().center;
            mCollider.size = mIconSprite.GetBounds().size;
            mIconSprite.gameObject.SetActive(false);
        }
        else
        {
            mIconSprite.scale = new Vector3(0, 0, 0);
            mIconSprite.SetSprite("ITEM_" + itemID.ToString() + "_OUTLINE");
            mCollider.enabled = false;
        }
    }

    public void SetItemClaimStatus(bool isGuildClaimed, bool isSelfClaimed)
    {
        this.isGuildClaimed = isGuildClaimed;
        this.isSelfClaimed = isSelfClaimed;
        if (mIconSprite != null)
        {
            SetItemSprite();
        }
    }
    /// <summary>
    /// Both handlers search myShowRoomItemList, so SetItem must run first. FindIndex yields -1 when
    /// the id isn't in the list, and that -1 is passed on to the callback.
    /// </summary>
    public void SetOnTapAction(ExhibitExtra_XMas_2016 xmas2016, Action<List<GuildShowRoomItem>, int> onTapAction, Button lightBulb)
    {
        XMas2016 = xmas2016;
        myOnTapAction = onTapAction;
        lightBulb.onTap = () =>
        {
            var n = myShowRoomItemList.FindIndex(_item => _item.itemId == itemID);
            myOnTapAction(myShowRoomItemList, n);
        };

        // Unlike the bulb, the icon's own tap is ignored while the exhibit is unset, folding, or
        // showing another card.
        this.onTap = () =>
        {
            if (XMas2016 == null || XMas2016.Folding || xmas2016.CurrentCardIndex != this.CardIndex)
            {
                return;
            }
            var n = myShowRoomItemList.FindIndex(_item => _item.itemId == itemID);
            myOnTapAction(myShowRoomItemList, n);
        };
    }

    /// <summary>
    /// Same lookup as the bulb tap, with no card check; the callback is only set once
    /// SetOnTapAction has run.
    /// </summary>
    public void OnItemClick()
    {
        var n = myShowRoomItemList.FindIndex(_item => _item.itemId == itemID);
        myOnTapAction(myShowRoomItemList, n);
    }
}

public class XMas2016CardItemFade : MonoBehaviour
{
    public enum CardParent { Upper=1, Lower=2}
    public CardParent Parent;
    public tk2dSprite Sprite;
    public bool Active;

    /// <summary>
    /// Starting fully transparent makes the first FadeIn rise from 0.
    /// </summary>
    void Awake()
    {
        Sprite = GetComponent<tk2dSprite>();
        Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 0);
    }

    /// <summary>
    /// Tweens from the current alpha to 1 over 0.5 seconds; updates that arrive while Active is
    /// false are dropped.
    /// </summary>
    public void FadeIn()
    {
        iTween.ValueTo(gameObject, iTween.Hash("time", 0.5f, "from", Sprite.color.a, "to", 1f,
             "onupdate", (Action<System.Object>)(newVal =>
             {
                 if (!Active)
                     return;

                 float val = (float)newVal;
                 Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, val);
             }), "oncomplete", (Action<System.Object>)(newVal =>
             {

             })));
    }

    /// <summary>
    /// Always starts from alpha 1. On completion the object is deactivated if Active is still
    /// false, otherwise it fades back in.
    /// </summary>
    public void FadeOut()
    {
        iTween.ValueTo(gameObject, iTween.Hash("time", 0.5f, "from", 1f, "to", 0f,
                  "onupdate", (Action<System.Object>)(newVal =>
                  {
                      if (Active)
                          return;
                      float val = (float)newVal;
                      Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, val);
                  }), "oncomplete", (Action<System.Object>)(newVal =>
                  {
                      if (!Active)
                      {
                          gameObject.SetActive(false);
                          return;
                      }
                      FadeIn();
                  })));
    }

}
