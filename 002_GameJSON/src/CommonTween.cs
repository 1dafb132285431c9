using System;
using UnityEngine;

public static partial class Common
{
	/// <summary>
	/// Runs an iTween on the object that reports its progress, 0 to 1 through the ease, to onUpdate each frame,
	/// then calls onComplete.
	/// </summary>
	public static void iTweenTo(GameObject target, float duration, Action<float> onUpdate, Action onComplete = null, iTween.EaseType easeType = iTween.EaseType.easeOutExpo)
	{
		iTweenTo(target, 0f, duration, onUpdate, onComplete, easeType);
	}

	/// <summary>
	/// The same, starting after delay seconds.
	/// </summary>
	public static void iTweenTo(GameObject target, float delay, float duration, Action<float> onUpdate, Action onComplete = null, iTween.EaseType easeType = iTween.EaseType.easeOutExpo)
	{
		iTween.ValueTo(target, iTween.Hash("from", 0f, "to", 1f, "delay", delay, "time", duration, "easetype", easeType,
			"onupdate", (Action<object>)((object progress) => onUpdate((float)progress)),
			"oncomplete", (Action<object>)((object o) => {
				if (onComplete != null) {
					onComplete();
				}
			})));
	}
}
