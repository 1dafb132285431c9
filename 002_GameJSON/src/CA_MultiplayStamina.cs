/*
 * Multiplayer stamina cutscene that plays a sound at setup and scales its stamina sprite uniformly
 * by curve.x on each animation frame.
 */
using UnityEngine;

public class CA_MultiPlayStamina : CutsceneAnimationObject
{
	public tk2dSprite stamina_Sprite;
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.5f, "time", .8f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (i => {
		})));
		
		AudioController.sfx.Play(TOS.SfxId.CUTSCENE_FX01);
	}
	
	
	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		// The root is forced to unit scale each frame, so only the sprite's own scale follows the
		// curve.
		transform.localScale = Vector3.one;
		stamina_Sprite.transform.localScale = new Vector3(curve.x, curve.x, curve.x);
	}
}
