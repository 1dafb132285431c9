/*
 * Turns puzzle gems of chosen elements into, column by column, the element of the team member
 * whose _team number equals the gem's colIndex. A from-element of 0 stands for the activating
 * monster's own element: CheckCanUse treats it as matching any gem, and Activate swaps it for that
 * element before scanning the board. Activate marks the 30 board slots whose gems exist, may be
 * changed by skills and match, splits them into six column lists, and hands each non-empty list to
 * Puzzle.SkillChangeElement with that column's monster element. The game is saved afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ChangePuzzleElementToPlayerMonsterColActiveSkill : ChangeGemElementActiveSkillParent
{
	/// <summary>
	/// Source elements to convert; an entry of 0 is a placeholder for the activating monster's
	/// element.
	/// </summary>
	OBDEZA.MIntParam[] _fromElement;

	/// <summary>
	/// Passed unchanged to every Puzzle.SkillChangeElement call as the Lv2 flag; defaults to false.
	/// </summary>
	OBDEZA.MBoolParam _e_changeToLv2 = new OBDEZA.MBoolParam (false);
	bool _changeToLv2 {
		get { return _e_changeToLv2.Value; }
		set { _e_changeToLv2.Value = value; }
	}

	public ChangePuzzleElementToPlayerMonsterColActiveSkill (int fromElement, bool changeToLv2 = false)
	{
		// Wraps the single value in a one-entry array so both constructors share the same lookup
		// code.
		_fromElement = new OBDEZA.MIntParam[] { new OBDEZA.MIntParam (fromElement) };
		_changeToLv2 = changeToLv2;
	}

	public ChangePuzzleElementToPlayerMonsterColActiveSkill (int[] fromElement, bool changeToLv2 = false)
	{
		_fromElement = OBDEZA.MIntParam.ConvertIntArrayToMIntArray (fromElement);
		_changeToLv2 = changeToLv2;
	}

	/// <summary>
	/// The predicate returns true for every gem when _fromElement contains 0, because the real
	/// element is only known in Activate; otherwise only gems whose element is listed match. For
	/// example, with {3, 5} a gem of element 5 matches and one of element 1 does not.
	/// </summary>
	public override bool CheckCanUse ()
	{
		return _CheckCanUse (new BoolDelegateGem (delegate(PuzzleGem gem) {
			if (OBDEZA.MIntParam.IndexOfMIntParam (_fromElement, 0) == -1) {
				if (OBDEZA.MIntParam.IndexOfMIntParam (_fromElement, gem.element) != -1) {
					return true;
				}
				return false;
			}
			return true;
		}));
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.skill_changeElement), true);
		// Replacing 0 writes into the field itself, so later CheckCanUse and Activate calls on
		// this instance see the concrete element instead of the placeholder.
		for (int i = 0; i < _fromElement.Length; i++) {
			if (_fromElement [i].Value == 0) {
				_fromElement [i].Value = playerMonster.mData.mElement;
			}
		}

		// One slot per board position: it holds the board index when that gem exists, is not
		// locked against skills and has a listed element, and -1 otherwise. Every pass writes
		// exactly one slot, so the counter always equals fGemIndex.
		OBDEZA.MIntArray puzzleGemsCanChange = new OBDEZA.MIntArray (30);
		int puzzleGemsCanChangeIndex = 0;
		for (int fGemIndex = 0; fGemIndex < 30; fGemIndex++) {
			if (Puzzle.protectedInstance.puzzleGems [fGemIndex] != null && Puzzle.protectedInstance.puzzleGems [fGemIndex].cannotBeChangedBySkill.isFalse && OBDEZA.MIntParam.IndexOfMIntParam (_fromElement, Puzzle.protectedInstance.puzzleGems [fGemIndex].element) != -1) {
				puzzleGemsCanChange [puzzleGemsCanChangeIndex++] = fGemIndex;
			} else {
				puzzleGemsCanChange [puzzleGemsCanChangeIndex++] = -1;
			}
		}

		// Each column list drops the -1 markers and keeps only indices whose gem has that
		// colIndex; for example, index 7 with a listed element and colIndex 1 lands in column 1
		// alone.
		List<int> puzzleGemsCanChangeColumn0 = puzzleGemsCanChange.ToIntArray ().Where (i => i >= 0 && i < Puzzle.protectedInstance.puzzleGems.Length && Puzzle.protectedInstance.puzzleGems [i] != null && Puzzle.protectedInstance.puzzleGems [i].colIndex == 0).ToList ();
		List<int> puzzleGemsCanChangeColumn1 = puzzleGemsCanChange.ToIntArray ().Where (i => i >= 0 && i < Puzzle.protectedInstance.puzzleGems.Length && Puzzle.protectedInstance.puzzleGems [i] != null && Puzzle.protectedInstance.puzzleGems [i].colIndex == 1).ToList ();
		List<int> puzzleGemsCanChangeColumn2 = puzzleGemsCanChange.ToIntArray ().Where (i => i >= 0 && i < Puzzle.protectedInstance.puzzleGems.Length && Puzzle.protectedInstance.puzzleGems [i] != null && Puzzle.protectedInstance.puzzleGems [i].colIndex == 2).ToList ();
		List<int> puzzleGemsCanChangeColumn3 = puzzleGemsCanChange.ToIntArray ().Where (i => i >= 0 && i < Puzzle.protectedInstance.puzzleGems.Length && Puzzle.protectedInstance.puzzleGems [i] != null && Puzzle.protectedInstance.puzzleGems [i].colIndex == 3).ToList ();
		List<int> puzzleGemsCanChangeColumn4 = puzzleGemsCanChange.ToIntArray ().Where (i => i >= 0 && i < Puzzle.protectedInstance.puzzleGems.Length && Puzzle.protectedInstance.puzzleGems [i] != null && Puzzle.protectedInstance.puzzleGems [i].colIndex == 4).ToList ();
		List<int> puzzleGemsCanChangeColumn5 = puzzleGemsCanChange.ToIntArray ().Where (i => i >= 0 && i < Puzzle.protectedInstance.puzzleGems.Length && Puzzle.protectedInstance.puzzleGems [i] != null && Puzzle.protectedInstance.puzzleGems [i].colIndex == 5).ToList ();

		// Column n takes the element of the first non-null LevelPlayerMonster with _team n; when
		// no such monster exists, that column's gems stay unchanged. The last argument is the
		// number of gems in the list.
		if (puzzleGemsCanChangeColumn0.Count > 0) {
			if (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 0) != null) {
				Puzzle.SkillChangeElement (new OBDEZA.MIntArray (puzzleGemsCanChangeColumn0.ToArray ()), new OBDEZA.MIntParam (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 0).mData.mElement), _e_changeToLv2, puzzleGemsCanChangeColumn0.Count);
			}
		}
		if (puzzleGemsCanChangeColumn1.Count > 0) {
			if (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 1) != null) {
				Puzzle.SkillChangeElement (new OBDEZA.MIntArray (puzzleGemsCanChangeColumn1.ToArray ()), new OBDEZA.MIntParam (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 1).mData.mElement), _e_changeToLv2, puzzleGemsCanChangeColumn1.Count);
			}
		}
		if (puzzleGemsCanChangeColumn2.Count > 0) {
			if (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 2) != null) {
				Puzzle.SkillChangeElement (new OBDEZA.MIntArray (puzzleGemsCanChangeColumn2.ToArray ()), new OBDEZA.MIntParam (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 2).mData.mElement), _e_changeToLv2, puzzleGemsCanChangeColumn2.Count);
			}
		}
		if (puzzleGemsCanChangeColumn3.Count > 0) {
			if (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 3) != null) {
				Puzzle.SkillChangeElement (new OBDEZA.MIntArray (puzzleGemsCanChangeColumn3.ToArray ()), new OBDEZA.MIntParam (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 3).mData.mElement), _e_changeToLv2, puzzleGemsCanChangeColumn3.Count);
			}
		}
		if (puzzleGemsCanChangeColumn4.Count > 0) {
			if (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 4) != null) {
				Puzzle.SkillChangeElement (new OBDEZA.MIntArray (puzzleGemsCanChangeColumn4.ToArray ()), new OBDEZA.MIntParam (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 4).mData.mElement), _e_changeToLv2, puzzleGemsCanChangeColumn4.Count);
			}
		}
		if (puzzleGemsCanChangeColumn5.Count > 0) {
			if (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 5) != null) {
				Puzzle.SkillChangeElement (new OBDEZA.MIntArray (puzzleGemsCanChangeColumn5.ToArray ()), new OBDEZA.MIntParam (Labyrinth.LevelPlayerMonster.FirstOrDefault (p => p != null && p._team == 5).mData.mElement), _e_changeToLv2, puzzleGemsCanChangeColumn5.Count);
			}
		}

		// Saved once, after all six columns have been processed.
		RestoreGameplay.SaveGame (false);
	}
}
