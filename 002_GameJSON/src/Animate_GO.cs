/*
 * Flipbook that shows one renderer at a time: init shows the first and hides the rest, and Update
 * hides the current one and shows the next after its interval, wrapping back to the first.
 */
using UnityEngine;

public class Animate_GO : AnimateEffect {



	public Renderer[] myRs;
    public float[] timeInBetweens;
    private float timePassed;
    private int counter;
    private int maxCounter;


	public void Awake () {


        enabled = false;



    }
    public Animate_GO init(Renderer[] renderers, float timeInBetween, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		myRs = renderers;
		myRs[0].enabled = true;
		maxCounter = myRs.Length;
		// One interval per renderer, all set to the same value here, so Update can look them up by
		// index.
		timeInBetweens = new float[maxCounter];
		timeInBetweens[0] = timeInBetween;
		for (i=1;i<maxCounter;i++) {
			myRs[i].GetComponent<Renderer>().enabled = false;
			timeInBetweens[i] = timeInBetween;
		}


		if (timeUntilDestroy > 0) {
			aniEndAction = AniEndAction;
			StartCoroutine (endBehavior(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}



		return this;
	}
    void Update() {
        timePassed += Time.deltaTime;
		if (timePassed >= timeInBetweens[counter]) {
			myRs[counter++].enabled = false;
			// Reset to zero rather than reduced, so any time past the interval is dropped.
			timePassed = 0;
			if (counter == maxCounter) {
				counter = 0;
			}
			myRs[counter].enabled = true;
        }
    }

    public void DisableAll () {
		for (i = 0; i < myRs.Length; i++) {
			myRs[i].enabled = false;
		}
        enabled = false;
    }


    public void EnableAll () {
        enabled = true;
		myRs[0].enabled = true;
    }

    /// <summary>
    /// Separate from the inherited pause; rewinds counter and timer but leaves whichever renderer
    /// is showing as it is.
    /// </summary>
    public void Pause () {
        enabled = false;
        counter = 0;
        timePassed = 0;
    }


    public void UnPause () {
        enabled = true;
    }


}
