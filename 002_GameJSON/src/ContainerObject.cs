using System;
using UnityEngine;

/// <summary>
/// A panel that slides across: in from ORIGIN_X (where it waits off screen) to TARGET_X as its view enters,
/// and back out to ORIGIN_X as it exits. Each slide returns its duration.
/// </summary>
public class ContainerObject : iMonoBehaviour {

	public float ORIGIN_X;
	public int TARGET_X;
	public float duration = 0.25f;

	public virtual void Setup() {
	}

	public virtual float OnEnter(Action onComplete = null) {
		return OnEnter(0f, 0f, 0f, 0f, onComplete);
	}

	/// <summary>
	/// Slides in after delay; the offsets move the start of the slide from ORIGIN_X (and the panel's y, z).
	/// </summary>
	public float OnEnter(float delay, float offsetX, float offsetY, float offsetZ, Action onComplete = null) {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(ORIGIN_X + offsetX, p.y + offsetY, p.z + offsetZ);
		return _Slide(ORIGIN_X + offsetX, TARGET_X, delay, iTween.EaseType.easeOutCubic, onComplete);
	}

	public virtual float OnExit(Action onComplete = null) {
		return OnExit(0f, 0f, 0f, 0f, onComplete);
	}

	/// <summary>
	/// Slides out after delay, to ORIGIN_X moved by the offsets.
	/// </summary>
	public float OnExit(float delay, float offsetX, float offsetY, float offsetZ, Action onComplete = null) {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, p.y + offsetY, p.z + offsetZ);
		return _Slide(p.x, ORIGIN_X + offsetX, delay, iTween.EaseType.easeInCubic, onComplete);
	}

	public void MoveTo(int x) {
		_Slide(transform.localPosition.x, x, 0f, iTween.EaseType.easeOutCubic, null);
	}

	/// <summary>
	/// Out over the given time (at once for 0).
	/// </summary>
	public void ForceOut(float time = 0f) {
		iTween.Stop(gameObject);
		if (time <= 0f) {
			_SetX(ORIGIN_X);
		} else {
			_Slide(transform.localPosition.x, ORIGIN_X, 0f, iTween.EaseType.easeInCubic, null, time);
		}
	}

	float _Slide(float fromX, float toX, float delay, iTween.EaseType ease, Action onComplete, float time = -1f) {
		if (time < 0f) {
			time = duration;
		}
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", fromX, "to", toX, "time", time, "delay", delay, "easetype", ease,
			"onupdate", (Action<object>)((object x) => _SetX((float)x)),
			"oncomplete", (Action<object>)((object o) => {
				if (onComplete != null) {
					onComplete();
				}
			})));
		return time;
	}

	void _SetX(float x) {
		transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
	}
}
