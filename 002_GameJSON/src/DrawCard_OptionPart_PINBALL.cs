/*
 * Animates gears and a dragon head on a draw machine. UpdateAnimation sets six gears to
 * alternating ±val + 180 and turns the head by the drag value, no further than -360. The first
 * FirstTouch plays a particle effect, swaps the head sprite and plays a sound, and later calls do
 * nothing. InitAnimation keeps the component enabled for 2.33 seconds after a 1.33-second wait,
 * and while it is enabled Update eases the gears back to 180.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawCard_OptionPart_PINBALL : DrawCard_OptionPart
{
	public Transform[] gear_T;
	public Transform dragonHead_T;
	public ParticleSystem firstTouchEffect_PS;

	// for Sound Effect
	private bool isFirstTouch = true;

	public override IEnumerator InitAnimation()
	{
		Debug.Log("[PINBALL] InitAnimation");
		gameObject.SetActive(true);
		yield return new WaitForSeconds(1.33333337f);
		enabled = true;
		Debug.Log("[PINBALL] GameObject enabled");
		yield return new WaitForSeconds(0.333333343f + 2);
		enabled = false;
		Debug.Log("[PINBALL] GameObject disabled");
		yield break;
	}


	public override void UpdateAnimation(float val)
	{
		gear_T[0].eulerAngles = new Vector3(0, 0, -val + 180);
		gear_T[1].eulerAngles = new Vector3(0, 0, val + 180);
		gear_T[2].eulerAngles = new Vector3(0, 0, -val + 180);
		gear_T[3].eulerAngles = new Vector3(0, 0, val + 180);
		gear_T[4].eulerAngles = new Vector3(0, 0, -val + 180);
		gear_T[5].eulerAngles = new Vector3(0, 0, val + 180);

		// Values below -360 are held at -360, and positive values pass through unchanged.
		dragonHead_T.localEulerAngles = new Vector3(0, 0, val < -360 ? -360 : val);
	}


	public override void FirstTouch()
	{
		if (isFirstTouch)
		{
			firstTouchEffect_PS.Play();
			dragonHead_T.GetComponent<tk2dSprite>().SetSprite("head_touch");
            AudioController.sfx.Play(TOS.SfxId.MONSTER_LEVEL_UP);

            isFirstTouch = false;
		}
	}


	private void Update()
	{
		// Even gears advance and odd gears go back at 180°/s. Each is snapped to the 180° rest
		// orientation, written as 180 or -180, once its 0–360 reading crosses 180.
		int revtime = 1;
		foreach (var gear in gear_T)
		{
			gear.localEulerAngles += new Vector3(0, 0, 180 * revtime * Time.deltaTime);

			if (180 * revtime > 0)
			{
				if (gear.localEulerAngles.z > 180 * revtime)
				{
					gear.localEulerAngles = new Vector3(0, 0, 180 * revtime);
				}
			}
			else
			{
				if (180 * revtime < 0)
				{
					if (gear.localEulerAngles.z < 180)
					{
						gear.localEulerAngles = new Vector3(0, 0, 180 * revtime);
					}
				}
			}

			revtime *= -1;
		}
	}


	public override IEnumerator EndAnimation()
	{
		yield break;
	}
}
