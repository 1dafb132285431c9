/*
 * Turns a yin-yang sprite in proportion to the drag value. When mLuckyDraw.drawMachineEffectType
 * is 1, it also fades in shadow and light overlays once the value passes a negative threshold.
 * InitAnimation hides every overlay and cloud, initialises movingCloudController, and starts an
 * iTween fade that brings the clouds to full opacity. UpdateAnimation and EndAnimation share
 * isJackpotLightOn and the overlay sprites. OnDestroy fades the background music in and stops
 * iTween on several sprites' objects.
 */
using System;
using System.Collections;
using UnityEngine;

public class DrawCard_OptionPart_EightImmortals : DrawCard_OptionPart
{
	public Transform yinYangSprite;

	public tk2dSprite shadowOverlaySprite;

	public tk2dSprite shadowOverlay2Sprite;

	public tk2dSprite lightOverlaySprite;

	public tk2dSprite lightOverlay2Sprite;

	public tk2dSprite cloud1Sprite;

	public tk2dSprite cloud2Sprite;

	public tk2dSprite cloud3Sprite;

	public tk2dSprite movingCloud1Sprite;

	public tk2dSprite movingCloud2Sprite;

	public tk2dSprite movingCloud3Sprite;

	public MovingCloudController movingCloudController;

	/// <summary>
	/// Drag value for one full yinYangSpin turn: val 685 shows 360 degrees and val -342.5 shows
	/// -180.
	/// </summary>
	private float max = 685f;

	private float yinYangSpin = 360f;

	/// <summary>
	/// Overlays light only when valShow drops below -0.8, that is, when val is below -548. Positive
	/// drags never trigger them.
	/// </summary>
	private float jackpotLightLimit = 0.8f;

	private float valShow;

	private bool isJackpotLightOn;

	private float cloudVal;

	private float shadowVal;

	private float lightVal;

	private float delay;

	private iTween.EaseType easeType = iTween.EaseType.linear;

	private float cloudDelay = 1f;

	private bool isCloudComplete;

	private float duration = 0.5f;

	private float cloudDuration = 1f;

	public override IEnumerator InitAnimation()
	{
		shadowOverlaySprite.color = new Color(1f, 1f, 1f, 0f);
		shadowOverlay2Sprite.color = new Color(1f, 1f, 1f, 0f);
		lightOverlaySprite.color = new Color(1f, 1f, 1f, 0f);
		lightOverlay2Sprite.color = new Color(1f, 1f, 1f, 0f);
		movingCloudController.Init();
		cloud1Sprite.color = new Color(1f, 1f, 1f, 0f);
		cloud2Sprite.color = new Color(1f, 1f, 1f, 0f);
		cloud3Sprite.color = new Color(1f, 1f, 1f, 0f);
		movingCloud1Sprite.color = new Color(1f, 1f, 1f, 0f);
		movingCloud2Sprite.color = new Color(1f, 1f, 1f, 0f);
		movingCloud3Sprite.color = new Color(1f, 1f, 1f, 0f);
		// The tween runs on cloud1's object, but its update sets the alpha of all six clouds. They
		// fade in over one second after a one-second delay.
		iTween.ValueTo(((Component)cloud1Sprite).gameObject, iTween.Hash("delay", cloudDelay, "from", (object)0f, "to", (object)1f, "time", cloudDuration, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", new Action<object>(delegate(object newVal)
		{
			cloudVal = (float)newVal;
			cloud1Sprite.color = new Color(1f, 1f, 1f, cloudVal);
			cloud2Sprite.color = new Color(1f, 1f, 1f, cloudVal);
			cloud3Sprite.color = new Color(1f, 1f, 1f, cloudVal);
			movingCloud1Sprite.color = new Color(1f, 1f, 1f, cloudVal);
			movingCloud2Sprite.color = new Color(1f, 1f, 1f, cloudVal);
			movingCloud3Sprite.color = new Color(1f, 1f, 1f, cloudVal);
		}), "oncomplete", new Action<object>(delegate
		{
			cloud1Sprite.color = new Color(1f, 1f, 1f, 1f);
			cloud2Sprite.color = new Color(1f, 1f, 1f, 1f);
			cloud3Sprite.color = new Color(1f, 1f, 1f, 1f);
			movingCloud1Sprite.color = new Color(1f, 1f, 1f, 1f);
			movingCloud2Sprite.color = new Color(1f, 1f, 1f, 1f);
			movingCloud3Sprite.color = new Color(1f, 1f, 1f, 1f);
		})));
		isCloudComplete = true;
		// Finishes at once; iTween carries the fade on after the coroutine ends.
		yield break;
	}

	public override void UpdateAnimation(float val)
	{
		valShow = val / max;
		yinYangSprite.eulerAngles = new Vector3(0f, 0f, valShow * yinYangSpin);
		if (mLuckyDraw.drawMachineEffectType == 1)
		{
			// Once lit, each update pins the shadow and light overlays at full alpha.
			if (isJackpotLightOn)
			{
				shadowOverlaySprite.color = new Color(1f, 1f, 1f, 1f);
				lightOverlaySprite.color = new Color(1f, 1f, 1f, 1f);
			}
			else if (valShow < 0f - jackpotLightLimit)
			{
				// Set before the tweens start, so this branch runs only once per instance.
				isJackpotLightOn = true;
				iTween.ValueTo(((Component)shadowOverlaySprite).gameObject, iTween.Hash("delay", delay, "from", (object)0f, "to", (object)1f, "time", duration, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", new Action<object>(delegate(object newVal)
				{
					shadowVal = (float)newVal;
					shadowOverlaySprite.color = new Color(1f, 1f, 1f, shadowVal);
					lightOverlaySprite.color = new Color(1f, 1f, 1f, shadowVal);
					lightOverlay2Sprite.color = new Color(1f, 1f, 1f, shadowVal);
				}), "oncomplete", new Action<object>(delegate
				{
					shadowOverlaySprite.color = new Color(1f, 1f, 1f, 1f);
					lightOverlaySprite.color = new Color(1f, 1f, 1f, 1f);
					lightOverlay2Sprite.color = new Color(1f, 1f, 1f, 1f);
				})));
				// The second shadow overlay fades only to 0.65, over the same half second.
				iTween.ValueTo(((Component)shadowOverlay2Sprite).gameObject, iTween.Hash("delay", delay, "from", (object)0f, "to", (object)0.65f, "time", duration, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", new Action<object>(delegate(object newVal)
				{
					shadowVal = (float)newVal;
					shadowOverlay2Sprite.color = new Color(1f, 1f, 1f, shadowVal);
				}), "oncomplete", new Action<object>(delegate
				{
					shadowOverlay2Sprite.color = new Color(1f, 1f, 1f, 0.65f);
				})));
			}
		}
	}

	public override IEnumerator EndAnimation()
	{
		// Snaps the overlays to their final alphas, so the end state matches the lit state even if
		// the threshold was never crossed or a fade was still running.
		if (mLuckyDraw.drawMachineEffectType == 1)
		{
			shadowOverlaySprite.color = new Color(1f, 1f, 1f, 1f);
			shadowOverlay2Sprite.color = new Color(1f, 1f, 1f, 0.65f);
			lightOverlaySprite.color = new Color(1f, 1f, 1f, 1f);
			lightOverlay2Sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		yield break;
	}

	private void OnDestroy()
	{
		AudioController.bgm.FadeIn(null);
		iTween.Stop(((Component)cloud1Sprite).gameObject);
		iTween.Stop(((Component)cloud2Sprite).gameObject);
		iTween.Stop(((Component)cloud3Sprite).gameObject);
		iTween.Stop(((Component)shadowOverlaySprite).gameObject);
		iTween.Stop(((Component)lightOverlaySprite).gameObject);
	}
}
