/*
 * Animates the incomplete scene. Start runs a cart ping-pong tween with a scale flip at each end.
 * Update moves four skull sprites upward at their own speeds while they sway sideways with an
 * amplitude that grows from zero. When a skull rises above yThreshold, its rise and sway reset to
 * the start height and it fades in again over 3 seconds. Update also turns the title character on
 * and off by the clock.
 */
using UnityEngine;
using System;

public class ExhibitExtra_YumChaIncomplete : MonoBehaviour
{
	public GameObject summerCart;
	public GameObject titleChar;
	public tk2dSprite skullEffectA_Sprite;
	public tk2dSprite skullEffectB_Sprite;
	public tk2dSprite skullEffectC_Sprite;
	public tk2dSprite skullEffectD_Sprite;

	/// <summary>
	/// Per-frame sideways offsets, recomputed from Time.time, before they are scaled by the growing
	/// amplitudes.
	/// </summary>
	float aTempX;
	float bTempX;
	float cTempX;
	float dTempX;

	/// <summary>
	/// Sway multipliers that grow linearly from zero. Skull A reaches 6 after 10 seconds, giving a
	/// swing of ±180 units.
	/// </summary>
	float aAmp = 0f;
	float bAmp = 0f;
	float cAmp = 0f;
	float dAmp = 0f;

	/// <summary>
	/// Distance risen since the last reset.
	/// </summary>
	float aTempY;
	float bTempY;
	float cTempY;
	float dTempY;

	/// <summary>
	/// Skull A starts at -2016 and rises 8 units per second, so it passes this height after 316 / 8
	/// = 39.5 seconds.
	/// </summary>
	float yThreshold = -1700f;

	float aSkullStartingY = -2016f;
	float bSkullStartingY = -1963f;
	float cSkullStartingY = -1874f;
	float dSkullStartingY = -2020f;

	// Use this for initialization
	void Start ()
	{
		iTween.ValueTo (summerCart, iTween.Hash ("from", -1592f, "to", 2513f, "time", 8f, "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)((newVal) => {
				summerCart.transform.localPosition = new Vector3(((float)newVal), summerCart.transform.localPosition.y, summerCart.transform.localPosition.z);
		}), "oncomplete", (Action<object>)((newVal) => { 
				summerCart.transform.localScale = new Vector3(summerCart.transform.localScale.x * -1, summerCart.transform.localScale.y, summerCart.transform.localScale.z);;
		} )));
	}
	
	// Update is called once per frame
	void Update ()
	{
		// All four skulls share one phase with a period of 2π seconds and differ only in width.
		aTempX = Mathf.Sin (Time.time) * 30f;
		bTempX = Mathf.Sin (Time.time) * 40f;
		cTempX = Mathf.Sin (Time.time) * 50f;
		dTempX = Mathf.Sin (Time.time) * 60f;

		aAmp += Time.deltaTime * 0.6f;
		bAmp += Time.deltaTime * 0.7f;
		cAmp += Time.deltaTime * 0.55f;
		dAmp += Time.deltaTime * 0.5f;

		aTempY += Time.deltaTime * 8f;
		bTempY += Time.deltaTime * 10f;
		cTempY += Time.deltaTime * 11f;
		dTempY += Time.deltaTime * 9f;

		// The test reads last frame's position. The reset puts the skull back at its start height
		// within this same frame, so each climb starts only one fade-in tween.
		if (skullEffectA_Sprite.gameObject.transform.localPosition.y > yThreshold) {
			aTempY = 0f;
			aAmp = 0f;
			skullEffectA_Sprite.color = new Color (1f, 1f, 1f, 0f);
			iTween.ValueTo (skullEffectA_Sprite.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 3f, "onupdate", (Action<object>)((newVal) => {
				skullEffectA_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			} )));
		}

		if (skullEffectB_Sprite.gameObject.transform.localPosition.y > yThreshold) {
			bTempY = 0f;
			bAmp = 0f;
			skullEffectB_Sprite.color = new Color (1f, 1f, 1f, 0f);
			iTween.ValueTo (skullEffectB_Sprite.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 3f, "onupdate", (Action<object>)((newVal) => {
				skullEffectB_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			} )));
		}

		if (skullEffectC_Sprite.gameObject.transform.localPosition.y > yThreshold) {
			cTempY = 0f;
			cAmp = 0f;
			skullEffectC_Sprite.color = new Color (1f, 1f, 1f, 0f);
			iTween.ValueTo (skullEffectC_Sprite.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 3f, "onupdate", (Action<object>)((newVal) => {
				skullEffectC_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			} )));
		}

		if (skullEffectD_Sprite.gameObject.transform.localPosition.y > yThreshold) {
			dTempY = 0f;
			dAmp = 0f;
			skullEffectD_Sprite.color = new Color (1f, 1f, 1f, 0f);
			iTween.ValueTo (skullEffectD_Sprite.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 3f, "onupdate", (Action<object>)((newVal) => {
				skullEffectD_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			} )));
		}

		// x is a fixed column plus sway, y is the start height plus the rise, and z is held at
		// -135.
		skullEffectA_Sprite.gameObject.transform.localPosition = new Vector3 (-355f + aTempX * aAmp, aSkullStartingY + aTempY, -135f);
		skullEffectB_Sprite.gameObject.transform.localPosition = new Vector3 (511f + bTempX * bAmp, bSkullStartingY + bTempY, -135f);
		skullEffectC_Sprite.gameObject.transform.localPosition = new Vector3 (992f + cTempX * cAmp, cSkullStartingY + cTempY, -135f);
		skullEffectD_Sprite.gameObject.transform.localPosition = new Vector3 (1138f + dTempX * dAmp, dSkullStartingY + dTempY, -135f);

		// This counts hundredths of a second, and the title shows only on frames where the count
		// mod 15 is 0 or 5. For example, Time.time 1.20 gives 120 % 15 = 0, so it shows, while
		// 1.21 gives 1, so it hides. Frames land on those values irregularly, so the title
		// flickers.
		if ((int)(Time.time * 100) % 15 == 0 || (int)(Time.time * 100) % 15 == 5) {
			titleChar.SetActive (true);
		} else {
			titleChar.SetActive (false);
		}
	}
}
