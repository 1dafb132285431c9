/*
 * At the end of each whole round in which the player moved and the skill's validity check passes,
 * picks up to _amount random gems of the listed source elements and turns their left, right, upper
 * and lower neighbours into _toElement. _Activate and _DeActivate attach and detach the two event
 * handlers. CountPuzzleGemIndex fills a static index list on the first player attack of a round,
 * and EndWholeRoundFuc clears the static flag so the next round refills it. All chosen neighbours
 * are converted in one call to Puzzle.SkillChangeElement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SO_EndRoundChangeNearGemElement : SkillOutcome {
	private int[] _element;
	private int _toElement, _amount;
	private float _reActivePercent;
	
	private bool _changeLv2;
	private bool _checkLv2;

	private int _type;
	private int _fromRace;
	/// <summary>
	/// Shared by every instance: the board indices open to skill changes, rebuilt at most once per
	/// round while renewIndex is false.
	/// </summary>
	private static List<int> puzzleGemIndex = new List<int>();
	private static bool renewIndex = false;
	public SO_EndRoundChangeNearGemElement(int amount, int[] element, int toElement, bool checkLv2 = false, bool changeLv2 = false, int fromRace = 0, int type = 0) {
		_element = element;
		_toElement = toElement;
		_checkLv2 = checkLv2;
		_changeLv2 = changeLv2;
		_amount = amount;
		_fromRace = fromRace;
		_type = type;
	}

	protected override void _Activate() {
		SkillInstance.performPlayerAttackEvent += CountPuzzleGemIndex;
		SkillInstance.beforeEndWholeRoundEvent += EndWholeRoundFuc;
	}
	protected override void _DeActivate() {
		SkillInstance.performPlayerAttackEvent -= CountPuzzleGemIndex;
		SkillInstance.beforeEndWholeRoundEvent -= EndWholeRoundFuc;
	}
	/// <summary>
	/// Lists board indices column by column, with index = row * 6 + column on a six-wide board. A
	/// board taller than six rows starts at row 3, so with vertLineCount 9 the result holds rows 3
	/// to 8 of each column (36 entries, 18 to 53); with vertLineCount 5 it holds rows 0 to 4 (30
	/// entries).
	/// </summary>
	private int[] GetPuzzleGemIndex() {
		int minColumnIndex = 0;
		int minRowIndex = Puzzle.vertLineCount > 6 ? 3 : 0;

		int maxRowIndex = 1000;
		int maxColumnIndex = 6;

		if(minColumnIndex < 0) {minColumnIndex = 0;}
		if(minRowIndex < 0) {minRowIndex = 0;}
		if(maxColumnIndex > 6) {maxColumnIndex = 6;}
		if(maxRowIndex > Puzzle.vertLineCount) {maxRowIndex = Puzzle.vertLineCount;}
		if(minColumnIndex > maxColumnIndex) {minColumnIndex = maxColumnIndex;}
		if(minRowIndex > maxRowIndex) {minRowIndex = maxRowIndex;}

		// The product of the two clamped ranges sizes the array exactly, so the nested loops fill
		// every slot.
		int[] indexArray = new int[(maxColumnIndex - minColumnIndex) * (maxRowIndex - minRowIndex)];
		int arrayItemIndex = 0;
		for(int columnIndex = minColumnIndex; columnIndex < maxColumnIndex; columnIndex++) {
			for(int slotIndex = minRowIndex; slotIndex < maxRowIndex; slotIndex++) {
				indexArray[arrayItemIndex++] = slotIndex * 6 + columnIndex;
			}
		}

		return indexArray;
	}
	/// <summary>
	/// Two passes: the first counts gems locked against skill changes to size the result, the
	/// second copies the remaining indices in the same order.
	/// </summary>
	private int[] GetPuzzleGemIndex2() {
		int[] indexArray = GetPuzzleGemIndex();
		int numCannot = 0;
		for(int i = 0; i < indexArray.Length; i++) {
			if(Puzzle.instance.puzzleGems[indexArray[i]].cannotBeChangedBySkill.isTrue) {
				numCannot++;
			}
		}
		int[] result = new int[indexArray.Length - numCannot];
		numCannot = 0;
		for(int i = 0; i < indexArray.Length; i++) {
			if(Puzzle.instance.puzzleGems[indexArray[i]].cannotBeChangedBySkill.isFalse) {
				result[numCannot++] = indexArray[i];
			}
		}
		return result;
	}
	/// <summary>
	/// Runs on player attack; the static flag means only the first call in a round, across all
	/// instances, rebuilds the list.
	/// </summary>
	public void CountPuzzleGemIndex() {
		if(renewIndex == false) {
			puzzleGemIndex = GetPuzzleGemIndex2().ToList();
			renewIndex = true;
		}
	}
	private void EndWholeRoundFuc() {
		// Cleared before the early return so the next round's first attack recomputes the list
		// even when this round changes nothing.
		renewIndex = false;
		if(!Puzzle.protectedData.haveMoved || !_isValidDelegate()) {return;}
		List<int> changeableList = new List<int>();

		List<int> changeableIndex = new List<int>();
		// Starting at 18 skips the first three six-wide rows on a tall board, the same row offset
		// GetPuzzleGemIndex uses.
		for(int i = Puzzle.vertLineCount > 6 ? 18 : 0; i < Puzzle.instance.puzzleGems.Length; i++) {
			int index = i;
			if(System.Array.IndexOf(_element, Puzzle.instance.puzzleGems[index].element) != -1){
				// With _checkLv2 only level-2 gems qualify; a _fromRace of 0 accepts any race.
				if(!_checkLv2 || (_checkLv2 && Puzzle.instance.puzzleGems[index].gemLv == 2)) {
					if(_fromRace == 0 || _fromRace == Puzzle.instance.puzzleGems[index].GetStatus<RaceGemStatus>().GetRace()) {
						changeableIndex.Add(index);
					}
				}
			}
		}
		
		// Takes up to _amount candidates in random order; a source gem is never listed for itself,
		// only its neighbours are.
		foreach(int index in RandLib.Shuffle<int>(changeableIndex, _amount, 4)) {
			{
			int nextIndex = 0;
			
			//ひだり
			if(index % 6 - 1 > -1) {
				nextIndex = index - 1;
				if(changeableList.IndexOf(nextIndex) == -1 && Puzzle.instance.puzzleGems[nextIndex].element != _toElement
					&& Puzzle.instance.puzzleGems[nextIndex].cannotBeChangedBySkill.isFalse) {
					changeableList.Add(nextIndex);
				}
			}
			//みぎ
			if(index % 6 + 1 < 6) {
				nextIndex = index + 1;
				if(changeableList.IndexOf(nextIndex) == -1 && Puzzle.instance.puzzleGems[nextIndex].element != _toElement
					&& Puzzle.instance.puzzleGems[nextIndex].cannotBeChangedBySkill.isFalse) {
					changeableList.Add(nextIndex);
				}
			}
			//うえ
			if(index / 6 - 1 > (Puzzle.vertLineCount > 6 ? (3 -1) : -1)) {
				nextIndex = index - 6;
				if(changeableList.IndexOf(nextIndex) == -1 && Puzzle.instance.puzzleGems[nextIndex].element != _toElement
					&& Puzzle.instance.puzzleGems[nextIndex].cannotBeChangedBySkill.isFalse) {
					changeableList.Add(nextIndex);
				}
			}
			//した
			if(index / 6 + 1 < (Puzzle.vertLineCount > 6 ? 8 : 5)) {
				nextIndex = index + 6;
				if(changeableList.IndexOf(nextIndex) == -1 && Puzzle.instance.puzzleGems[nextIndex].element != _toElement
					&& Puzzle.instance.puzzleGems[nextIndex].cannotBeChangedBySkill.isFalse) {
					changeableList.Add(nextIndex);
				}
			}
			}
		}
		
		//変換する
		if(changeableList.Count > 0) {
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
			Puzzle.SkillChangeElement(changeableList.ToArray(), _toElement, _changeLv2, changeableList.Count, 4, true, true, 0, false);
		}
	}
}
