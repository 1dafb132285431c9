/*
 * Steps a transform's uniform scale through scaleArray every timeInBetween seconds, wrapping to
 * the first. With curveMode none it jumps to each scale; with normal it never sets the scale
 * directly and only adds a per-second change, so it slides on from whatever scale the object
 * already has.
 */
using UnityEngine;

public class Animate_Scale : AnimateEffect {

	public float timeInBetween;
	public Transform myT;

	public Vector3[] scales;
	public int scalesCounter;
	public float timePassed;
	public CurveMode curveMode;
	Vector3[] scaleChangePerSecond;


	public void Awake () {
		enabled = false;
	}



	public AnimateEffect init (float[] scaleArray, float timeInBetween, CurveMode curveMode = CurveMode.none, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		myT = transform;
		this.timeInBetween = timeInBetween;
		this.curveMode = curveMode;
		scales = new Vector3[scaleArray.Length];
		for (i = 0; i < scaleArray.Length; i++) {
			scales[i] = new Vector3(scaleArray[i], scaleArray[i], scaleArray[i]);
		}

		if (curveMode == CurveMode.normal) {
			scaleChangePerSecond = new Vector3[scaleArray.Length];
			for (i = 0; i < scaleArray.Length - 1; i++) {
				// Rate from one scale to the next: {1, 2} with timeInBetween 0.5 gives +2 and
				// then, wrapping, -2 per second.
				tmpFloat = (scaleArray[i+1] - scaleArray[i])/timeInBetween;
				scaleChangePerSecond[i] = new Vector3(tmpFloat,tmpFloat,tmpFloat);
			}
			tmpFloat = (scaleArray[0] - scaleArray[scaleArray.Length-1])/timeInBetween;
			scaleChangePerSecond[scaleArray.Length-1] = new Vector3(tmpFloat,tmpFloat,tmpFloat);
		}

		if (timeUntilDestroy > 0) {
			aniEndAction = AniEndAction;
			StartCoroutine (endBehavior(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}

		return this;
	}


	// Update is called once per frame
	void Update () {

		timePassed += Time.deltaTime;


		if (curveMode == CurveMode.normal) {
			// Drift uses the segment selected on an earlier frame, before the step check below.
			myT.localScale += scaleChangePerSecond[scalesCounter] * Time.deltaTime;
		}
		if (timePassed >= timeInBetween) {
			scalesCounter++;
			if (scalesCounter >= scales.Length) {
				scalesCounter = 0;
			}
			if (curveMode != CurveMode.normal) {
				// Here the scale only changes at step boundaries, so the starting scale stays
				// until the first step.
				myT.localScale = scales[scalesCounter];
			}
			timePassed -= timePassed;
		}
	
	}
}
