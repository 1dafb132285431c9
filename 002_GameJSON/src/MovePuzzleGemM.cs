/*
 * Instance version of the falling movement, with the same accelerate, slow and snap steps per
 * item. Here the arrays are sized by Init, and a detection callback replaces the fixed static
 * call. Callers run Init, fill gem, targetPos and posCounter, then call Enable, which sets the
 * acceleration, turns Update on and computes each item's half distance. Once every item has
 * landed, Update disables the component and calls either a one-shot override callback or the
 * callback given to Init. With checkDetectWhenFinish off, it calls neither and resets the defaults
 * instead.
 */
using UnityEngine;

public class MovePuzzleGemM : MonoBehaviour 
{
	public float 				acceleration;
	
	public Transform[] 			gem;
	public Vector3[] 			targetPos;
	public int 					posCounter;
	public float[] 				halfDistance;
	public float[] 				velocityLastFrame;
	public float[] 				travelledDistance;
	private float 				tmpDistance;
	public float[] 				timePassed;
	
	public bool					enableGUIButtonWhenEnd = false;
	public bool 				checkDetectWhenFinish = true;
	
	private VoidDelegate 		_detectionFunc;
	private VoidDelegate 		_overrideDetectionFunc;

	void Awake() {
		// Update stays off until Enable is called.
		enabled = false;
	}

	/// <summary>
	/// The override is used for the next finish only and is cleared after it runs.
	/// </summary>
	public void AddOverrideDetectFuncForOnce(VoidDelegate detectionFunc) {
		_overrideDetectionFunc = detectionFunc;
	}

	/// <summary>
	/// numGem is the most items one run can move. The arrays are replaced, so any items already
	/// queued are discarded.
	/// </summary>
	public void Init(VoidDelegate detectionFunc, int numGem = AllIntegers.THIRTY) {
		gem = new Transform[numGem];
		targetPos = new Vector3[numGem];
		halfDistance = new float[numGem];
		velocityLastFrame = new float[numGem];
		travelledDistance = new float[numGem];
		timePassed = new float[numGem];
		
		_detectionFunc = detectionFunc;
		
		acceleration = 5f;
	}
	
	public void Enable(float acceleration = 5f) {
		this.acceleration = acceleration;
		
		enabled = true;

		for (int i = 0; i < posCounter; i++) {
			// Half distance is measured on y only. x and z stay unchanged while moving, and the
			// target's x and z are applied when the item snaps.
			halfDistance[i] = (gem[i].position.y - targetPos[i].y) / 2;
			velocityLastFrame[i] = 0;
			travelledDistance[i] = 0;
			timePassed[i] = 0;
		}
	}

	void Update() {
		for (int i = 0; i < posCounter; i++) {
			if (gem[i].position.y > targetPos[i].y) {
				timePassed[i] += Time.deltaTime;
				//use linear acceleration
				if (travelledDistance[i] <= halfDistance[i]) {
					// At acceleration 5 and t = 0.2 s, speed is 5·0.1·7 = 3.5 units per second.
					velocityLastFrame[i] = acceleration * (timePassed[i] / 2) * (timePassed[i] * 30 + 1);
					tmpDistance = velocityLastFrame[i] * Time.deltaTime;
					travelledDistance[i] += tmpDistance;
					if (travelledDistance[i] >= halfDistance[i]) {
						timePassed[i] = 0;
					}
				} else {
					velocityLastFrame[i] = velocityLastFrame[i] - acceleration * timePassed[i];
					tmpDistance = velocityLastFrame[i] * Time.deltaTime;
					// The floor is per frame, so the final approach speed depends on frame rate:
					// 0.05 per frame at 60 fps is 3 units per second.
					if (tmpDistance <= 0.05f) {
						tmpDistance = 0.05f;
					}
				}
				gem[i].position = new Vector3(gem[i].position.x, gem[i].position.y - tmpDistance, gem[i].position.z);
				if (gem[i].position.y < targetPos[i].y) {
					gem[i].position = targetPos[i];
					// Swap-removal: the last active item moves into slot i and i is checked again.
					posCounter--;
					gem[i] = gem[posCounter];
					targetPos[i] = targetPos[posCounter];
					halfDistance[i] = halfDistance[posCounter];
					velocityLastFrame[i] = velocityLastFrame[posCounter];
					travelledDistance[i] = travelledDistance[posCounter];
					timePassed[i] = timePassed[posCounter];
					i--;
				}
			} else {
				gem[i].position = targetPos[i];
				posCounter--;
				gem[i] = gem[posCounter];
				targetPos[i] = targetPos[posCounter];
				halfDistance[i] = halfDistance[posCounter];
				velocityLastFrame[i] = velocityLastFrame[posCounter];
				travelledDistance[i] = travelledDistance[posCounter];
				timePassed[i] = timePassed[posCounter];
				i--;
			}
		}
		if (posCounter == 0) {
			enabled = false;
			if (checkDetectWhenFinish) {

				// An override runs instead of the regular callback, not in addition to it.
				if(_overrideDetectionFunc != null) {
					_overrideDetectionFunc();
					_overrideDetectionFunc = null;
				} else if(_detectionFunc != null) {
					_detectionFunc();
				}
			} else {
				// These resets happen only when detection was off, so the next run detects again
				// with acceleration 5.
				checkDetectWhenFinish = true;
				acceleration = 5f;
				if (enableGUIButtonWhenEnd) {
					GUILibObject.EnableGUIButton();
					enableGUIButtonWhenEnd = false;
				}
			}
		}
	}
}
