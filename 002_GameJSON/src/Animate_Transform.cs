/*
 * Moves the transform out from positions[0] toward each later position in turn, snapping back to
 * positions[0] between legs. Only once mode is handled; other modes leave the object at
 * positions[0].
 */
using UnityEngine;

public class Animate_Transform : AnimateEffect {


    public Transform myT;
    public CurveMode curveMode;

    public Vector3[] positions;
    public float timeInBetween;
    public float timePassed;
    public int counter;
    public int maxCounter;
    public Vector3[] velocity;


    void Awake () {
        myT = transform;
        enabled = false;   
    }


    public Animate_Transform Init(Vector3[] positions, float timeInBetween = 0.02f, CurveMode curveMode = CurveMode.none, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		myT.position = positions[0];
        this.positions = positions;
        this.timeInBetween = timeInBetween;
        this.curveMode = curveMode;

        switch (curveMode) {
        case CurveMode.once:
            // With positions A, B, C and timeInBetween 0.5, velocity holds (B-A)/0.5 and
            // (C-A)/0.5, and counter alternates 0, 1.
            velocity = new Vector3[positions.Length - 1];
            for (i = 1; i < positions.Length; i++) {
                velocity[i-1] = (positions[i] - positions[0]) / timeInBetween;
            }
            maxCounter = positions.Length - 1;
            break;
        }



		return this;
    }


    void Update() {
        timePassed += Time.deltaTime;
        switch (curveMode) {
        case CurveMode.once:
            if (timePassed >= timeInBetween) {
                // Subtracting the interval keeps any overshoot for the next leg; on a step frame
                // the object is snapped, not moved.
                timePassed -= timeInBetween;
                counter++;
                if (counter >= maxCounter) {
                    counter = 0;
                }
                myT.position = positions[0];
            } else
                myT.position += velocity[counter] * Time.deltaTime;

            break;
        }


    }


    /// <summary>
    /// Rewinds timer and position but keeps counter, so resuming continues with the same leg.
    /// </summary>
    public void Pause () {
        myT.position = positions[0];
        timePassed = 0;
        enabled = false;
    }


    public void UnPause () {
        enabled = true;
    }

}
