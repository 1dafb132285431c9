/*
 * Runs a water and leaf themed draw. InitAnimation sets the animation names and the trigger, hides
 * the fog and schedules one water ripple after 2 s. PlayAnimation("Leaf") fires a ripple and a
 * leaf tilt. The isDoneLeafPulse flag gates it, so a new tilt can only start once the tilt-back
 * tween finishes. EndAnimation shows the mask and fog, adds the shine after one second, and one
 * second later plays the clip matching the draw's effect type. Each ripple instantiates its own
 * water copy and destroys it when the ripple ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class TapCard_OptionPart_HxH : TapCard_OptionPart
{
	/// <summary>
	/// The switch in EndAnimation uses raw integers that equal these values.
	/// </summary>
	public enum NenType
	{
		DEFAULT = 0,
		ENHANCER = 1,
		EMITTER = 2,
		CONJURATION = 3,
		MANIPULATION = 4,
		TRANSMUTATION = 5,
		SPECIALIZATION = 6
	}

	public GameObject leaf_GO;

	public Transform water_T;

	public GameObject water_Prefab;

	public GameObject fog_GO;

	public GameObject shine_GO;

	public Animation HxH_Anim;

	public GameObject mask;

	public tk2dSprite effect_EmitterGlow;

	private bool isDoneLeafPulse;

	/// <summary>
	/// One duration shared by the ripple and by each half of the leaf tilt.
	/// </summary>
	public float waterPulseTime = 2f;

	public override IEnumerator InitAnimation()
	{
		drawCardMachineEnterAnimationName = "HxHInitAnim";
		drawCardMachineExitAnimationName = "HxHEndAnim";
		drawCardTrigger = "Chalice";
		isDoneLeafPulse = true;
		fog_GO.SetActive(false);
		drawCondition = false;
		Invoke("Pulse", 2f);
		yield break;
	}

	public override void UpdateAnimation(float val)
	{
		drawCondition = val > 0f;
	}

	public override void PlayAnimation(string str)
	{
		switch (str)
		{
		case "Leaf":
			// If a previous tilt has not yet finished, the whole "Leaf" request is ignored,
			// including its ripple.
			if (isDoneLeafPulse)
			{
				isDoneLeafPulse = false;
				Pulse();
				LeafPulse();
			}
			break;
		}
	}

	public override IEnumerator EndAnimation()
	{
		mask.SetActive(true);
		fog_GO.SetActive(true);
		yield return new WaitForSeconds(1f);
		shine_GO.SetActive(true);
		yield return new WaitForSeconds(1f);
		// Type 0 shares the Transmutation clip. Any value outside 0 to 6 plays no clip.
		switch (mLuckyDraw.drawMachineEffectType)
		{
		case 1:
			HxH_Anim.Play("Enhancer");
			break;
		case 2:
			HxH_Anim.Play("Emitter");
			break;
		case 3:
			HxH_Anim.Play("Conjuration");
			break;
		case 4:
			HxH_Anim.Play("Manipulation");
			break;
		case 0:
		case 5:
			HxH_Anim.Play("Transmutation");
			break;
		case 6:
			HxH_Anim.Play("Specialization");
			break;
		}
	}

	private void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Pulse()
	{
		// Each call creates a separate ripple under water_T, so overlapping pulses do not
		// interfere.
		GameObject water_GO = UnityEngine.Object.Instantiate(water_Prefab, water_T);
		tk2dSprite water_Sprite = water_GO.GetComponent<tk2dSprite>();
		water_GO.transform.localScale = Vector3.zero;
		// The ripple scales from 0 to 1. Destroying it on completion also ends the alpha tween,
		// because that tween runs on the same object for the same time.
		iTween.ValueTo(water_GO, iTween.Hash(new object[12]
		{
			"from", 0f,
			"to", 1f,
			"time", waterPulseTime,
			"easetype", iTween.EaseType.easeInSine,
			"onupdate", new Action<object>(delegate(object newVal)
			{
				float scale = (float)newVal;
				water_GO.transform.localScale = Vector3.one * scale;
			}),
			"oncomplete", new Action<object>(delegate
			{
				UnityEngine.Object.Destroy(water_GO);
			})
		}));
		// The ripple fades from alpha 1 to 0.3 while it grows.
		iTween.ValueTo(water_GO, iTween.Hash(new object[10]
		{
			"from", 1f,
			"to", 0.3f,
			"time", waterPulseTime,
			"easetype", iTween.EaseType.easeInSine,
			"onupdate", new Action<object>(delegate(object newVal)
			{
				float alpha = (float)newVal;
				water_Sprite.color = new Color(1f, 1f, 1f, alpha);
			})
		}));
	}

	public void LeafPulse()
	{
		iTween.ValueTo(leaf_GO, iTween.Hash(new object[12]
		{
			"from", 0f,
			"to", 0.3f,
			"time", waterPulseTime,
			"easetype", iTween.EaseType.easeInSine,
			"looptype", iTween.LoopType.pingPong,
			"onupdate", new Action<object>(delegate(object newVal)
			{
				float tiltX = (float)newVal;
				// Only the x component of the rotation quaternion is written, and the current w is
				// kept.
				leaf_GO.transform.localRotation = new Quaternion(tiltX, 0f, 0f, leaf_GO.transform.localRotation.w);
			})
		}));
		// This tween starts after waterPulseTime to tilt the leaf back. When it completes, it
		// re-arms isDoneLeafPulse and stops every tween on leaf_GO, including the looping first
		// one.
		iTween.ValueTo(leaf_GO, iTween.Hash(new object[16]
		{
			"delay", waterPulseTime,
			"from", 0.3f,
			"to", 0f,
			"time", waterPulseTime,
			"easetype", iTween.EaseType.easeInSine,
			"looptype", iTween.LoopType.pingPong,
			"onupdate", new Action<object>(delegate(object newVal)
			{
				float tiltX = (float)newVal;
				leaf_GO.transform.localRotation = new Quaternion(tiltX, 0f, 0f, leaf_GO.transform.localRotation.w);
			}),
			"oncomplete", new Action<object>(delegate
			{
				isDoneLeafPulse = true;
				iTween.Stop(leaf_GO);
			})
		}));
	}

	public void EmitterPulse()
	{
		// Alpha moves between 0 and 1 every 0.5 s in a ping-pong loop. It keeps running until
		// something stops tweens on the glow object.
		iTween.ValueTo(effect_EmitterGlow.gameObject, iTween.Hash(new object[12]
		{
			"from", 0f,
			"to", 1f,
			"time", 0.5f,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.pingPong,
			"onupdate", new Action<object>(delegate(object newVal)
			{
				float alpha = (float)newVal;
				effect_EmitterGlow.color = new Color(1f, 1f, 1f, alpha);
			})
		}));
	}
}
