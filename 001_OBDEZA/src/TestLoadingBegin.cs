/*
 * On Awake, asks Watchdog to read the "landing" timer and set the "gameplay" one, then destroys
 * this component.
 */
using UnityEngine;

public class TestLoadingBegin : MonoBehaviour {


	void Awake () {
		Watchdog.ReadTimer("landing");
		Watchdog.SetTimer("gameplay");
		Destroy(this);
	}

}
