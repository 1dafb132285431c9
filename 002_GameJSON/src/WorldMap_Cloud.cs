/*
 * Animates a world-map cloud sprite: FadeIn raises its alpha from 0 to 1 over 1.5 seconds. MoveOut
 * and Disappear fade it out while drifting sideways, then invoke an optional callback.
 */
using UnityEngine;
using System;

public class WorldMap_Cloud : iMonoBehaviour {

	public float ORIGIN_X;
	public float TARGET_X;
	public tk2dSprite sprite;
	private readonly float TIME = 1.5f;
	private readonly float DISTANCE_FACTOR = 10f;
	private readonly float DELAY_TIME = 0.3f;
	public void Start() {
		if(sprite == null) {
			sprite = GetComponent<tk2dSprite>();
		}
	}
	
	public void Disappear(Action onComplete = null) {
		this.MoveOut(onComplete);
	}
	
	public void FadeIn() {
		this.sprite.color = new Color(1f, 1f, 1f, 0);
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"time", this.TIME,
			"from", 0f,
			"to", 1f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (Action<object>)((newVal) => { float val = (float)newVal; this.sprite.color = new Color(1f, 1f, 1f, val); })
		));
	}

	public void FadeTo(float v) {
		this.sprite.color = new Color(1f, 1f, 1f, v);
	} 
	
	public void MoveOut(Action onComplete = null) {
		this.sprite.color = new Color(1f, 1f, 1f, 1f);
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"delay", this.DELAY_TIME,
			"time", this.TIME,
			"from", 1f,
			"to", 0f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (Action<object>)((newVal) => {
				float val = (float)newVal;
				this.sprite.color = new Color(1f, 1f, 1f, val);
				// x follows the fade, ORIGIN_X / 10 * (1 - alpha). With ORIGIN_X -500, x goes from
				// 0 at full alpha to -50 once faded.
				this.gameObject.transform.localPosition = new Vector3(this.ORIGIN_X/this.DISTANCE_FACTOR * (1 - val), this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
			}),
			"oncomplete", (Action<object>)((newVal) => { if (onComplete != null) onComplete(); })
		));
	}
}
