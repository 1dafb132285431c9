/*
 * A card-menu button loaded from a prefab: Create initialises it as a basic option with a title
 * and an optional child object, and forwards taps to the given action. A badge is created on the
 * first SetBadge call and reused after that. changeColor swaps the background and the normal and
 * hover sprite ids, using a sprite set chosen by tutorial mode. AddReplacementMaterial shows or
 * hides a numbered replacement sprite.
 */
using System;
using UnityEngine;
using TOS;

public class ScrollMenuOptionCardOption : ScrollMenuOptionBasic
{
	public tk2dSpriteCollectionData tutorialCardBackgroundCollectionData;
	public tk2dSpriteCollectionData normalCardBackgroundCollectionData;
	private tk2dSpriteCollectionData currCardBackgroundCollectionData;
	public tk2dSprite replacementSpr;
	public TextContent replacementCountTC;
	private Badge badge;
	
	public static ScrollMenuOptionCardOption Create(string text, Action action, GameObject o2add = null){
		ScrollMenuOptionCardOption cardOption = 
			ResourcesManager.PrefabLoader.Load<ScrollMenuOptionCardOption>(
				ResourcesManager.PrefabLoader.ID.CardOption_Prefab);
		cardOption.Init(new ScrollMenuOptionBasic.Content(text , o2add),false);
		if(action != null)
			cardOption.onTap += () => action();
		return cardOption;
	}
	public void SetBadge(int num){
		_CreateBadge();
		badge.SetBadge (num);
	}
	public void SetBadge(string text){
		_CreateBadge();
		badge.SetBadge (text, 0);
	}
	private void _CreateBadge(){
		// Only the first call loads the badge and parents it to this option at 0.66 scale and a
		// fixed local offset, so later calls only update its content.
		if (badge == null) {
			badge = ResourcesManager.PrefabLoader.Load<Badge>(ResourcesManager.PrefabLoader.ID.Badge_Prefab);
			badge.transform.parent = transform;
			badge.transform.localScale = new Vector3 (0.66f, 0.66f, 1.0f);
			badge.transform.localPosition = new Vector3(120, -6, -5);
		}
	}
	public void changeColor(string color)
	{
		// The collection is chosen again on every call, so a change of tutorial mode shows at the
		// next recolour; any colour other than "red" uses the plain button sprites.
		currCardBackgroundCollectionData = Game.tutorialMode ? tutorialCardBackgroundCollectionData : normalCardBackgroundCollectionData;
		switch(color)
		{
		case "red":
			GetComponent<tk2dSprite>().SetSprite(currCardBackgroundCollectionData,"cardOptionButtonAwaken");
			_tk2dNormalSpriteId = GetComponent<tk2dSprite>().GetSpriteIdByName("cardOptionButtonAwaken");
			_tk2dHoverSpriteId = GetComponent<tk2dSprite>().GetSpriteIdByName("cardOptionButtonAwakenHover");
			break;
		default:
			GetComponent<tk2dSprite>().SetSprite(currCardBackgroundCollectionData,"cardOptionButton");
			_tk2dNormalSpriteId = GetComponent<tk2dSprite>().GetSpriteIdByName("cardOptionButton");
			_tk2dHoverSpriteId = GetComponent<tk2dSprite>().GetSpriteIdByName("cardOptionButtonHover");
			break;
		}
		
	}
	public void AddReplacementMaterial(int replacementID, int evolveReplacementCount)
	{
		// Both values must be positive, otherwise the sprite is hidden and the count text keeps
		// its last value. For example, id 3 with count 2 shows sprite REPLACEMENT_3_NUM with text
		// 2.
		if(evolveReplacementCount > 0 && replacementID > 0)
		{
			replacementSpr.gameObject.SetActive(true);	
			replacementSpr.SetSprite("REPLACEMENT_"+replacementID.ToString()+"_NUM");
			replacementCountTC.Text = evolveReplacementCount.ToString();
		}else{
			replacementSpr.gameObject.SetActive(false);
		}
	}
}
