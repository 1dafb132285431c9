/*
 * Spins the object's z angle from 0 to -180 degrees over the first quarter second of each
 * one-second cycle, then holds it unrotated for the rest.
 */
using UnityEngine;

public class Animate_PeriodicRotation : AnimateEffect {
	public AnimationCurve curveZ;

	private Transform myT;
	private float timePassed = 0;

	private void Awake(){
		myT = transform;
		curveZ = new AnimationCurve(new Keyframe(0, 0),
		                            new Keyframe(0.25f, -180));
	}

	public Animate_PeriodicRotation Init(){
		return this;
	}

	private void Update(){
		timePassed += Time.deltaTime;

		if(timePassed < 0.25f){
			myT.eulerAngles = new Vector3(myT.eulerAngles.x, myT.eulerAngles.y, curveZ.Evaluate(timePassed));
		}else if(timePassed < 1f){
			// Identity also clears the x and y angles, not only z.
			myT.rotation = Quaternion.identity;
		}else{
			// The frame that resets the timer leaves the rotation unchanged.
			timePassed = 0;
		}
	}
}
