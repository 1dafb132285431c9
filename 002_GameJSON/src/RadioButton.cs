/*
 * Shows a two-state toggle by swapping which named sprite a tk2d sliced sprite displays; the
 * selected and size setters write straight through to that sprite.
 */
using UnityEngine;

public class RadioButton : MonoBehaviour 
{

	public string selectedName;
	public string unselectedName;

	public tk2dSlicedSprite slicedSprite;

	public float defaultTop = 35;
	public float defaultBot = 35;
	
	public float defaultRight = 35;
	public float defaultLeft = 35;


	private bool _selected;

	private Vector2 _size;

	public void Start()
	{
		_SetBorder();
	}		

	private void _SetBorder()
	{
	}

	public bool selected
	{
		get { return _selected; }
		set
		{
			_selected = value;
			if ( value )
			{
				slicedSprite.SetSprite(selectedName);
			}
			else
			{
				slicedSprite.SetSprite(unselectedName);
			}
		}
	}

	public Vector2 size
	{
		get { return _size; }
		set
		{
			_size = value;
			// Only the sprite's drawn dimensions change, not the transform scale.
			slicedSprite.dimensions = value;
			_SetBorder();
		}
	}

}
