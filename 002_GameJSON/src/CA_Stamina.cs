/*
 * Stamina cutscene. Setup loops the overlay alpha between 1 and 0.5 and plays a sound. Each
 * animation frame scales the stamina sprite by curve.x and the bottle by curve.y.
 */
using UnityEngine;

public class CA_Stamina : CutsceneAnimationObject
{
	public tk2dSprite stamina_Sprite;
	public tk2dSprite staminaBottle_Sprite;
	public tk2dSprite staminaOverlay_Sprite;
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.5f, "time", .8f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (i => {
		
			staminaOverlay_Sprite.color = new Color(1, 1, 1, (float)i);
		})));
		
		AudioController.sfx.Play (TOS.SfxId.CUTSCENE_FX01);
	}
	
	
	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		transform.localScale = Vector3.one;
		stamina_Sprite.transform.localScale = new Vector3(curve.x, curve.x, curve.x);
		staminaBottle_Sprite.transform.localScale = new Vector3(curve.y, curve.y, curve.y);
	}
}
