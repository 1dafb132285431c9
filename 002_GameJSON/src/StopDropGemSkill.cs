/*
 * Changes the minimum number of gems of each element needed to clear them, applying the change
 * each time new gems are about to drop. This lasts until the first whole-round end after a move,
 * when the change is undone and both handlers unsubscribe.
 */
using UnityEngine;

public class StopDropGemSkill : ActiveSkill {

	/// <summary>
	/// Holds only the most recently created outcome, which is the one deactivated at cleanup.
	/// </summary>
	public SkillOutcome eatGem;

	int waterAlterMinNum;
	int fireAlterMinNum;
	int grassAlterMinNum;
	int lightAlterMinNum;
	int darkAlterMinNum;
	int heartAlterMinNum;

	public StopDropGemSkill(int waterAlterMinNum, int fireAlterMinNum, int grassAlterMinNum, int lightAlterMinNum, int darkAlterMinNum, int heartAlterMinNum) {
		this.waterAlterMinNum = waterAlterMinNum;
		this.fireAlterMinNum = fireAlterMinNum;
		this.grassAlterMinNum = grassAlterMinNum;
		this.lightAlterMinNum = lightAlterMinNum;
		this.darkAlterMinNum = darkAlterMinNum;
		this.heartAlterMinNum = heartAlterMinNum;
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		SkillInstance.eventCalledBeforeNewGemMoveDown += dropGemEvent;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	void dropGemEvent() {
		// A new outcome is created and activated before each drop of new gems.
		eatGem = new SO_ChangeEatGemMinNum(waterAlterMinNum, fireAlterMinNum, grassAlterMinNum, lightAlterMinNum, darkAlterMinNum, heartAlterMinNum, null, -1, false  , false, false, true);
		eatGem.Activate(null, null, false);
	}

	void EndWholeRoundFunc() {
		// Ending waits for a round in which the player actually moved gems; otherwise the skill
		// stays active.
		if (Puzzle.protectedData.haveMoved) {
			if (eatGem!=null) {
				eatGem.DeActivate();
			}
			SkillInstance.eventCalledBeforeNewGemMoveDown -= dropGemEvent;
			SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		}
	}
}
