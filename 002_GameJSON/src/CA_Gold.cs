/*
 * Gold cutscene that, after base setup, starts two independent looping alpha tweens on the gold
 * overlays and plays a sound.
 */
using UnityEngine;

public class CA_Gold : CutsceneAnimationObject 
{
	public tk2dSprite gold_Sprite;
	public tk2dSprite goldOverlay1_Sprite;
	public tk2dSprite goldOverlay2_Sprite;
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.7f, "to", 0.2f, "time", .7f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (newVal2 => {

			goldOverlay1_Sprite.color = new Color(1, 1, 1, (float)newVal2);
			
		})));
		
		// This tween has a different range and period from the first: 0.3 to 0 over 1.5 s against
		// 0.7 to 0.2 over 0.7 s. The two overlays therefore drift out of step.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.3f, "to", 0.0f, "time", 1.5f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (newVal2 => {

			goldOverlay2_Sprite.color = new Color(1, 1, 1, (float)newVal2);
			
		})));
		
		AudioController.sfx.Play (TOS.SfxId.CUTSCENE_FX01);
	}
}
