/*
 * On start, waits 0.33 s, then spawns the light beam prefab at this object's position and destroys
 * that copy 0.8 s later.
 */
using UnityEngine;
using System.Collections;

public class LightEffectControl : MonoBehaviour {

	public GameObject lightBeam;

	// Use this for initialization
	void Start () {
		StartCoroutine(InitEffect());
	}

	IEnumerator InitEffect()
	{
		yield return new WaitForSeconds(0.33f);
		Destroy(Object.Instantiate(lightBeam, transform.position, Quaternion.identity), 0.8f);
	}
}
