/*
 * Holds the world map's scene references: background, zone sprites, hover highlight and zone
 * buttons.
 */
using UnityEngine;

public class WorldMap_Map : MonoBehaviour
{
  public tk2dSprite worldMap_bgSprites;
  public tk2dSprite[] worldMapZoneSprites;
  public tk2dSprite onHoverHighLight;
  public WorldMapZoneButton[] detectionIslands;
  public tk2dSprite guildEvent_Sprite;
}
