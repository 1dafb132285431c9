/*
 * Scrolls a transform vertically by mouse drag and moves a scroll bar thumb the opposite way in
 * proportion, clamping the offset nCurrentY between limits set by nUpperY and nLowerY. Offsets are
 * in screen-height units and become world units through GUILibObject.height. Init records the
 * resting positions, Enable starts tracking from the current mouse Y, and MouseUp turns the last
 * movement into a fling that decelerates until it would reverse.
 */
using UnityEngine;
 
public class ScrollItem : MonoBehaviour
{
	public Transform myT;
	public Transform scrollBarInnerT;
	
	public float nUpperY;
	public float nLowerY;
	
	public float nCurrentY;
	public float nLastY;
	float nDeltaY;
	float lastDeltaY;
	
	public Vector3 oriPos;
	public Vector3 scrollBarOriPos;
	
	float acceleration;
	
	public float scrollBarCanMoveDistance;
	
	void Awake() {
		this.enabled=false;
		myT=transform;
	}
	
	void Update() {
		if (Input.GetMouseButton(0)) {
			lastDeltaY=nDeltaY;
			// Dividing by screen height makes a full-screen drag equal 1.
			nDeltaY=(Input.mousePosition.y-nLastY)/GUILibObject.wholeScreenHeightInPixel;
		} else {
			// The fling ends once acceleration has pushed nDeltaY to its own sign; this frame
			// still moves by that delta.
			if ((acceleration>0 && nDeltaY>0)||(acceleration<0 && nDeltaY<0)) {
				this.enabled=false;
			}
			
			nDeltaY+=acceleration*Time.deltaTime;
		}
		
		if (nCurrentY+nDeltaY>-nLowerY) {//scroll lower limit
			myT.position=new Vector3(oriPos.x,oriPos.y-(nLowerY)*GUILibObject.height,oriPos.z);

			// The thumb moves scrollBarCanMoveDistance/(nUpperY-nLowerY) for each unit of content
			// scroll, so both limits line up with the thumb's ends.
			scrollBarInnerT.position=new Vector3(scrollBarOriPos.x,scrollBarOriPos.y+(nLowerY)*(scrollBarCanMoveDistance/(nUpperY-nLowerY))*GUILibObject.height,scrollBarOriPos.z);
			
			nCurrentY=-nLowerY;
		} else if (nCurrentY+nDeltaY<nUpperY) {//scroll upper limit
			myT.position=oriPos;
			scrollBarInnerT.position=scrollBarOriPos;
			nCurrentY=0;
		} else {//scroll normaly
			myT.position=new Vector3(myT.position.x,myT.position.y+(nDeltaY)*GUILibObject.height,myT.position.z);
			scrollBarInnerT.position=new Vector3(scrollBarInnerT.position.x,scrollBarInnerT.position.y-(nDeltaY)*(scrollBarCanMoveDistance/(nUpperY-nLowerY))*GUILibObject.height,scrollBarInnerT.position.z);

			nCurrentY+=nDeltaY;
		}

		nLastY=Input.mousePosition.y;
	}
	
	public void Enable(Transform t) {
		this.enabled=true;
		nLastY=Input.mousePosition.y;
	}
	
	public void Disable() {
		this.enabled=false;
	}
	
	public void Init() {
		oriPos=myT.position;
		scrollBarOriPos=scrollBarInnerT.position;
	}
	
	public void MouseUp(Transform t) {
		// Averaging the last two frame deltas smooths the fling speed when the final frame is
		// jerky.
		nDeltaY=(nDeltaY+lastDeltaY)/2.0f;
		
		// Acceleration always opposes the fling direction, so the speed decays by 0.03 per second.
		if (nDeltaY>0) {
			acceleration=-0.03f;
		} else {
			acceleration=0.03f;
		}
	}
}
