/*
 * Plays an entry effect: init shrinks the object by beforeScale and shifts it by
 * beforeVerticalDifference, then Update grows it linearly back to its recorded scale over timeLeft
 * seconds while moving it vertically. Finally it snaps scale and position to the recorded values
 * and disables itself.
 */
using UnityEngine;

public class Animate_ThrowIn : AnimateEffect {


    public Transform myT;
    public float timeLeft;
    public Vector3 oriScale;
    public Vector3 oriPos;
    public float scalePerSecond;
    public float verticalDistancePerSecond;
    public float horizontalDistancePerSecond;
    public float totalMovedDistance;
    public Vector3 beforeScaleV3;
    public float firstPartTime;
    public float timePassed;

    void Awake() {
		enabled = false;
	}

    /// <summary>
    /// scale is reduced then increased.
    /// beforeVerticalDifference means how much above is it starting such that new y pos = oldy + beforeVerticalDifference.
    /// so if want to increase y value, set beforeVerticalDifference to  smething negative.
    /// </summary>
    /// <param name="timeLeft"></param>
    /// <param name="beforeScale"></param>
    /// <param name="beforeVerticalDifference"></param>
    /// <param name="timeUntilDestroy"></param>
    /// <param name="AniEndAction"></param>
    /// <param name="functionCalledWhenFinish"></param>
    /// <returns></returns>
	public AnimateEffect init (float timeLeft, float beforeScale, float beforeVerticalDifference = 0, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse , VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		myT = transform;
		// Values present at init count as the originals, so a second init mid-animation takes the
		// displaced state as its target.
		oriScale = myT.localScale;
		oriPos = myT.position;
		myT.localScale *= beforeScale;
        beforeScaleV3 = myT.localScale;
        myT.position = new Vector3(myT.position.x,myT.position.y+ beforeVerticalDifference,myT.position.z);

		scalePerSecond = (1-beforeScale)/timeLeft;
		// With an offset of 3 and timeLeft 1.5 this is -2.6 per second: the first third moves 1.3
		// further along the offset and the rest moves 2.6 back, ending 1.7 from the original
		// before the final snap.
		verticalDistancePerSecond = (-beforeVerticalDifference) / timeLeft *1.3f;
		this.timeLeft = timeLeft;

        firstPartTime = timeLeft / 3f;


        if (timeUntilDestroy > 0) {
			aniEndAction = AniEndAction;
			StartCoroutine (endBehavior(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		return this;
	}


	void Update () {
		if (timeLeft > 0) {
            timePassed += Time.deltaTime;
			// Adds a share of the original scale each frame: beforeScale 0.5 and timeLeft 1 add
			// half of oriScale per second, reaching oriScale at the end.
			myT.localScale += oriScale * (scalePerSecond * Time.deltaTime);
            if (timePassed < firstPartTime) {
                myT.position = new Vector3(myT.position.x, myT.position.y - verticalDistancePerSecond * Time.deltaTime, myT.position.z);
            }
            else {
                myT.position = new Vector3(myT.position.x, myT.position.y + verticalDistancePerSecond * Time.deltaTime, myT.position.z);
            }
		}
		else {
			myT.localScale = oriScale;
			myT.position = oriPos;
			enabled = false;
		}
		// Decremented after the check, so the snap happens on the first frame after time runs out.
		timeLeft-= Time.deltaTime;
	}

}
