/*
 * Shows or hides its Tick object according to the flag passed to SetIcon.
 */
using UnityEngine;

public class DailyCheckInV13TickIcon : MonoBehaviour {
	public GameObject Tick;

    public void SetIcon(bool tick) {
        Tick.SetActive(tick);
    }
}
