/*
 * Records player input as a flat list of integers and plays it back on a timer. While saving, each
 * gem move, skill use and target choice appends a command code, a packed value and a time in
 * hundredths of a second, and a game start appends only its code and time. Save stores the list in
 * PlayerPrefs, and Restore splits it on commas into parallel command, value and time-gap lists.
 * MyUpdate then issues commands as they come due, while target choices are applied separately, in
 * order, whenever a skill is used or a player round starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ProSkillInstance = SkillInstance;

public class ReplayHandler
{
	/// <summary>
	/// First integer of each record; restore and startGame records have no packed value in the
	/// saved list.
	/// </summary>
	private static class Command {
		public const int startMoveGem = 0;
		public const int endMoveGem = 1;
		public const int movingGem = 2;
		public const int useActiveSkill = 3;
		public const int restore = 6;
		public const int startGame = 7;
		public const int selectTargets = 8;
	}
	
	private static List<int> command;
	private static List<int> optionalValue;
	private static List<float> time;
	
	private static List<int> selectedTargetValue;
	/// <summary>
	/// Next selectedTargetValue entry to apply; it advances once per skill use or round start,
	/// apart from counter.
	/// </summary>
	private static int selectedTargetCounter;
	
	/// <summary>
	/// Time.time at which the command at counter is due.
	/// </summary>
	static float nextTargetTime;
	
	public static void Restore () {
		_isSavingForReplay = false;
		_isReplaying = true;
		command = new List<int>(10000);
		optionalValue = new List<int>(10000);
		time = new List<float>(10000);
		selectedTargetValue = new List<int>(10000);
		selectedTargetCounter = 0;
		var inTime = new List<float>(10000);
		counter = 0;
		var replayData = PlayerPrefs.GetString("replayData");
		var replaySplit = replayData.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		var replayData2 = new int[replaySplit.Length];
		for (var i = 0; i < replayData2.Length; ++i) {
			replayData2[i] = int.Parse(replaySplit[i]);
		}
		var indexCounter = 0;
		var startGameTime = 0f;
		// Gem and skill records read a value, selectTargets moves its value into
		// selectedTargetValue and stores 0, start records store 0, and each then reads its time.
		// For 7,1200,0,8,1250 this gives commands [7,0], values [0,8] and times [12.0,12.5].
		while (indexCounter < replayData2.Length) {
			command.Add(replayData2[indexCounter]);
			switch (replayData2[indexCounter++]) {
			case Command.startMoveGem :
			case Command.endMoveGem :
			case Command.movingGem :
			case Command.useActiveSkill :
				optionalValue.Add(replayData2[indexCounter++]);
				break;
			case Command.selectTargets :
				optionalValue.Add(0);
				selectedTargetValue.Add(replayData2[indexCounter++]);
				break;
			case Command.restore:
			case Command.startGame:
				optionalValue.Add(0);
				// The index is not advanced here, so the same element is read again below as the
				// record's time.
				startGameTime = replayData2[indexCounter]/100f;
				Debug.Log(startGameTime + " startGameTime ");
				break;
			}
			inTime.Add(replayData2[indexCounter++]/100f);
		}
		P.L(inTime, maxElementsNeedPrint:99999999);
		var deltaTime = Time.time - startGameTime;
		for (var i = 0; i < time.Count; ++i) {
			inTime[i] += deltaTime;
		}
		// Times become gaps from the previous record with the first gap 0, so the example turns
		// into [0, 0.5].
		time.Add(0);
		for (var i = 1; i < inTime.Count; ++i) {
			time.Add(inTime[i] - inTime[i-1]);
		}
		Debug.Log(P.T(command, maxElementsNeedPrint:99999999));
		Debug.Log(P.T(optionalValue, maxElementsNeedPrint:99999999));
		Debug.Log(P.T(time, maxElementsNeedPrint:99999999));
		// Removing before adding keeps a repeated Restore from subscribing the handlers twice.
		ProSkillInstance.useSkillEvent -= LoadSelectedTargetForActiveSkill;
		ProSkillInstance.startProcessPlayerRoundEvent -= LoadSelectedTargetForEatGem;
		UpdateControl.myEvent -= MyUpdate;
		ProSkillInstance.useSkillEvent += LoadSelectedTargetForActiveSkill;
		ProSkillInstance.startProcessPlayerRoundEvent += LoadSelectedTargetForEatGem;
		UpdateControl.myEvent += MyUpdate;
		nextTargetTime = time[0];
	}
	
	/// <summary>
	/// Delays the pending command, and so every command after it, by the given amount.
	/// </summary>
	public static void AddTime (float time) {
		nextTargetTime += time;
	}
	
	private static void MyUpdate ()
	{
		if (counter >= command.Count) {
			UpdateControl.myEvent -= MyUpdate;
			return;
		}
		// Each dispatched command schedules the next one its recorded gap after the current time,
		// so a late frame shifts everything after it.
		if(Time.time >= nextTargetTime)
		{
			switch (command[counter]) {
			case Command.movingGem :
				Debug.Log(" moveGem " + optionalValue[counter]);
				InHandler.MovingGem(optionalValue[counter]);
				// A zero gap makes the following command fire on the next update instead of after
				// its recorded delay.
				if (counter+1 < time.Count) {
					time[counter+1] = 0;
				}
				break;
			case Command.startMoveGem :
				InHandler.StartMoveGem(optionalValue[counter]);
				break;
			case Command.endMoveGem :
				Debug.Log("endMoveGem " + optionalValue[counter]);
				InHandler.EndMoveGem(optionalValue[counter]);
				break;
			case Command.useActiveSkill :
				// Unpacks the value built in UseActiveSkill: player in the top byte, skill in the
				// next.
				var playerIndex = optionalValue[counter] >> 24;
				var skillIndex = (optionalValue[counter] >> 16) & 0xff;
				Debug.Log("activeSkill " + playerIndex + " " + skillIndex);
				InHandler.UseActiveSkill(playerIndex, skillIndex);
				break;
			// Target choices are applied by the skill and round events instead.
			case Command.selectTargets :
				
				break;
			case Command.restore :
				break;
			case Command.startGame :
				break;
			}
			++counter;
			if (counter >= time.Count) {
				return;
			}
			nextTargetTime = Time.time + time[counter];
		}
	}
	
	private static void LoadSelectedTargetForActiveSkill (ActiveSkill activeSkill) {
		// The same saved target list as the eat-gem step.
		LoadSelectedTargetForEatGem();
	}

	private static void LoadSelectedTargetForEatGem () {
		if (selectedTargetCounter >= selectedTargetValue.Count) {
			ProSkillInstance.useSkillEvent -= LoadSelectedTargetForActiveSkill;
			ProSkillInstance.startProcessPlayerRoundEvent -= LoadSelectedTargetForEatGem;
			return;
		}
		// Reads up to three 4-bit fields, each an enemy index plus 1, where a 0 field ends the
		// list. For 49, the fields 1, 3, 0 select enemies 0 and 2 and set numSelectedTarget to 2.
		for (var i = 0; i < 3; ++i) {
			Debug.Log((selectedTargetValue[selectedTargetCounter]>>(i*4))&0xf);
			var index = (selectedTargetValue[selectedTargetCounter]>>(i*4))&0xf;
			--index;
			if (index == -1) {
				Labyrinth.numSelectedTarget = i;
				break;
			}
			Labyrinth.allSelectedTargets[i] = Labyrinth.BattleZoneEnemy[index];
			Labyrinth.numSelectedTarget = i + 1;
		}
		++selectedTargetCounter;
	}

	private static void ExitGameplayEvent() {
		command = null;
		optionalValue = null;
		time = null;
	}

	
	private static List<int> saveData = new List<int>(50000);
	
	private static bool _isSavingForReplay;
	private static bool _isReplaying;
	
	public static bool isSaveForReplay {
		get {
			return _isSavingForReplay;
		}
	}
	public static bool isReplaying {
		get {
			return _isReplaying;
		}
	}
	
	public static void StartSave()
	{
		_isSavingForReplay = true;
		_isReplaying = false;
		saveData.Clear();
		ProSkillInstance.fingerDownEvent -= StartMoveGem;
		ProSkillInstance.actualFingerUpEvent -= EndMoveGem;
		ProSkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		RestoreGameplay.freeSaveEvent -= Save;
		ProSkillInstance.fingerDownEvent += StartMoveGem;
		ProSkillInstance.actualFingerUpEvent += EndMoveGem;
		ProSkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
		RestoreGameplay.freeSaveEvent += Save;
		StartGame();
	}
	
	public static void Save (int[] saveArray, ref int saveArrayCounter) {
		// Rewrites the whole recording on each free save; the array arguments are not used.
		PlayerPrefs.SetString("replayData", Lib.ToString(saveData.ToArray()));
	}
	
	public static void StartGame()
	{
		saveData.Add(Command.startGame);
		// Times are kept in whole hundredths of a second, so 12.345 s becomes 1234.
		saveData.Add((int)(Time.time*100));
	}
	
	public static void StartMoveGem(int xIndex, int yIndex)
	{
		saveData.Add(Command.startMoveGem);
		// Packs the cell with a row stride of 6: x 2, y 1 gives 8.
		saveData.Add(xIndex + yIndex*6);
		saveData.Add((int)(Time.time*100));
	}
	
	public static void EndMoveGem(int index)
	{
		Debug.LogWarning(index);
		saveData.Add(Command.endMoveGem);
		saveData.Add(index);
		saveData.Add((int)(Time.time*100));
	}
	
	public static void MovingGem (int xIndex, int yIndex) {
		Debug.LogWarning(xIndex + yIndex*6);
		saveData.Add(Command.movingGem);
		saveData.Add(xIndex + yIndex*6);
		saveData.Add((int)(Time.time*100));
	}
	
	public static void UseActiveSkill(int playerIndex, int skillIndex)
	{
		Debug.Log("saveUseActiveSkill " + (playerIndex<<24) + " " + playerIndex + " " + skillIndex + " " + ((playerIndex<<24)|(skillIndex<<16)));
		// The target record comes before the skill record, and replay uses one target entry per
		// skill use.
		SaveSelectedTarget();
		saveData.Add(Command.useActiveSkill);
		// Player 1, skill 2 packs to 16777216 | 131072 = 16908288; a skill index must fit in 8
		// bits to unpack intact.
		saveData.Add((playerIndex<<24)|(skillIndex<<16));
		saveData.Add((int)(Time.time*100));
	}
	
	private static void StartProcessPlayerRoundFunc()
	{
		SaveSelectedTarget();
	}
	
	private static void SaveSelectedTarget()
	{
		saveData.Add(Command.selectTargets);
		int result = 0;
		for (var i = 0; i < Labyrinth.numSelectedTarget; ++i)
		{
			// Each target becomes its BattleZoneEnemy index plus 1 in its own 4 bits, so 0 means
			// no target, and a target missing from the list stores 0 and ends the list on replay.
			result |= (Labyrinth.BattleZoneEnemy.IndexOf(Labyrinth.allSelectedTargets[i]) + 1)<<(i*4);
		}
		saveData.Add(result);
		saveData.Add((int)(Time.time*100));
	}

	private static int counter = 0;
}
