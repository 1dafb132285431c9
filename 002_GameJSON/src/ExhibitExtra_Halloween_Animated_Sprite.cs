/*
 * A tappable animated exhibit item. Setup starts the named animation clip, or freezes it faded on
 * its first frame if the player has not claimed the item. It then stores the guild list and this
 * item's index in it and fits the collider to the sprite. SetOnTapAction binds the button's onTap
 * to report that stored list and index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;

public class ExhibitExtra_Halloween_Animated_Sprite : Button {

	public enum Halloween_Animation_Clip_Name
	{
		ExhibitItem_Halloween_Animated_Sprite_Item_1601,
		ExhibitItem_Halloween_Animated_Sprite_Item_1602,
		ExhibitItem_Halloween_Animated_Sprite_Item_1603,
		ExhibitItem_Halloween_Animated_Sprite_Item_1604,
		ExhibitItem_Halloween_Animated_Sprite_Item_1605,
		ExhibitItem_Halloween_Animated_Sprite_Item_1606,
		ExhibitItem_Halloween_Animated_Sprite_Item_1607,
		ExhibitItem_Halloween_Animated_Sprite_Item_1608,
		ExhibitItem_Halloween_Animated_Sprite_Item_1609,
		ExhibitItem_Halloween_Animated_Sprite_Item_1610,
		ExhibitItem_Halloween_Animated_Sprite_Item_1611,
		ExhibitItem_Halloween_Animated_Sprite_Item_1612,
	};

	public List<GuildShowRoomItem> myShowRoomItemList ;
	public int myIndexOfExhibitItem;
	public Vector2 LocalPosition;
	public tk2dSpriteAnimator mySprtieAnimator;
	public BoxCollider myBoxCollider;


	private Action<List<GuildShowRoomItem>, int> myOnTapAction;

	private Halloween_Animation_Clip_Name currentAnimationClipName;

	public void Setup(Halloween_Animation_Clip_Name tk2dAnimationClipName, List<GuildShowRoomItem> itemsCollectedByGuild, int indexOfItemToBeShown)
	{
		mySprtieAnimator.playAutomatically = false;
		// The enum member's name is used as the clip name, so it must match a clip in the
		// animator's library.
		mySprtieAnimator.Play(tk2dAnimationClipName.ToString());

		if(!itemsCollectedByGuild[indexOfItemToBeShown].isSelfClaimed)
		{
			// Starting the clip and then pausing on frame 0 shows its first frame as a still image
			// at 0.4 alpha.
			mySprtieAnimator.Pause();
			mySprtieAnimator.SetFrame(0);
			mySprtieAnimator.Sprite.color = new Color(1.0f , 1.0f , 1.0f , 0.4f);
		}

		myShowRoomItemList = itemsCollectedByGuild;
		myIndexOfExhibitItem = indexOfItemToBeShown;
		currentAnimationClipName = tk2dAnimationClipName;

		tk2dBaseSprite mySprite = mySprtieAnimator.Sprite;

		// Bounds are read after the clip has set its frame, so the collider matches the sprite as
		// it is shown.
		myBoxCollider.size = mySprite.GetBounds().size;
		myBoxCollider.center = mySprite.GetBounds().center;

	}

	// assign to Itemclick delegate 
	public void SetOnTapAction(Action<List<GuildShowRoomItem>, int> onTapAction)
	{
		myOnTapAction = onTapAction;
		
		onTap = () => {
			// The list and index are read when the tap happens, not when the action is assigned.
			myOnTapAction(myShowRoomItemList, myIndexOfExhibitItem);
		};
	}
}
