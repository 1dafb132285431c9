/*
 * Sets a selection button's caption and picks its sprite by element. The three sprite ids are
 * looked up by name again on every SetUp call.
 */
using UnityEngine;

public class Register_ParnterSelection_Prefab : Button
{
	public tk2dSprite spriteTexture;

	public TextMesh selection_TM;

	public string earth_SpriteName;

	public string fire_SpriteName;

	public string water_SpriteName;

	private int _earth_SpriteId;

	private int _fire_SpriteId;

	private int _water_SpriteId;

	public void SetUp(string in_title, Element.ID id)
	{
		selection_TM.GetComponent<TextContent>().Text = in_title;
		_fire_SpriteId = spriteTexture.GetSpriteIdByName(fire_SpriteName);
		_earth_SpriteId = spriteTexture.GetSpriteIdByName(earth_SpriteName);
		_water_SpriteId = spriteTexture.GetSpriteIdByName(water_SpriteName);
		switch (id)
		{
		case Element.ID.FIRE:
			spriteTexture.spriteId = _fire_SpriteId;
			break;
		case Element.ID.WATER:
			spriteTexture.spriteId = _water_SpriteId;
			break;
		// GRASS is shown with the earth sprite. Any element not listed here falls back to the fire
		// sprite.
		case Element.ID.GRASS:
			spriteTexture.spriteId = _earth_SpriteId;
			break;
		default:
			spriteTexture.spriteId = _fire_SpriteId;
			break;
		}
	}
}
