/*
 * Shows an animated sprite for each guild-collected item whose id appears in the editor-set
 * listOfItemID. The other lists are parallel to listOfItemID: the same index gives that item's
 * clip, position, scale, popup offset and popup scale. SetUp places the container according to
 * myContainerXAlignment, then instantiates one copy of the prefab per matching item.
 * SetOnTouchAction forwards the tap callback to each sprite SetUp created. The popup queries read
 * the same lists and fall back to defaults.
 */
using UnityEngine;
using static Common;
using System;
using System.Collections.Generic;


public class ExhibitExtra_Halloween : ExhibitExtra_Prefab
{
	// for x alignment setting in Unity Editor
	public enum EContainerXAlignment
	{
		Left,
		Center,
		Right
	}
	public EContainerXAlignment myContainerXAlignment;

	public tk2dSpriteCollectionData GuildExhibit_Halloween_Sprite_Collection;

	public ExhibitExtra_Halloween_Animated_Sprite animatedSpritePrefab;

	/// <summary>
	/// Each list below must be at least as long as listOfItemID wherever SetUp or the popup queries
	/// index into it.
	/// </summary>
	public List<int> listOfItemID;
	public List<ExhibitExtra_Halloween_Animated_Sprite.Halloween_Animation_Clip_Name> listOfItemAnimationClipName;
	public List<Vector2> listOfItemPos;
	public List<Vector2> listOfItemScale;
	public List<Vector2> listOfItemOffset;
	public List<Vector2> listOfItemPopupScale;
	List<ExhibitExtra_Halloween_Animated_Sprite> listOfAnimatedSprite;

	public override void SetUp(ExhibitBoard_Prefab_Data data, List<Game.GuildShowRoomItem> itemsCollectedByGuild)
	{
		listOfAnimatedSprite = new List<ExhibitExtra_Halloween_Animated_Sprite>();

		ResetContainerXPosition();

		for(int i = 0; i < itemsCollectedByGuild.Count; i++)
		{
			// Collected items not configured in listOfItemID give -1 and are skipped.
			int targetIndex = listOfItemID.FindIndex(_myItemID => _myItemID == itemsCollectedByGuild[i].itemId);
			if(targetIndex>=0)
			{
				GameObject newGameObject = GameObject.Instantiate(animatedSpritePrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
				newGameObject.transform.parent = gameObject.transform;
				// A z of -10 places the sprite in front of the container's own content.
				newGameObject.transform.localPosition = new Vector3(listOfItemPos[targetIndex].x,listOfItemPos[targetIndex].y,-10);
				newGameObject.transform.localScale = new Vector3(listOfItemScale[targetIndex].x, listOfItemScale[targetIndex].y, 1);

				ExhibitExtra_Halloween_Animated_Sprite newScript = newGameObject.GetComponent<ExhibitExtra_Halloween_Animated_Sprite>();
				// i is the position in the guild list, not in listOfItemID, so a tap reports the
				// guild list entry.
				newScript.Setup(listOfItemAnimationClipName[targetIndex], itemsCollectedByGuild, i);
				listOfAnimatedSprite.Add(newScript);
			}
		}
	}

	private void OnItemClicked(int itemIDClicked)
	{
		Debug.Log("ExhibitExtra_Halloween: Item ID Clicked = "+itemIDClicked);

		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	}

	private void ResetContainerXPosition()
	{
		switch (myContainerXAlignment)
		{
			case EContainerXAlignment.Left:
				// The container is shifted 320 units left or right of centre for side alignment.
				gameObject.transform.localPosition = new Vector3(-320f, 0f, 0f);
				break;

			case EContainerXAlignment.Center:
				gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				break;
				
			case EContainerXAlignment.Right:
				gameObject.transform.localPosition = new Vector3(320f, 0f, 0f);
				break;
		}
	}

	public override void ItemTouch(int item_id)
	{
	}

	// assign tapAction
	public override void SetOnTouchAction(Action<List<Game.GuildShowRoomItem>, int> onTap)
	{
		// listOfAnimatedSprite is created in SetUp, so this must be called after SetUp.
		for(int s = 0 ; s < listOfAnimatedSprite.Count ; s++)
		{
			listOfAnimatedSprite[s].SetOnTapAction(onTap);
		}
	}

	public override tk2dSpriteCollectionData GetSpriteCollecionData(int item_id)
	{
		return GuildExhibit_Halloween_Sprite_Collection;
	}
	
	public override string GetSpriteName(int item_id)
	{
		return "ITEM_" + item_id + "_Frame_01"; 
	}

	public override Vector2 GetSpriteOffset(int item_id)
	{
		int targetIndex = listOfItemID.FindIndex(_myItemID => _myItemID == item_id);
		// The offset list may be shorter than listOfItemID, in which case missing entries fall
		// back to a zero offset.
		if(targetIndex >= 0 && targetIndex < listOfItemOffset.Count)
		{
			return listOfItemOffset[targetIndex];
		}
		else
		{
			return Vector2.zero;
		}
	}

	public override Vector2 GetSpriteScale(int item_id)
	{
		int targetIndex = listOfItemID.FindIndex(_myItemID => _myItemID == item_id);
		// A missing or unconfigured entry falls back to an unscaled (1, 1) popup.
		if(targetIndex >= 0 && targetIndex < listOfItemPopupScale.Count)
		{
			return listOfItemPopupScale[targetIndex];
		}
		else
		{
			return Vector2.one;
		}
	}

	public override bool OverRideExhibitItem()
	{
		return true;
	}

	public override void SetComponentAlpha(float alpha, bool isFadeOut)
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
