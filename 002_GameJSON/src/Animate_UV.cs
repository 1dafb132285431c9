/*
 * A MonoBehaviour whose Start and Update hooks run but do nothing.
 */
using UnityEngine;

public class Animate_UV : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
