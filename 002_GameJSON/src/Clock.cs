/*
 * Unity component holding a minutes Transform; its Update does nothing.
 */
using UnityEngine;

public class Clock : MonoBehaviour {
	public Transform minutes;

	void Update () {

	}
}
