/*
 * Drives bulbs, a second light, a barometer needle, clock hands, gears, smoke, lightning lines and
 * a spark sound from one drag value, and they intensify as it nears bigRewardVal. InitAnimation
 * hides effects, reads the first card and the big-reward flag, randomizes gear speeds, toggles the
 * component across two waits, then copies option_Mat's textures and takes the secondary SFX
 * channel. UpdateAnimation stores the value and calls Animation, which recomputes every effect on
 * each call. EndAnimation resets the shared machine top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawCard_OptionPart_AncientCelebrity : DrawCard_OptionPart
{
	private bool isFirstTouch = true;

	private bool isPlaying;

	public bool bigReward;

	/// <summary>
	/// Threshold for moveVal. Most effects scale by moveVal / bigRewardVal, so at 350 bulbs go
	/// solid (on big rewards), smoke starts and lightning shows on every call.
	/// </summary>
	public int bigRewardVal = 350;

	public float ratioScale;

	public float moveVal;

	public int monsterId;

	public List<tk2dSprite> lightBulbs;

	public float blackMaxValue = 100f;

	public List<Transform> gears;

	public tk2dSprite light_mc2;

	public Transform barometer;

	public Transform hourHand;

	public Transform minuteHand;

	public GameObject topCover;

	public tk2dSprite black;

	public float alpha = 0.2f;

	public float alphaMin;

	public float alphaMax = 0.2f;

	/// <summary>
	/// Per-bulb countdown in seconds. A positive value keeps the bulb lit, and a bulb can relight
	/// only after its count has fallen to -lightTime or below.
	/// </summary>
	public float[] lightCountTime;

	public float lightTime = 0.05f;

	public float light_mc2_time;

	public MeshRenderer light_mc2_meshRender;

	public Material light_mc2_material;

	public int flashValueMin;

	public int flashValueMaxBase;

	public int flashValueMax;

	public int randomFlashValue_Min = 15;

	public int randomFlashValue_Max = 25;

	public float timeDeltaTime;

	public float barometerMoving;

	public float barometerMin = 150f;

	public float barometerMax = -136f;

	public float clockSpeed = 100f;

	public float drawClockSpeedMax = 1000f;

	public float barometerAmplitude = 1000f;

	public float totalSpeed = 5f;

	public float totalSpeedMin = 5f;

	public float totalSpeedMax = 100f;

	public float[] gearsSpeed;

	public ParticleSystem smokePSLeft;

	public ParticleSystem smokePSRight;

	public List<LineRenderer> lineRenderers;

	public List<ParticleSystem> electricityPs;

	public float drawCardValue;

	public bool endAnimation;

	public int randomLightningValue_Min = 10;

	public int randomLightningValue_Max = 30;

	public float bigRewardEffectStart = 200f;

	public bool playElectricSound;

	private AudioController.SFX wheelsfx;

	public float currentSpeed = 1f;

	public float testingSpeed;

	private AudioController.SFX sfx;

	public float soundPlayTime;

	public float soundPlayTimeMax = 0.5f;

	public float sfxTime;

	public override IEnumerator InitAnimation()
	{
		for (int i = 0; i < lineRenderers.Count; i++)
		{
			lineRenderers[i].gameObject.SetActive(value: false);
		}
		ratioScale = Common.SCALE_TO_169_RATIO;
		// Only the first card is read. Its monsterId selects the extra light_mc2 effect in
		// Animation and EndAnimation.
		monsterId = mLuckyDraw.cards[0].monsterId;
		if (mLuckyDraw.drawMachineEffectType == 1)
		{
			bigReward = true;
		}
		timeDeltaTime = Time.deltaTime;
		lightCountTime = new float[lightBulbs.Count];
		black.color = new Color(1f, 1f, 1f, 0.039215688f);
		foreach (tk2dSprite lightBulb in lightBulbs)
		{
			lightBulb.color = new Color(1f, 1f, 1f, 0f);
		}
		light_mc2.color = new Color(1f, 1f, 1f, 0f);
		gearsSpeed = new float[gears.Count];
		for (int j = 0; j < gearsSpeed.Length; j++)
		{
			// Random.Range with ints excludes its max, so each gear gets 8 or 9 with a random
			// sign. A value of -9 spins that gear backwards at nine times totalSpeed.
			gearsSpeed[j] = UnityEngine.Random.Range(8, 10) * ((UnityEngine.Random.value > 0.5f) ? 1 : (-1));
		}
		Debug.Log("[AncientCelebrity] InitAnimation");
		((Component)this).gameObject.SetActive(value: true);
		yield return new WaitForSeconds(1.3333334f);
		((Behaviour)this).enabled = true;
		Debug.Log("[AncientCelebrity] GameObject enabled");
		yield return new WaitForSeconds(2.3333333f);
		((Behaviour)this).enabled = false;
		Debug.Log("[AncientCelebrity] GameObject disabled");
		topCover.SetActive(value: true);
		Debug.Log("Time : " + Time.time);
		light_mc2_material.SetTexture("_MainTex", option_Mat.GetTexture("_MainTex"));
		light_mc2_material.SetTexture("_AlphaTex", option_Mat.GetTexture("_AlphaTex"));
		for (int k = 0; k < lineRenderers.Count; k++)
		{
			lineRenderers[k].gameObject.SetActive(value: true);
		}
		// sfx is set only here, and Animation calls sfx.GetTime, so UpdateAnimation must not run
		// before this coroutine finishes.
		sfx = AudioController.sfx_secondary;
	}

	public override void UpdateAnimation(float val)
	{
		drawCardValue = val;
		Animation(drawCardValue);
	}

	public override void FirstTouch()
	{
		if (isFirstTouch)
		{
			isFirstTouch = false;
		}
	}

	public override IEnumerator EndAnimation()
	{
		DrawCard_FriendDraw_View instance = DrawCard_FriendDraw_View.instance;
		instance.drawCardEffect2.machinetop_GO.transform.localPosition = Vector3.zero;
		endAnimation = true;
		if (monsterId == 2006 || monsterId == 2007)
		{
			light_mc2.color = new Color(1f, 1f, 1f, 1f);
		}
		yield return new WaitForSeconds(1f);
	}

	public void Animation(float val)
	{
		moveVal = Mathf.Abs(val) * ratioScale;
		for (int i = 0; i < lightBulbs.Count; i++)
		{
			tk2dSprite bulb = lightBulbs[i];
			if (moveVal < (float)bigRewardVal || !bigReward)
			{
				// The flash window grows with moveVal. Without a big reward, moveVal 700 gives
				// 700/350/6 ≈ 0.33, and 0.33 × 25 adds 8 (at most 4 × 25). With one, moveVal 175
				// gives 0.25 and adds 6.
				flashValueMax = flashValueMaxBase + (int)((float)randomFlashValue_Max * ((!bigReward) ? Math.Min(4f, moveVal / (float)bigRewardVal / 6f) : (moveVal / (float)bigRewardVal / 2f)));
				// The roll is whole hundredths of a second modulo a random 15–24. A roll inside
				// [flashValueMin, flashValueMax] lights the bulb for lightTime seconds.
				int flashRoll = (int)(Time.time * 100f) % UnityEngine.Random.Range(randomFlashValue_Min, randomFlashValue_Max);
				if (flashRoll >= flashValueMin && flashRoll <= flashValueMax && lightCountTime[i] <= 0f - lightTime)
				{
					lightCountTime[i] = lightTime;
				}
				else
				{
					lightCountTime[i] -= Time.deltaTime;
				}
				if (lightCountTime[i] > 0f)
				{
					// Alpha adds (1 - alpha - alphaMax) for each whole multiple of bigRewardVal.
					// With the initializers, moveVal 200 gives 0.2–0.4 and moveVal 350 gives
					// 0.8–1.0.
					bulb.color = new Color(1f, 1f, 1f, alpha + UnityEngine.Random.Range(alphaMin, alphaMax) + (1f - alpha - alphaMax) * (float)((int)(moveVal / (float)bigRewardVal)));
				}
				else
				{
					bulb.color = new Color(1f, 1f, 1f, 0f);
				}
			}
			else
			{
				bulb.color = new Color(1f, 1f, 1f, 1f);
			}
		}
		if ((monsterId == 2006 || monsterId == 2007) && moveVal > (float)bigRewardVal)
		{
			int flashRoll = (int)(Time.time * 100f) % UnityEngine.Random.Range(randomFlashValue_Min, randomFlashValue_Max);
			if (flashRoll >= flashValueMin && flashRoll <= flashValueMax)
			{
				light_mc2_time = lightTime;
			}
			else
			{
				light_mc2_time -= Time.deltaTime;
			}
			if (light_mc2_time > 0f)
			{
				light_mc2.color = new Color(1f, 1f, 1f, UnityEngine.Random.Range(alphaMin, alphaMax) + 0.5f);
			}
			else
			{
				light_mc2.color = new Color(1f, 1f, 1f, 0f);
			}
		}
		else
		{
			light_mc2.color = new Color(1f, 1f, 1f, 0f);
		}
		// The phase grows by 100 per second and wraps at 3000. Mathf.Sin reads it as radians,
		// which gives the big-reward wobble.
		barometerMoving = (barometerMoving + Time.deltaTime * 100f) % 3000f;
		if (moveVal <= (float)bigRewardVal)
		{
			// Example: moveVal 175 gives 150 + 0.5 × (-136 - 150) = 7 degrees.
			float z = barometerMin + Math.Min(1f, moveVal / (float)bigRewardVal) * (barometerMax - barometerMin);
			barometer.rotation = Quaternion.Euler(0f, 0f, z);
		}
		else if (bigReward)
		{
			// Oscillates around barometerMax by barometerAmplitude × π/180, about ±17.5 degrees
			// with 1000.
			barometer.rotation = Quaternion.Euler(0f, 0f, barometerMax + barometerAmplitude * Mathf.Sin(barometerMoving) * 3.1415927f / 180f);
		}
		else
		{
			barometer.rotation = Quaternion.Euler(0f, 0f, barometerMax);
		}
		// At rest the hands turn at -clockSpeed degrees per second, with the hour hand at a
		// twelfth of that. Once dragged they turn the other way, scaled by moveVal / bigRewardVal.
		if (moveVal < 1f)
		{
			hourHand.Rotate(0f, 0f, (0f - clockSpeed) / 12f * Time.deltaTime);
			minuteHand.Rotate(0f, 0f, (0f - clockSpeed) * Time.deltaTime);
		}
		else
		{
			hourHand.Rotate(0f, 0f, drawClockSpeedMax / 12f * Time.deltaTime * (moveVal / (float)bigRewardVal));
			minuteHand.Rotate(0f, 0f, drawClockSpeedMax * Time.deltaTime * (moveVal / (float)bigRewardVal));
		}
		// Not clamped: moveVal 0 gives 5, 350 gives 100 and 700 gives 195.
		totalSpeed = totalSpeedMin + (totalSpeedMax - totalSpeedMin) * moveVal / (float)bigRewardVal;
		for (int j = 0; j < gears.Count; j++)
		{
			gears[j].Rotate(0f, 0f, totalSpeed * Time.deltaTime * gearsSpeed[j]);
		}
		if (bigReward && moveVal >= (float)bigRewardVal)
		{
			smokePSLeft.gameObject.SetActive(value: true);
			smokePSLeft.Play();
			smokePSRight.gameObject.SetActive(value: true);
			smokePSRight.Play();
		}
		else
		{
			smokePSLeft.Stop();
			smokePSRight.Stop();
		}
		for (int k = 0; k < lineRenderers.Count; k++)
		{
			GameObject lightningObject = lineRenderers[k].gameObject;
			// Both bounds shrink as moveVal rises and clamp at 1. From 350 up, Random.Range(1, 1)
			// returns 1, the roll is always 0 and every line shows. At rest the modulus is 10–29.
			int lightningRangeMax = Math.Max(1, randomLightningValue_Max - (int)((float)randomLightningValue_Max * moveVal / (float)bigRewardVal));
			int lightningRangeMin = Math.Max(1, randomLightningValue_Min - (int)((float)randomLightningValue_Min * moveVal / (float)bigRewardVal));
			int lightningRoll = (int)(Time.time * 10000f) % UnityEngine.Random.Range(lightningRangeMin, lightningRangeMax);
			if (lightningRoll == 0)
			{
				lightningObject.SetActive(value: true);
			}
			else
			{
				lightningObject.SetActive(value: false);
			}
		}
		bool playSpark = false;
		// Odds fall from 57 at rest to 1 at the threshold. A hit opens a 0.4–0.6 s spark window,
		// and the sound plays for as long as it lasts.
		int sparkOdds = UnityEngine.Mathf.Max((int)(57f - 56f * (moveVal / (float)bigRewardVal)), 1);
		if ((int)(Time.time * 10000f) % sparkOdds == 0)
		{
			soundPlayTime = soundPlayTimeMax * UnityEngine.Random.Range(0.8f, 1.2f);
		}
		if (soundPlayTime >= 0f)
		{
			soundPlayTime -= Time.deltaTime;
			playSpark = true;
		}
		sfxTime = sfx.GetTime();
		if (playSpark && !sfx.isPlaying)
		{
			sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electricity_spark), true, false);
			sfx.SetPitch(currentSpeed);
		}
		else if (!playSpark)
		{
			sfx.Stop();
		}
	}

	private void OnDestroy()
	{
		AudioController.bgm.FadeIn(null);
	}
}
