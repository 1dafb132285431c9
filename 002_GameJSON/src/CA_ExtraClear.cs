/*
 * Extra-clear cutscene with four effect sprites. Setup hides all four and plays the stage-clear
 * sound. Each animation frame then sets every sprite's alpha and its x and y from one curve
 * channel: curve.z for sprites 1 and 2, curve.x for sprite 3 and curve.y for sprite 4.
 */
using UnityEngine;

public class CA_ExtraClear : CutsceneAnimationObject
{
	public tk2dSprite efc01_Sprite;
	public tk2dSprite efc02_Sprite;
	public tk2dSprite efc03_Sprite;
	public tk2dSprite efc04_Sprite;
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		// Alpha starts at 0, so the sprites stay invisible until the first animation frame sets
		// them from the curve.
		efc01_Sprite.color = new Color(1, 1, 1, 0);
		efc02_Sprite.color = new Color(1, 1, 1, 0);
		efc03_Sprite.color = new Color(1, 1, 1, 0);
		efc04_Sprite.color = new Color(1, 1, 1, 0);
		
		AudioController.sfx.Play (TOS.SfxId.STAGE_CLEAR);
	}
	
	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		transform.localScale = Vector3.one;
		
		efc01_Sprite.color = new Color(1, 1, 1, curve.z);
		efc02_Sprite.color = new Color(1, 1, 1, curve.z);
		
		// Each axis passes a fixed value, 0 and the sprite's curve channel to Common.GetNormal.
		// The z coordinate is kept from the sprite's current position.
		float x = Common.GetNormal(65f, 0, curve.z);
		float y = Common.GetNormal(75f, 0, curve.z);
		float x1 = Common.GetNormal(75f, 0, curve.z);
		float y1 = Common.GetNormal(150f, 0, curve.z);
		
		efc01_Sprite.transform.localPosition = new Vector3(x, y, efc01_Sprite.transform.localPosition.z);
		efc02_Sprite.transform.localPosition = new Vector3(x1, y1, efc02_Sprite.transform.localPosition.z);
		
		
		efc03_Sprite.color = new Color(1, 1, 1, curve.x);
		efc04_Sprite.color = new Color(1, 1, 1, curve.y);
		

		x = Common.GetNormal(-75f, 0, curve.x);
		y = Common.GetNormal(180, 0, curve.x);
		x1 = Common.GetNormal(150f, 0, curve.y);
		y1 = Common.GetNormal(180, 0, curve.y);
		
		efc03_Sprite.transform.localPosition = new Vector3(x, y, efc03_Sprite.transform.localPosition.z);
		efc04_Sprite.transform.localPosition = new Vector3(x1, y1, efc04_Sprite.transform.localPosition.z);
	}
	
	public override void OnStay ()
	{
		base.OnStay ();
	}
}
