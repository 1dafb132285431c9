/*
 * Runs one themed draw-card presentation. InitAnimation sets the enter and exit animation names
 * and the trigger name, hides the mask, clears drawCondition, plays the intro sound and queues the
 * "instructions" clip two seconds later. UpdateAnimation then sets drawCondition whenever its
 * input is positive. EndAnimation picks the "jackpot" or "normal" clip from the lucky draw's
 * effect type. OnDestroy stops tweens on the egg and surround objects before the base cleanup
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapCard_OptionPart_CrashFever : TapCard_OptionPart
{
	public GameObject egg_GO;

	public GameObject surround_GO;

	public Animation CF_Anim;

	public GameObject mask;

	public tk2dSprite blackBG;

	private bool playing;

	/// <summary>
	/// Length in seconds of the DarkenBG fade.
	/// </summary>
	private float duration = 3f;

	private float newPos = 0.5f;

	public override IEnumerator InitAnimation()
	{
		drawCardMachineEnterAnimationName = "CFInitAnim";
		drawCardMachineExitAnimationName = "CFEndAnim";
		drawCardTrigger = "EggStart";
		mask.SetActive(false);
		drawCondition = false;
		playing = true;
		PlayAudioIntro();
		// Invoke finds the method by its name string, so renaming StartInstructions breaks this
		// call without a compile error.
		Invoke("StartInstructions", 2f);
		yield break;
	}

	public override void UpdateAnimation(float val)
	{
		drawCondition = val > 0f;
	}

	public override void PlayAnimation(string str)
	{
	}

	public override IEnumerator EndAnimation()
	{
		// Effect type 1 selects the jackpot clip, and every other value falls back to the normal
		// clip.
		if (mLuckyDraw.drawMachineEffectType == 1)
		{
			CF_Anim.Play("jackpot");
		}
		else
		{
			CF_Anim.Play("normal");
		}
		yield break;
	}

	private void OnDestroy()
	{
		iTween.Stop(egg_GO);
		iTween.Stop(surround_GO);
		base.OnDestroy();
	}

	private void StartInstructions()
	{
		CF_Anim.Play("instructions");
	}

	public void DarkenBG()
	{
		blackBG.gameObject.SetActive(true);
		iTween.ValueTo(blackBG.gameObject, iTween.Hash(new object[12]
		{
			"delay", 0f,
			"from", 0f,
			"to", 0.8f,
			"time", duration,
			"easetype", iTween.EaseType.linear,
			"onupdate", new Action<object>(delegate(object newVal)
			{
				float alpha = (float)newVal;
				// RGB is reset to white on each update, so only alpha changes, going from 0 to
				// 0.8.
				blackBG.color = new Color(1f, 1f, 1f, alpha);
			})
		}));
	}

	public void PlayAudioIntro()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.CF_se_flight00), true, false);
	}

	public void PlayAudioTouch()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.CF_se_warmLighting01), true, false);
	}

	public void PlayAudioLightFlash()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.CF_se_pop02), true, false);
	}

	public void PlayAudioFinalFlash()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.CF_se_popStrong03), true, false);
	}

	public void PlayAudioShoot()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.CF_se_popShoot03), true, false);
	}
}
