/*
 * Plays a long timed reveal. Setup must run before EndAnimation: it shifts the backgrounds, finger
 * and saber by the screen ratio and computes saberYOffset, using fixed positions on 4:3 screens.
 * EndAnimation disables tapping, starts particles and sounds, dims bg1, and spins the wheels and
 * circles. It then lifts and scales bg1 while fading needFadeSpr, fires the saber blast, and on
 * effect type 1 fades in a pulsing card glow. Finally it sweeps the saber through indices 0 to 5
 * of saberRotationList and saberEndPosList, so each list needs six entries. It ends by swapping
 * masks and sliding secondMask, with bg2 hidden afterwards by Invoke.
 */
using System;
using System.Collections;
using UnityEngine;

public class TapCard_OptionPart_KonoSuba : TapCard_OptionPart
{
	public tk2dSprite bg1;

	public tk2dSprite bg2;

	public GameObject upCircle;

	public GameObject upCircleShadow;

	public GameObject ball;

	public GameObject midCircle;

	public GameObject bottomCircle;

	public GameObject[] wheels;

	public GameObject ballPS;

	public GameObject starPS;

	public GameObject starPS2;

	public tk2dSprite[] needFadeSpr;

	public GameObject saberPS;

	public GameObject saberEndPS;

	public GameObject blastPS;

	public GameObject cardGlowPS;

	public tk2dSprite cardGlowSpr;

	public Vector3[] saberRotationList;

	public Vector3[] saberEndPosList;

	public GameObject firstMask;

	public tk2dUIMask secondMask;

	public GameObject printPS;

	public GameObject print2PS;

	public GameObject snowPS;

	public GameObject snowPS2;

	public BoxCollider tapBtn;

	/// <summary>
	/// Saber yaw spread computed in Setup and applied alternately across the five sweeps in
	/// EndAnimation.
	/// </summary>
	private float saberYOffset;

	public void Setup()
	{
		// At a ratio of 1.1875, ratioStep is 1: the backgrounds move by -100, the saber by (71,
		// 135), and saberYOffset becomes 2.6.
		float ratioStep = (Common.SCALE_TO_169_RATIO - 1f) / 0.1875f;
		float yOffset = ratioStep * -100f;
		bg2.transform.localPosition += new Vector3(0f, yOffset);
		bg1.transform.localPosition += new Vector3(0f, yOffset);
		fingerInitialLocalPosition += new Vector3(0f, yOffset);
		saberPS.transform.localPosition += new Vector3(ratioStep * 71f, ratioStep * 135f);
		saberYOffset = ratioStep * 2.6f;
		// Negative offsets are stretched by 1.4. At a ratio of 0.90625, ratioStep is -0.5, so -1.3
		// becomes -1.82.
		saberYOffset = ((!(saberYOffset < 0f)) ? saberYOffset : (saberYOffset * 1.4f));
		// On 4:3 screens the saber and background positions are replaced, but the finger shift and
		// saberYOffset keep their computed values.
		if (Common.RATIO == "4:3")
		{
			saberPS.transform.localPosition = new Vector3(272.5f, 440f, saberPS.transform.localPosition.z);
			bg2.transform.localPosition = new Vector3(bg2.transform.localPosition.x, 10f, bg2.transform.localPosition.z);
			bg1.transform.localPosition = new Vector3(bg1.transform.localPosition.x, 10f, bg1.transform.localPosition.z);
		}
	}

	public override IEnumerator InitAnimation()
	{
		drawCondition = false;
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
		tapBtn.enabled = false;
		DrawCard_FriendDraw_View.KillFinger();
		ballPS.gameObject.SetActive(true);
		starPS.gameObject.SetActive(true);
		starPS2.gameObject.SetActive(true);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.konoSuba_Start), true, false);
		AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.konoSuba_Mech), true, false);
		// bg1's RGB dims from 1 to 0.6 over 1.5 s, and its alpha stays at 1.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[10]
		{
			"from", 1f,
			"to", 0.6f,
			"time", 1.5f,
			"easetype", iTween.EaseType.linear,
			"onupdate", new Action<object>(delegate(object val)
			{
				Color color = (bg1.color = new Color((float)val, (float)val, (float)val, 1f));
			})
		}));
		// The first two wheels turn 2000 degrees in the negative direction and the others in the
		// positive one, all over 7 s.
		for (int i = 0; i < wheels.Length; i++)
		{
			int direction = 1;
			if (i < 2)
			{
				direction = -1;
			}
			iTween.RotateAdd(wheels[i], iTween.Hash(new object[8] { "time", 7f, "z", 2000f * (float)direction, "easetype", iTween.EaseType.easeInOutSine, "islocal", true }));
		}
		// Seven steps 1 s apart. In each, bottomCircle clicks 20 degrees and upCircle turns by a
		// random angle, and the shadow copies upCircle's rotation on every update.
		for (int j = 0; j < 7; j++)
		{
			iTween.RotateAdd(bottomCircle, iTween.Hash(new object[10] { "z", 20f, "time", 0.35f, "delay", 1f * (float)j, "islocal", true, "easetype", iTween.EaseType.easeOutBack }));
			iTween.RotateAdd(upCircle, iTween.Hash(new object[12]
			{
				"z", UnityEngine.Random.Range(-180f, 180f),
				"time", 1f,
				"delay", 1f * (float)j,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutBack,
				"onupdate", new Action<object>(delegate
				{
					upCircleShadow.transform.localRotation = upCircle.transform.localRotation;
				})
			}));
		}
		// snowPS2 starts 2 s in, and bg1 begins rising 4 s in.
		yield return new WaitForSeconds(2f);
		snowPS2.gameObject.SetActive(true);
		yield return new WaitForSeconds(2f);
		float posY = bg1.transform.localPosition.y;
		iTween.MoveTo(bg1.gameObject, iTween.Hash(new object[8] { "y", posY + 250f, "time", 3f, "easetype", iTween.EaseType.easeInCubic, "islocal", true }));
		iTween.ScaleTo(bg1.gameObject, iTween.Hash(new object[12]
		{
			"x", 1.3f,
			"y", 1.3f,
			"time", 2f,
			"delay", 1f,
			"easetype", iTween.EaseType.easeInCubic,
			"islocal", true
		}));
		// Only alpha is faded on each sprite, so each keeps its own RGB.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[10]
		{
			"from", 1f,
			"to", 0f,
			"time", 3f,
			"easetype", iTween.EaseType.easeInQuart,
			"onupdate", new Action<object>(delegate(object val)
			{
				for (int k = 0; k < needFadeSpr.Length; k++)
				{
					Color color2 = needFadeSpr[k].color;
					color2.a = (float)val;
					needFadeSpr[k].color = color2;
				}
			})
		}));
		// The saber appears 6.6 s into the sequence, and bg1 is hidden at 7.5 s.
		yield return new WaitForSeconds(2.6f);
		saberPS.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		blastPS.gameObject.SetActive(true);
		snowPS.gameObject.SetActive(true);
		AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.konoSuba_Laser), true, false);
		yield return new WaitForSeconds(0.1f);
		saberEndPS.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		bg1.gameObject.SetActive(false);
		if (mLuckyDraw.drawMachineEffectType == 1)
		{
			cardGlowPS.gameObject.SetActive(true);
			// The glow starts fully transparent, so it does not flash at full strength before the
			// fade-in tween runs.
			cardGlowSpr.color = new Color(1f, 1f, 1f, 0f);
			cardGlowSpr.gameObject.SetActive(true);
			iTween.ValueTo(cardGlowSpr.gameObject, iTween.Hash(new object[10]
			{
				"from", 0f,
				"to", 1f,
				"time", 1f,
				"onupdate", new Action<object>(delegate(object val)
				{
					cardGlowSpr.color = new Color(1f, 1f, 1f, (float)val);
				}),
				"oncomplete", new Action<object>(delegate
				{
					// After the fade-in, the glow pulses between 1 and 0.7 every 0.5 s without
					// end.
					iTween.ValueTo(cardGlowSpr.gameObject, iTween.Hash(new object[10]
					{
						"from", 1f,
						"to", 0.7f,
						"time", 0.5f,
						"looptype", iTween.LoopType.pingPong,
						"onupdate", new Action<object>(delegate(object newval)
						{
							cardGlowSpr.color = new Color(1f, 1f, 1f, (float)newval);
						})
					}));
				})
			}));
		}
		// Five sweeps of 0.4 s each. The offset factor cycles -1, -1/3, 1/3, 1, -1, so with
		// saberYOffset 2.6 the y offsets are +2.6, +0.87, -0.87, -2.6, +2.6.
		for (int k = 0; k < 5; k++)
		{
			iTween.RotateTo(saberPS, iTween.Hash(new object[8]
			{
				"rotation", saberRotationList[k] + new Vector3(0f, saberYOffset * -1f * (((float)(k % 4) - 1.5f) / 1.5f), 0f),
				"islocal", true,
				"time", 0.4f,
				"easetype", iTween.EaseType.easeOutCubic
			}));
			iTween.MoveTo(saberEndPS, iTween.Hash(new object[8]
			{
				"position", saberEndPosList[k],
				"islocal", true,
				"time", 0.4f,
				"easetype", iTween.EaseType.easeOutCubic
			}));
			yield return new WaitForSeconds(0.4f);
		}
		// Index 5 holds the final saber pose, reached over 3 s with linear easing alongside the
		// mask slide.
		firstMask.gameObject.SetActive(false);
		secondMask.gameObject.SetActive(true);
		printPS.gameObject.SetActive(true);
		print2PS.gameObject.SetActive(true);
		iTween.RotateTo(saberPS, iTween.Hash(new object[8]
		{
			"rotation", saberRotationList[5],
			"islocal", true,
			"time", 3f,
			"easetype", iTween.EaseType.linear
		}));
		iTween.MoveTo(saberEndPS, iTween.Hash(new object[8]
		{
			"position", saberEndPosList[5],
			"islocal", true,
			"time", 3f,
			"easetype", iTween.EaseType.linear
		}));
		iTween.MoveTo(secondMask.gameObject, iTween.Hash(new object[8]
		{
			"x", -45.5f,
			"islocal", true,
			"time", 3f,
			"easetype", iTween.EaseType.linear
		}));
		yield return new WaitForSeconds(1.3f);
		// HideBG2 fires 3.325 s after the 3 s slide began, so bg2 disappears only after the slide
		// finishes.
		Invoke("HideBG2", 2.025f);
		// Build is called after the depth change so the mask picks up the new depth.
		secondMask.depth = 40f;
		secondMask.Build();
	}

	public void HideBG2()
	{
		bg2.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		base.OnDestroy();
	}
}
