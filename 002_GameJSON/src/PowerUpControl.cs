/*
 * Component whose Start and Update hooks are empty.
 */
using UnityEngine;

public class PowerUpControl : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
