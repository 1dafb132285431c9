/*
 * Caches this object's tk2dSprite in Awake and, if one exists, starts the preset world-map icon
 * animation on it in Start.
 */
using UnityEngine;

public class WorldMap_NewBonus_AutoAnimation : MonoBehaviour 
{
	private tk2dSprite _sprite;
	
	void Awake()
	{
		 _sprite = gameObject.GetComponent<tk2dSprite>();
	}

	void Start()
	{
		if(_sprite != null)
		{
			PresetAnimation.WorldMapIcon.Start(_sprite);
		}
	}
}
