/*
 * On Start, scales the target, or this object when none is set, uniformly by MenuLayer's
 * _OriCamRect.
 */
using UnityEngine;

public class SimpleRatioScaler : MonoBehaviour {
	[SerializeField]private Transform target;
	// Use this for initialization
	void Start () {
		if(!target)
			target = transform;
		var ratio = MenuLayer.GetInstance()._OriCamRect;
		target.localScale = new Vector3(ratio,ratio,ratio);
	}
}
