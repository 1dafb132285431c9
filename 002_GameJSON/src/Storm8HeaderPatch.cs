/*
 * Deactivates its own GameObject as soon as Unity calls Awake.
 */
using UnityEngine;

public class Storm8HeaderPatch : MonoBehaviour {
	
	void Awake () {
		gameObject.SetActive(false);
	}
}
