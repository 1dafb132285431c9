/*
 * Passes the world map view and zone unchanged to WorldMapZoneButton's Setup.
 */
using UnityEngine;

public class WorldMap_SinglePlayerPVE_Button : WorldMapZoneButton
{
	public void Setup(WorldMap_WorldMap_View worldMapView, Zone zone){
        base.Setup(worldMapView, zone);
	}
}
