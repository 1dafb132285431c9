/*
 * A world map button whose Setup applies its inspector position and scale and hides both highlight
 * sprites. Hover shows both highlights, resets the world map view's zone sound flag, and shows the
 * stored label if it is not empty. SetWorldMapLabel must run before Hover, since it is the only
 * place the view reference is assigned.
 */
using System;
using UnityEngine;
using TOS;

public class WorldMap_SeaHole : Button
{
	public tk2dSprite		sprite;
	public tk2dSprite		highLightSprite;
	public tk2dSprite		highLightSprite2;
	
	public Vector3			pos;
	public Vector3			scale;

	WorldMap_WorldMap_View _worldMapView;

	string _worldMapLabel = string.Empty;
	bool _isRight = true;
	
	public void Setup(){
		transform.localPosition = pos;
		transform.localScale = scale;
		highLightSprite.GetComponent<Renderer>().enabled = false;
		highLightSprite2.GetComponent<Renderer>().enabled = false;
	}
	
	public void SetWorldMapLabel(WorldMap_WorldMap_View worldMapView, string worldMapLabel, bool isRight = true)
	{
		_worldMapView = worldMapView;
		_worldMapLabel = worldMapLabel;
		_isRight = isRight;
	}

	public void FadeIn(float duration){
		_Fade(0,1,duration);
	}
	
	public void FadeOut(float duration){
		_Fade(1,0,duration);
	}
	
	void _Fade(float fromAlpha, float toAlpha, float duration){
		// Only the main sprite fades, and it jumps to the start alpha before the tween runs. For
		// example, FadeOut(1) goes from 1 to 0 over one second.
		sprite.color = new Color(1, 1, 1, fromAlpha);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", fromAlpha, "to", toAlpha, "time", duration, "onupdate", new Action<System.Object>((newVal) => {
			float newAlpha = (float)newVal;
			sprite.color = new Color(1, 1, 1, newAlpha);
		})));
	}

	public override void Hover() {
		highLightSprite.GetComponent<Renderer>().enabled = true;
		highLightSprite2.GetComponent<Renderer>().enabled = true;
		
		_worldMapView.ZoneChangeSoundPlayed = false;
		if (string.IsNullOrEmpty(_worldMapLabel) == false)
		{
			_worldMapView.ShowWorldMapLabel(_worldMapLabel, _isRight);
		}
		
		base.Hover();
	}

	public override void Leave(){
		highLightSprite.GetComponent<Renderer>().enabled = false;
		highLightSprite2.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}
	
	public void Click(){
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
	}
}
