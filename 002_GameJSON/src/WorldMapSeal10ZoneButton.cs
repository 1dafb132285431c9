/*
 * Zone button variant with a highlight sprite and a closed overlay. Setup10Seal is reached through
 * the base Setup and shows the overlay only while the zone is unavailable. Hover shows the label
 * and highlight, then the base hover notifies the map view.
 */
using UnityEngine;
using System;

public class WorldMapSeal10ZoneButton : WorldMapZoneButton {
 
  public tk2dSprite highLightSprite;
  public tk2dSprite closeSprite;
  private bool _isRight = true;
  
  public void Setup10Seal() {
    if (zone.isAvailable) {
      closeSprite.GetComponent<Renderer>().enabled = false;
    } else {
      closeSprite.GetComponent<Renderer>().enabled = true;
    }
	}
  
  public override void Hover() {
    
    worldMapView.ZoneChangeSoundPlayed = false;
    // The label and highlight refresh only when the zone type changes, unless a specific view is
    // set.
    if (zone.type != worldMapView._currentZoneType || specificView != default(ViewIndex)) {
      worldMapView._currentZoneType = zone.type;
      if (zone.isAvailable || specificView != default(ViewIndex)) {
        string zonelabel = String.IsNullOrEmpty(zoneName) ? zone.name : zoneName;
        worldMapView.ShowWorldMapLabel(zonelabel, _isRight);
        highLightSprite.GetComponent<Renderer>().enabled = true;
      }
      else {
        highLightSprite.GetComponent<Renderer>().enabled = false;
      }
    }
    
    
    
    base.Hover();
  }
  
	public override void Leave() {
		highLightSprite.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}
}
