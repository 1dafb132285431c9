/*
 * Rotates its transform around pivotPoint about axis at anglePerSecond until targetAngle degrees
 * are covered. It then restores the original local rotation and either hides the renderer or snaps
 * the object to finishPos, enabling nextGem when one is set. init leaves the component disabled,
 * so the caller must set the pivot, finishPos and enabled to start the motion. end forces the same
 * finish at once.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class RotateAround:iMonoBehaviour{
	public Vector3 pivotPoint;
	public Vector3 axis;
	public float anglePerSecond;
	public float targetAngle;
	public Transform myT;
	public Quaternion oriRotation;
	public Gem nextGem;
	public float movedAngle;
	public bool disableRendererAfterMove;
	public Vector3 finishPos;
	[FormerlySerializedAs("clockwise")]
	public bool isClockwise;

	public void init(float anglePerSecond, float targetAngle, Vector3 axis) {
		init (anglePerSecond, targetAngle);
		this.axis = axis;
	}

	public void init(float anglePerSecond, float targetAngle){
		axis = -Vector3.forward;
		this.anglePerSecond = anglePerSecond;
		this.targetAngle = targetAngle;
		myT = transform;
		enabled = false;
		oriRotation = myT.localRotation;
	}
	
	void Update(){
		movedAngle += anglePerSecond * Time.deltaTime;
		if (movedAngle >= targetAngle) {
			movedAngle = 0;
			enabled = false;
			myT.localRotation = oriRotation;
			// Unlike end, this path skips nextGem when it is locked from EnableR.
			if(nextGem&&!nextGem.isLockedFromEnableR)
				nextGem.EnableR();
			if(disableRendererAfterMove){
				GetComponent<Renderer>().enabled = false;
			}else{
				myT.position = finishPos;
            }
		} else {
			if(isClockwise)
				myT.RotateAround(pivotPoint, axis, anglePerSecond * Time.deltaTime);
			else
				myT.RotateAround(pivotPoint, axis, -anglePerSecond * Time.deltaTime);

		// RotateAround also turns the object, so resetting the local rotation keeps it orbiting
		// without spinning.
		myT.localRotation = oriRotation;
		}
	}

	public void end(){
		movedAngle = 0;
		enabled = false;
		myT.localRotation = oriRotation;
		if(nextGem)
			nextGem.EnableR();
		if(disableRendererAfterMove){
			GetComponent<Renderer>().enabled = false;
		}else{
			myT.position = finishPos;
		}
	}
}
