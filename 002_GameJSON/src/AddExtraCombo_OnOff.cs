/*
 * A whole-team on/off skill that, while on, listens for each eaten combo and, once a set number of
 * combos has passed, rolls a random number to add one extra combo to the puzzle or take one away.
 * ActivateToOn subscribes the handler and ActivateToOff unsubscribes it.
 */
using UnityEngine;
using OBDEZA;

public class AddExtraCombo_OnOff : OnOffActiveSkill {
	readonly int _overThisNumStartCount;
	readonly float _chanceAddCombo;
	readonly float _chanceDecreaseCombo;
	
	int numCombo;
	
	public AddExtraCombo_OnOff(int overThisNumStartCount, float chanceAddCombo, float chanceDecreaseCombo)
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
		_overThisNumStartCount = overThisNumStartCount;
		_chanceAddCombo = chanceAddCombo;
		_chanceDecreaseCombo = chanceDecreaseCombo;
		onOffASGroup = OnOffASGroup.AddAdditionalCombo_OnOff;
		
		activeSkillType = 1; 
		onIconIndex = IconIndex.ICON081;
	}

	#region ON/OFF skill
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		SkillInstance.eatComboEvent+=EatComboFunc;
	}

	protected override void ActivateToOff() {
		SkillInstance.eatComboEvent-=EatComboFunc;
	}
	
	#endregion
	
	#region add extra combo

	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, 
		PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		
		// The first _overThisNumStartCount combos are only counted. For example, with 3, the
		// fourth combo is the first one to roll.
		numCombo++;

		if (numCombo<=_overThisNumStartCount) {
			return;
		}

		// Below _chanceAddCombo adds a combo, and the next _chanceDecreaseCombo band removes one.
		// With 0.2 and 0.1, a roll of 0.25 decreases and a roll of 0.5 does nothing.
		float roll = RandLib.Range(0.0f, 1.0f,4);
		
		if (roll<_chanceAddCombo) {
			Puzzle.instance.extraCombo++;
		}else if (roll<_chanceAddCombo+_chanceDecreaseCombo) {
			if (Puzzle.instance.extraCombo>=1) {
				Puzzle.instance.extraCombo--;
			}
		}
	}
	#endregion

}
