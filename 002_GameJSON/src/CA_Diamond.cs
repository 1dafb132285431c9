/*
 * Diamond cutscene. While animating, curve.z scales the main diamond and curve.x and curve.y scale
 * the two stones. Setup starts one looping tween that drives all three overlay alphas at different
 * strengths, then plays a sound.
 */
using UnityEngine;

public class CA_Diamond : CutsceneAnimationObject
{
	public tk2dSprite mainDiamond_Sprite;
	public tk2dSprite stone01_Sprite;
	public tk2dSprite stone02_Sprite;
	public tk2dSprite mainDiamondOverlay_Sprite;
	public tk2dSprite stone01Overlay_Sprite;
	public tk2dSprite stone02Overlay_Sprite;
	
	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		gameObject.transform.localScale = Vector3.one;
		
		mainDiamond_Sprite.transform.localScale = new Vector3(curve.z, curve.z, curve.z);
		stone01_Sprite.transform.localScale = new Vector3(curve.x, curve.x, curve.x);
		stone02_Sprite.transform.localScale = new Vector3(curve.y, curve.y, curve.y);
	}
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .8f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (i => {
			
			// One tween value fans out into three alphas. At i = 1 the values are 0.25, 0.45 and
			// 0.6, so the main diamond overlay gets 0.45, stone01 gets 0.25 and stone02 gets 0.6.
			float newVal1 = ((float)i) * .25f;
			float newVal2 = ((float)i) * .45f;
			float newVal3 = ((float)i) * .6f;
		
			mainDiamondOverlay_Sprite.color = new Color(1, 1, 1, newVal2);
			stone01Overlay_Sprite.color = new Color(1, 1, 1, newVal1);
			stone02Overlay_Sprite.color = new Color(1, 1, 1, newVal3);
			
		})));
		
		AudioController.sfx.Play (TOS.SfxId.CUTSCENE_FX01);
	}
}
