/*
 * Animates the completed scene with looping iTween tweens started in Start. Two carts slide back
 * and forth across x in ping-pong loops, mirroring their x scale at each end. Each dim-sum sprite
 * fades its alpha up and down with a random start delay and speed. Start also plays the attached
 * animation. OnDestroy stops the tweens on each animated object.
 */
using UnityEngine;
using System;

public class ExhibitExtra_YumChaComplete : MonoBehaviour
{
	public GameObject summerCart;
	public tk2dSprite[] dimSum_Sprite;
	public GameObject waitressCart;
	public GameObject talkEffectA;
	public GameObject talkEffectB;
	public GameObject talkEffectC;
	public Animation animClip;

	// Use this for initialization
	void Start ()
	{
		// Ping-pong makes iTween complete at each end, so the completion callback negates the x
		// scale once per 8-second leg, mirroring the cart.
		iTween.ValueTo (summerCart, iTween.Hash ("from", -1592f, "to", 2513f, "time", 8f, "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)((newVal) => {
			summerCart.transform.localPosition = new Vector3(((float)newVal), summerCart.transform.localPosition.y, summerCart.transform.localPosition.z);
		}), "oncomplete", (Action<object>)((newVal) => { 
			summerCart.transform.localScale = new Vector3(summerCart.transform.localScale.x * -1, summerCart.transform.localScale.y, summerCart.transform.localScale.z);;
		} )));
		iTween.ValueTo (waitressCart, iTween.Hash ("from", 1858.227f, "to", -1665f, "time", 12f, "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)((newVal) => {
			waitressCart.transform.localPosition = new Vector3(((float)newVal), waitressCart.transform.localPosition.y, waitressCart.transform.localPosition.z);
		}), "oncomplete", (Action<object>)((newVal) => { 
			waitressCart.transform.localScale = new Vector3(waitressCart.transform.localScale.x * -1, waitressCart.transform.localScale.y, waitressCart.transform.localScale.z);
		})));

		for(int i = 0; i < dimSum_Sprite.Length; i++)
		{
			dimSum_Sprite[i].gameObject.SetActive(true);
			// A warm tint with alpha 0, so every sprite starts invisible until its tween begins.
			dimSum_Sprite[i].color = new Color(255f / 255f, 248f / 255f, 188f / 255f, 0);
			// j gives each closure its own index; a for loop's i is a single shared variable that
			// would equal Length by the time the callbacks run.
			int j = i;
			// A random 0–1 s delay and a 0.5–1 s fade time keep the sprites pulsing out of step.
			iTween.ValueTo (dimSum_Sprite[j].gameObject, iTween.Hash ("delay", UnityEngine.Random.Range(0f,1f),"from", 0f, "to", 1f, "time", UnityEngine.Random.Range(0.5f, 1f), "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)((newVal) => {
				dimSum_Sprite[j].color = new Color(255f / 255f, 248f / 255f, 188f / 255f, (float)newVal);
			} )));
		}

		animClip.Play();
	}

	void OnDestroy()
	{
		// Unity's == treats destroyed objects as null, so objects destroyed first are skipped.
		if (summerCart != null) iTween.Stop (summerCart);
		if (waitressCart != null) iTween.Stop (waitressCart);
		for(int i = 0; i < dimSum_Sprite.Length; i++)
		{
			if (dimSum_Sprite[i] != null) iTween.Stop (dimSum_Sprite[i].gameObject);
		}
	}
}
