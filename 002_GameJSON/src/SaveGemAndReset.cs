/*
 * Takes a snapshot of every gem's element and level when the player starts moving gems, and then
 * writes that snapshot back over the board at the end of the whole round. All three handlers stay
 * subscribed until a whole round ends after a move.
 */
using UnityEngine;

public class SaveGemAndReset : ActiveSkill {

	/// <summary>
	/// Each entry holds the element at index 0 and the level at index 1, for the gem at the same
	/// board index.
	/// </summary>
	public int[][] puzzleIndex;	//[Puzzle.instance.puzzleGems.Length][2] 0 element 1 lv

	public SaveGemAndReset () {
	}

	/// <summary>
	/// Snapshots the board when a move starts and rewrites it at the first whole-round end after a move.
	/// </summary>
	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		SkillInstance.startMoveGemEvent += saveGemFunc;
		SkillInstance.endWholeRoundEvent += loadGemFunc;
		// Restore is subscribed before the cleanup, so on the round with a move the board is
		// restored first and the handlers are removed after.
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	void EndWholeRoundFunc() {
		if (Puzzle.protectedData.haveMoved) {
			SkillInstance.endWholeRoundEvent -= loadGemFunc;
			SkillInstance.startMoveGemEvent -= saveGemFunc;
			SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		}
	}

	void saveGemFunc() {
		puzzleIndex = new int[Puzzle.instance.puzzleGems.Length][];

		for (int i=0; i<Puzzle.instance.puzzleGems.Length; i++) {
			puzzleIndex[i] = new int[2];
			puzzleIndex[i][0] = Puzzle.instance.puzzleGems[i].element;
			puzzleIndex[i][1] = Puzzle.instance.puzzleGems[i].gemLv;
		}
	}

	void loadGemFunc() {
		for (int i=0; i<Puzzle.instance.puzzleGems.Length; i++) {
			// Each gem is rewritten one at a time through the skill change calls: first its
			// element, then its level.
			Puzzle.SkillChangeElement(new int[]{i}, puzzleIndex[i][0], true, 1, 4, true, true, 0, false);
			Puzzle.SkillChangeLV(new int[]{i}, new int[]{i}.Length, 4, puzzleIndex[i][1], false);
		}
	}
}
