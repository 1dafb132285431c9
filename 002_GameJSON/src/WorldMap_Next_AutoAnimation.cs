/*
 * Cycles a tk2dSprite through the sprites Next01, Next02 and Next03. SetColor records which of
 * them are enabled, and ChangeColor, passed to the preset animation as its callback, moves to the
 * next recorded one and wraps around.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMap_Next_AutoAnimation : MonoBehaviour 
{
	private tk2dSprite _sprite;
	private int currentColorIndex = 0;
	private List<int> color = new List<int>();



	void Awake()
	{
		 _sprite = gameObject.GetComponent<tk2dSprite>();
	}

	void Start()
	{
		if(_sprite != null)
		{
			PresetAnimation.WorldMapNextIcon.Start(_sprite, ChangeColor);
		}

	}

    /// <summary>
    /// Flags are checked in the order red, blue, green, so the last true one is the sprite shown.
    /// Each call appends to the list, and _sprite is used directly, so this must run after Awake.
    /// </summary>
    public void SetColor(bool red, bool blue, bool green)
    {
        if (red)
        {
            _sprite.SetSprite("Next01");
            color.Add(0);
            currentColorIndex = 0;
        }
        if (blue)
        {
            _sprite.SetSprite("Next02");
            color.Add(1);
            currentColorIndex = 1;
        }
        if (green)
        {
            _sprite.SetSprite("Next03");
            color.Add(2);
            currentColorIndex = 2;
        }
    }


	public void ChangeColor()
	{
		if(color == null || color.Count == 0 || _sprite == null)
			return;
		// For example, with recorded colors [0, 2] and current color 2, the position 1 moves to
		// (1+1)%2 = 0, which gives color 0 and sprite Next01.
		int _index = color.IndexOf(currentColorIndex);
		_index = (_index+1)%color.Count; 
		currentColorIndex = color[_index];
		if (currentColorIndex == 0)
		{
			_sprite.SetSprite("Next01");
		}
		else if (currentColorIndex == 1)
		{
			_sprite.SetSprite("Next02");
		}
		else
		{
			_sprite.SetSprite("Next03");
		}
	}
}
