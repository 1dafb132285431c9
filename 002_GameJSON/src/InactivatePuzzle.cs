/*
 * Fades the shared material of the last puzzle gem between alpha 1 and 0.3 over 0.3 seconds. The
 * static Start methods set the direction, reset timeLeft and enable the single instance. Its
 * Update then steps the alpha each frame and snaps to the final colour when time runs out. Because
 * sharedMaterial is changed, every renderer using that material fades together. Awake must have
 * run before any Start call, since those calls use instance.
 */
#undef CHECK

using UnityEngine;
using System.Collections;

public class InactivatePuzzle : JO
{
	public static float 		timeLeft = 0;
	
	private static int 			_darkenCounter = 0;

	private static bool 		_isDarkening = false;

	private static float 		_toDarkVelocity;
	private static float 		_toLightVelocity;

	public static InactivatePuzzle instance;

	void Awake() {
		enabled = false;

		// (0.3 − 1) / 0.3 ≈ −2.33 alpha per second, so going from 1 to 0.3 takes 0.3 seconds.
		_toDarkVelocity = (0.3f - 1f) / 0.3f;
		_toLightVelocity = (1 - 0.3f) / 0.3f;

		instance = this;
	}
	
	void Update() {
		timeLeft -= Time.deltaTime;

		if (_isDarkening) {
			if (timeLeft > 0) {
				// Steps stop once alpha is at or below 0.3. The snap at the end sets it to exactly
				// 0.3.
				if (Puzzle.protectedInstance.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color.a > 0.3f){
					Puzzle.protectedInstance.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color += new Color(0, 0, 0, _toDarkVelocity * Time.deltaTime);
				}
			} else {
				enabled = false;
				Puzzle.protectedInstance.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color = new Color(1, 1, 1, 0.3f);
			}
		} else {
			if (timeLeft > 0) {
				Puzzle.protectedInstance.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color += new Color(0, 0, 0, _toLightVelocity * Time.deltaTime);
			} else {
				enabled = false;
				Puzzle.protectedInstance.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color = new Color(1, 1, 1, 1);
			}
		}
	}

	public static void StartDarkenWithCount() {
		// Only a call made at counter 0 starts the fade, but every call decrements, so three calls
		// leave −3.
		if (_darkenCounter == 0) {
			timeLeft = 0.3f;
			_isDarkening = true;
			instance.enabled = true;
		}
		_darkenCounter--;
	}

	private static bool haveDarkenWithoutCount = false;

	public static void StartDarken() {
		if (_darkenCounter == 0) {
			haveDarkenWithoutCount = true;
			_darkenCounter--;

			timeLeft = 0.3f;
			_isDarkening = true;
			instance.enabled = true;

			// The speed is chosen so the current alpha reaches 0.3 in 0.3 seconds. From alpha 0.6
			// that is −0.3 / 0.3 = −1 per second.
			_toDarkVelocity = -Mathf.Abs(Puzzle.protectedInstance.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color.a - 0.3f) / 0.3f;
		}
	}


	public static void StartLighten() {
		// Lightening starts when exactly one counted darken is outstanding (−1), or after
		// StartDarken at −1 or −2. Either way the counter then rises by one and is capped at 0.
		// From −3 it only moves to −2.
		if (_darkenCounter == -1 || haveDarkenWithoutCount && _darkenCounter >= -2) {
			haveDarkenWithoutCount = false;
			_darkenCounter = 0;
			timeLeft = 0.3f;
			_isDarkening = false;
			instance.enabled = true;
			_toLightVelocity = Mathf.Abs(1 - 0.3f) / 0.3f;
		}
		_darkenCounter++;
		if (_darkenCounter > 0) {
			_darkenCounter = 0;
		}
	}

	public static void ForceStartLighten() {
		haveDarkenWithoutCount = false;
		_darkenCounter = 0;
		timeLeft = 0.3f;
		_isDarkening = false;
		instance.enabled = true;
		_toLightVelocity = Mathf.Abs(1 - 0.3f) / 0.3f;
		_darkenCounter = 0;
	}

	public static IEnumerator ForceStartLightenLater() {
		// Waits for two yields of CoroutineControl.wait0 before forcing the fade back to full
		// alpha.
		yield return CoroutineControl.wait0;
		yield return CoroutineControl.wait0;
		ForceStartLighten();
	}
}
