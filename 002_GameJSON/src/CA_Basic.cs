/*
 * Cutscene object that, after base setup, pulses an optional overlay sprite's alpha with a looping
 * tween and plays a configurable sound effect.
 */
using UnityEngine;

public class CA_Basic : CutsceneAnimationObject
{
	public tk2dSprite overlay_Sprite;
	
	public TOS.SfxId sfx = TOS.SfxId.CUTSCENE_FX01;
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		if(overlay_Sprite != null)
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .8f, "looptype", iTween.LoopType.pingPong,
			"onupdate" , (System.Action<object>) (i => {
				
				// The tween runs 1 to 0 and back, and scaling by 0.8 caps alpha at 0.8; for
				// example, i = 0.5 gives 0.4.
				float newVal2 = ((float)i) * .8f;
				overlay_Sprite.color = new Color (overlay_Sprite.color.r, overlay_Sprite.color.g, overlay_Sprite.color.b, newVal2);
				
			})));
		}
		
		AudioController.sfx.Play (sfx);
	}
}
