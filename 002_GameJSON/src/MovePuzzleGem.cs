/*
 * Drops up to 30 transforms straight down to target positions. It is driven by static parallel
 * arrays that callers fill, together with posCounter, before enabling the component. OnEnable
 * computes half the vertical distance for each item and clears its motion state. Update
 * accelerates each item over the first half, then decelerates with a floor of 0.05 units per
 * frame, and snaps the item onto its target once it passes it. When the count reaches zero, the
 * component disables itself and either calls Puzzle.detect or, if detection was switched off,
 * restores the defaults.
 */
#define DEBUG
#undef CHECK

using UnityEngine;

public class MovePuzzleGem : JO
{
	public static bool 			checkDetectWhenFinish = true;
	public static float 		acceleration;

	public static Transform[] 	gem = new Transform[30];
	public static Vector3[] 	targetPos = new Vector3[30];
	public static int 			posCounter;
	public static float[] 		halfDistance = new float[30];
	public static float[] 		velocityLastFrame = new float[30];
	public static float[] 		travelledDistance = new float[30];
	private static float 		tmpDistance;
	public static float[] 		timePassed = new float[30];

	public static bool			enableGUIButtonWhenEnd = false;

	public static MovePuzzleGem instance;

	void Awake() {
		Puzzle.movePuzzleGem = this;

		acceleration = 5f;
	}

	void OnEnable() {
		for (i = 0; i < posCounter; i++) {
			halfDistance[i] = (gem[i].position.y - targetPos[i].y) / 2;
			velocityLastFrame[i] = 0;
			travelledDistance[i] = 0;
			timePassed[i] = 0;
		}
	}

	void Update() {
		for (i = 0; i < posCounter; i++) {
			if (gem[i].position.y > targetPos[i].y) {
				timePassed[i] += Time.deltaTime;
				//use linear acceleration
				if (travelledDistance[i] <= halfDistance[i]) {
					// Speed grows with both t and t squared: acceleration·t/2·(30t+1). At t = 0.1
					// s and acceleration 5 this gives 5·0.05·4 = 1 unit per second.
					velocityLastFrame[i] = acceleration * (timePassed[i] / 2) * (timePassed[i] * 30 + 1);
					tmpDistance = velocityLastFrame[i] * Time.deltaTime;
					travelledDistance[i] += tmpDistance;
					if (travelledDistance[i] >= halfDistance[i]) {
						// Resetting the clock makes the slowing phase measure its time from the
						// midpoint.
						timePassed[i] = 0;
					}
				} else {
					// Speed drops by acceleration·t each frame and can go negative. The 0.05 floor
					// keeps the item moving down until it passes its target.
					velocityLastFrame[i] = velocityLastFrame[i] - acceleration * timePassed[i];
					tmpDistance = velocityLastFrame[i] * Time.deltaTime;
					if (tmpDistance <= 0.05f) {
						tmpDistance = 0.05f;
					}
				}
				gem[i].position = new Vector3(gem[i].position.x, gem[i].position.y - tmpDistance, gem[i].position.z);
				if (gem[i].position.y < targetPos[i].y) {
					gem[i].position = targetPos[i];
					// A landed item is removed by copying the last active item into slot i and
					// revisiting i, so item order is not kept.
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
				Puzzle.detect();
			} else {
				checkDetectWhenFinish = true;
				acceleration = 5f;
				if (enableGUIButtonWhenEnd) {
					GUILibObject.EnableGUIButton();
					enableGUIButtonWhenEnd = false;
				}
			}
			// Puzzle.blockEraseGemBool goes down by one per finished run and never below zero.
			Puzzle.blockEraseGemBool = Puzzle.blockEraseGemBool > 0 ? Puzzle.blockEraseGemBool - 1 : 0;
		}
	}
}
