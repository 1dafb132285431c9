/*
 * World map zone button. Setup must run first: it stores the map view and zone that the hover and
 * leave overrides rely on, picks the event or normal art, and finishes Seal10 setup for that
 * subclass. Hover passes this button to the view's ButtonHover and leave calls ButtonLeave; both
 * then defer to Button.
 */
using UnityEngine;
using System;

public class WorldMapZoneButton : Button {

	public Zone.Type identifier;
	public tk2dSpriteCollectionData highLightSpriteCollection;
	public string highLightSpriteName;
	public tk2dSprite cloud_Sprite;
	public UnityEngine.Vector2 iconNew_Vector;
	public UnityEngine.Vector2 iconBonus_Vector;
	
	public GameObject NormalSpriteObj;
	public GameObject XMasSpriteObj;

  public tk2dSpriteCollectionData highLightSpriteCollectionV2;
  public string highLightSpriteNameV2;
	
	public ViewIndex specificView;
	
	[HideInInspector]
	public string zoneName;

	Zone _zone;
	public Zone zone {
		get {
			return _zone;
		}
		private set {
			_zone = value;
		}
	}

	[HideInInspector]
	public bool zoneOpened = true;

	public Vector2 highLightSpritePosition = Vector2.zero;
  public Vector2 highLightSpritePositionV2 = Vector2.zero;

	protected WorldMap_WorldMap_View worldMapView;

	public void Setup(WorldMap_WorldMap_View worldMapView, Zone zone) {
		this.worldMapView = worldMapView;
		this.zone = zone;
		
		if (XMasSpriteObj != null && NormalSpriteObj != null) {
			// Event values 1, 3, 5 and 7 activate the XMas object, any other value the normal one;
			// neither is switched off here.
			switch (Game.runtimeData.eventSpecialEffect) {
				case 1:
				case 3:
				case 5:
				case 7:
					XMasSpriteObj.SetActive(true);
					break;
				default:
					NormalSpriteObj.SetActive(true);
					break;
			}
		}
		
		if(this is WorldMapSeal10ZoneButton) {
			((WorldMapSeal10ZoneButton)this).Setup10Seal();
		}
	}

	public override void Hover() {
		worldMapView.ButtonHover(this);
		base.Hover();
	}
	
	public override void Leave() {
		worldMapView.ButtonLeave();
		base.Leave();
	}
}
