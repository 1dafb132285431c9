/*
 * Friend-slot cutscene. Each animation frame scales the flag by curve.x and the sword by curve.y
 * through the tk2d sprite scale rather than the transform. Setup starts a looping pulse on the
 * sword overlay and plays a sound.
 */
using UnityEngine;

public class CA_FriendSlot : CutsceneAnimationObject
{
	public tk2dSprite sword_Sprite;
	public tk2dSprite flag_Sprite;
	public tk2dSprite swordOverlay_Sprite;
	
	
	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		transform.localScale = Vector3.one;
		flag_Sprite.scale = new Vector3(curve.x, curve.x, curve.x);
		sword_Sprite.scale = new Vector3(curve.y, curve.y, curve.y);
	}
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .8f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (i => {
			
			// Halving the 1-to-0 tween keeps the overlay alpha between 0.5 and 0.
			float newVal1 = ((float)i) * .5f;
		
			swordOverlay_Sprite.color = new Color(1, 1, 1, newVal1);
			
		})));
		
		AudioController.sfx.Play (TOS.SfxId.CUTSCENE_FX01);
	}
}
