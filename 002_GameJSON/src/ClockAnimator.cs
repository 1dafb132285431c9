using UnityEngine;

public class ClockAnimator : iMonoBehaviour {
    public float time;

	// Use this for initialization
	void Start () {        
        // Scales playback so the clip's length matches time; time of zero gives an infinite or
        // undefined speed.
        GetComponent<Animation>() ["Hourglass"].speed = 10 / time;
	}
	
	// Update is called once per frame
	void Update () {
		
		// The hourglass only lives while the countdown stays within time.
		if (Puzzle.protectedData.timeBarCountDownTime > time) {
			Destroy(gameObject);
		}
	}

}
