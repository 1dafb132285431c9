/*
 * Plays the level-up sound on setup, fades a shield overlay in with the curve's x value, then
 * pulses its alpha while the cutscene stays.
 */
using UnityEngine;

public class CA_UserLevelUp : CutsceneAnimationObject
{
	public tk2dSprite shieldOverlay_Sprite;

	public override void OnStartAnimation(float offset, Vector3 curve)
	{
		gameObject.transform.localScale = Vector3.one;
		shieldOverlay_Sprite.color = new Color(1f, 1f, 1f, curve.x);
	}

	public override void OnSetup(object data)
	{
		base.OnSetup(data);
		AudioController.sfx.Play(TOS.SfxId.LEVEL_UP);
	}

	public override void OnStay()
	{
		base.OnStay();
		// Loops the overlay alpha from 0 to 0.65 and back, one second each way.
		iTween.ValueTo(gameObject, iTween.Hash(new object[]{
			"from",
			0f,
			"to",
			0.65f,
			"looptype",
			iTween.LoopType.pingPong,
			"time",
			1f,
			"onupdate",
			(System.Action<object>)(newVal2 => { shieldOverlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal2); })
		}));
	}
}
