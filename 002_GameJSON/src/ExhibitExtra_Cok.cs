/*
 * Cycles one sprite through a list of sprite names and fades that sprite and a border sprite in on
 * enter and out on exit. Update drives the frame cycle, while OnEnter and OnExit set a starting
 * alpha and then start 0.3-second linear iTween fades.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Game;

public class ExhibitExtra_Cok : ExhibitExtra_Prefab {
	
	public tk2dSprite mapBorder;
	public tk2dSprite animSprite;
	public string[] animSpriteNames;
	public float time = 1f;
	public AnimationType animType;
	int currFrame =0;
	float nextTime = 0f;
	
	public enum AnimationType{
		INSTANT,
	}
	
	
	public override void SetUp (ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> myItems){
		
		return;
	}
	
	
	void Update(){		
		if(Time.time > nextTime){
			// Schedules the next step one second ahead, so frames advance at most once per second
			// whatever the frame rate.
			nextTime = Time.time + 1f;
			_Update();
		}
	}
	
	void _Update(){
		switch(animType){
		case AnimationType.INSTANT:
			_Instant();
			break;
		}	
	}
	
	
	void _Instant(){
		currFrame ++;
		// Wraps back to index 0; with three names the frames go 1, 2, 0, 1, because currFrame
		// starts at 0.
		if(currFrame > animSpriteNames.Length-1){
			currFrame = 0;
		}
		animSprite.SetSprite(animSpriteNames[currFrame]);
		
	}
	
	
	void _AlphaTo(tk2dSprite sp, float toAlpha, float time){
		
		float currAlpha = sp.color.a;
		// If the sprite is already at the target alpha, no tween starts.
		if(currAlpha == toAlpha){
			return;
		}
		
		iTween.ValueTo(gameObject, iTween.Hash("time", time,
	        "from", currAlpha, 
	        "to", toAlpha, 
	        "easetype", iTween.EaseType.linear, 
	        "onupdate", (Action<object>)((newVal) => {
		        float alpha = (float)newVal;
		        // Replaces the whole color, so the sprite's RGB resets to white while only alpha
		        // follows the tween.
		        sp.color = new Color(1f, 1f, 1f, alpha);
	        })
	     ));
		
	}

	public override void OnExit ()
	{
		// Stops this object's running tweens first, so the fades started in OnEnter do not compete
		// with these fade-outs.
		iTween.Stop(gameObject);
		_AlphaTo(animSprite, 0f, 0.3f);
		// Forces full alpha so the fade-out always starts from 1.
		mapBorder.color = new Color(1f, 1f, 1f, 1f);
		_AlphaTo(mapBorder, 0f, 0.3f);
		
	}

	public override void OnEnter ()
	{
		animSprite.color = new Color(1f, 1f, 1f, 0f);
		_AlphaTo(animSprite, 1f, 0.3f);
		mapBorder.color = new Color(1f, 1f, 1f, 0f);
		_AlphaTo(mapBorder, 1f, 0.3f);
	}

	public override void ItemTouch (int item_id)
	{
	}

	public override void SetOnTouchAction (Action<List<GuildShowRoomItem>, int> onTap)
	{

	}

	public override tk2dSpriteCollectionData GetSpriteCollecionData (int item_id)
	{
		return null;
	}

	public override string GetSpriteName (int item_id)
	{

		return string.Empty;
	}

	public override Vector2 GetSpriteOffset (int item_id)
	{
		return Vector2.zero;
	}

	public override bool OverRideExhibitItem ()
	{
		return false;
	}

	public override void SetComponentAlpha (float alpha, bool isFadeOut)
	{
	}

	public override void FadeComplete ()
	{
	}

	public override void SetFocus (bool isFocus)
	{
	}
}
