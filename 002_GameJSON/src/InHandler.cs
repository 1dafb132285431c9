/*
 * Wraps single-touch input in mouse-style queries and, during replay, returns values set by
 * coroutines instead. ActivateReplayFlow switches to replay and converts the gem positions to
 * screen positions once. StartMoveGem, MovingGem, EndMoveGem and UseActiveSkill each start a
 * coroutine on CoroutineControl.instance. Each coroutine sets the override flags at end of frame,
 * so the next frame's Update reads them, and clears the one-shot flags a frame later. Replay ends
 * when the exit-gameplay event fires, which clears the caches and flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InHandler
{
	private static bool overrideGetMouseButtonDown; //for Input.GetMouseButtonDown
	private static bool overrideGetMouseButtonUp;
	private static bool overrideGetMouseButton;
	private static Vector3 overrideMousePos;

	private static Vector3[] normalGemMousePos;
	private static Vector3[] extra3LineGemMousePos;
	private static bool isReplaying = false;

	public static Vector3 mousePosition{
		get{
			if(isReplaying){
				return overrideMousePos;
			} 
			// Outside replay this indexes the first touch, so callers should read it only while a
			// touch exists.
			return Input.touches[0].position;
		}
	}

	public static bool GetMouseButtonDown(){
		if(isReplaying){
			return overrideGetMouseButtonDown;
		}
        // Only exactly one touch counts; a second finger makes every query false.
        return (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began);
	}
	
	public static bool GetMouseButtonUp(){
		if(isReplaying){
			return overrideGetMouseButtonUp;
		}
		return (Input.touchCount == 1 && (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled));
	}
	
	public static bool GetMouseButton(){
		if(isReplaying){
			return overrideGetMouseButton;
		}
		// The frame a touch begins is excluded, so live input reports Down and held on separate
		// frames. Replay sets both on the same frame.
		return (Input.touchCount == 1 && Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled && Input.touches[0].phase != TouchPhase.Began);
	}

    public static bool IsTouchCountZero()
    {
        return Input.touchCount == 0;
    }

	public static void ActivateReplayFlow(){
		isReplaying = true;
		// Positions for the 30-gem board and the 48-gem layout are converted now, so they stay
		// fixed to where things were at activation.
		normalGemMousePos = new Vector3[30];
		extra3LineGemMousePos = new Vector3[48];
		for(int i=0; i<30; i++) normalGemMousePos[i] = GUILib.worldToScreenPos(PuzzleGem.positions[i]);
		for(int i=0; i<48; i++) extra3LineGemMousePos[i] = GUILib.worldToScreenPos(Puzzle.allPuzzleGems[i].myT.position);
		SkillInstance.exitGameplayEvent += DeactivateRetryFlow;
	}

	/// <summary>
	/// Fits the exit event's signature and ignores skipEnd.
	/// </summary>
	private static void DeactivateRetryFlow(ref bool skipEnd){
		DeactivateRetryFlow();
	}

	private static void DeactivateRetryFlow(){
		normalGemMousePos = null;
		extra3LineGemMousePos = null;
		isReplaying = false;
		overrideGetMouseButtonDown = false; 
		overrideGetMouseButtonUp = false;
		overrideGetMouseButton = false;
	}

	public static void StartMoveGem(int index){
		CoroutineControl.instance.StartCoroutine(StartMoveGem2(index));
	}

	public static void MovingGem(int index){
		CoroutineControl.instance.StartCoroutine(MovingGem2(index));
	}

	public static void EndMoveGem(int index){
		CoroutineControl.instance.StartCoroutine(EndMoveGem2(index));
	}

	public static void UseActiveSkill(int playerIndex, int skillIndex){
		CoroutineControl.instance.StartCoroutine(UseActiveSkill2(playerIndex, skillIndex));
	}

	private static IEnumerator StartMoveGem2(int index){
		//WHENEVER IT IS TRUE, GET MOUSE BUTTON DOWN SHOULD BE FALSE TILL SWITCH FALSE
		//turn to false after one update
		while(SkillInstance.IsMoveGemInputBlocked()){
			ReplayHandler.AddTime(Time.deltaTime);
			yield return CoroutineControl.wait0;
		}
		yield return new WaitForEndOfFrame();
		overrideGetMouseButtonDown = true;
		overrideGetMouseButton = true;
		// A board of exactly 30 gems uses the first table; any other count indexes the 48-entry
		// table.
		if(Puzzle.numOfPuzzleGem == 30){
			overrideMousePos = normalGemMousePos[index];
		}else{
			overrideMousePos = extra3LineGemMousePos[index];
		}
		yield return CoroutineControl.wait0;
		yield return new WaitForEndOfFrame();
		// Down lasts one frame, but held stays true until EndMoveGem clears it.
		overrideGetMouseButtonDown = false;
	}

	private static IEnumerator EndMoveGem2(int index){
		yield return new WaitForEndOfFrame();
		// Up lasts one frame, and Down and held are cleared at the same time so the release reads
		// cleanly.
		overrideGetMouseButtonUp = true;
		overrideGetMouseButtonDown = false;
		overrideGetMouseButton = false;
		if(Puzzle.numOfPuzzleGem == 30){
			overrideMousePos = normalGemMousePos[index];
		}else{
			overrideMousePos = extra3LineGemMousePos[index];
		}
		yield return CoroutineControl.wait0;
		yield return new WaitForEndOfFrame();
		overrideGetMouseButtonUp = false;
	}

	private static IEnumerator MovingGem2(int index){
		// Only moves the pointer; the pressed flags stay as StartMoveGem left them.
		yield return new WaitForEndOfFrame();
		if(Puzzle.numOfPuzzleGem == 30){
			overrideMousePos = normalGemMousePos[index];
		}else{
			overrideMousePos = extra3LineGemMousePos[index];
		}
	}

	private static IEnumerator UseActiveSkill2(int playerIndex, int skillIndex){
		while(SkillInstance.isClickSkillBlocked()){
			ReplayHandler.AddTime(Time.deltaTime);
			yield return CoroutineControl.wait0;
		}
		yield return new WaitForEndOfFrame();
		overrideGetMouseButtonDown = true;
		overrideGetMouseButton = true;
        // The monster's screen position is worked out now rather than taken from the cache. The
        // skill index is placed in runtime data before the tap is released.
        overrideMousePos = GUILib.worldToScreenPos(Labyrinth.LevelPlayerMonster[playerIndex].myT.position);
		Game.runtimeData.dialogLinearSubViewIndex = skillIndex;
		yield return CoroutineControl.wait0;
		yield return new WaitForEndOfFrame();
		overrideGetMouseButtonDown = false;
		// Gives a full tap: Down for one frame, then Up for one frame, with held cleared at
		// release.
		overrideGetMouseButtonUp = true;
		overrideGetMouseButton = false;
		yield return CoroutineControl.wait0;
		yield return new WaitForEndOfFrame();
		overrideGetMouseButtonUp = false;
	}
}
