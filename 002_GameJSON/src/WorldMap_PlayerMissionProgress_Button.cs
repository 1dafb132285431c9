/*
 * Runs a world map button for player mission progress. Setup hides its art sprites and picks which
 * of two looks to show. FadeIn and FadeOut tween the alpha of the art and badge sprites, and hover
 * and leave toggle a highlight. SetWorldMapLabel must be called before the first Hover, because it
 * is the only place the weak view reference is set, and Hover reads it to reset the zone sound
 * flag and show the label.
 */
using System;
using UnityEngine;
using TOS;

public class WorldMap_PlayerMissionProgress_Button : Button
{
	public GameObject			NormalSpriteObj;
	public GameObject			XMasSpriteObj;
	public tk2dSprite 			sprite;
	public tk2dSprite			xMasSprite;
	public tk2dSprite			highLightSprite;
	public tk2dSprite			eventBadgeSprite;
	public float				z;
	
	WeakReference		weak_worldMapView;
	
    string _worldMapLabel = string.Empty;
    bool _isRight = true;
	
    public void Setup(){
		// Both art sprites start fully transparent, so nothing shows until FadeIn runs.
		sprite.color = new Color(1, 1, 1, 0);
		xMasSprite.color = new Color(1, 1, 1, 0);
		highLightSprite.GetComponent<Renderer>().enabled = false;
		// The badge is hidden only when the new-list counter for mission progress is 0 and every
		// mission is complete. In any other case it keeps animating.
		if(Game.runtimeData.isNewList.missionProgress == 0 && Game.runtimeData.playerMissionProgress.isAllMissionCompleted()) // If player has seen all mission progress
			eventBadgeSprite.gameObject.SetActive(false); // Hide event badge
		else
			PresetAnimation.WorldMapIcon.Start(eventBadgeSprite);
		
		// Only the values 1, 3, 5 and 7 activate XMasSpriteObj; any other value, such as 0 or 2,
		// activates NormalSpriteObj. Neither object is deactivated here.
		if(Game.runtimeData.eventSpecialEffect == 1 || Game.runtimeData.eventSpecialEffect == 3 || Game.runtimeData.eventSpecialEffect == 5 || Game.runtimeData.eventSpecialEffect == 7)
			XMasSpriteObj.SetActive(true);
		else
			NormalSpriteObj.SetActive(true);
	}
	
	public void FadeIn(float duration){
		_Fade(0,1,duration);
	}
	
	public void FadeOut(float duration){
		_Fade(1,0,duration);
	}
	
	void _Fade(float fromAlpha, float toAlpha, float duration){
		// Setting the start alpha first makes the sprites jump to it before the first tween
		// update. For example, FadeIn(0.5) shows them at 0 and reaches 1 after 0.5 seconds. The
		// highlight sprite is not faded.
		sprite.color = new Color(1, 1, 1, fromAlpha);
		xMasSprite.color = new Color(1, 1, 1, fromAlpha);
		eventBadgeSprite.color = new Color(1, 1, 1, fromAlpha);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", fromAlpha, "to", toAlpha, "time", duration, "onupdate", new Action<System.Object>((newVal) => {
			float newAlpha = (float)newVal;
			sprite.color = new Color(1, 1, 1, newAlpha);
			xMasSprite.color = new Color(1, 1, 1, newAlpha);
			eventBadgeSprite.color = new Color(1, 1, 1, newAlpha);
		})));
	}
	
	public override void Hover(){
		highLightSprite.GetComponent<Renderer>().enabled = true;
		
		var worldMapView = (WorldMap_WorldMap_View)weak_worldMapView.Target;
		worldMapView.ZoneChangeSoundPlayed = false;
		if (!string.IsNullOrEmpty(_worldMapLabel))
        {
            worldMapView.ShowWorldMapLabel(_worldMapLabel, _isRight);
        }
		
		base.Hover();
	}
	
	public override void Leave(){
		highLightSprite.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}
	
	public void Click(){
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
	}
	
    public void SetWorldMapLabel(WorldMap_WorldMap_View worldMapView, string worldMapLabel, bool isRight = true)
    {
        weak_worldMapView = new WeakReference(worldMapView);
        _worldMapLabel = worldMapLabel;
        _isRight = isRight;
    }
}
