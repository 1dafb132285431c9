/*
 * Makes player attacks hit all enemies while active by raising a shared counter, and in fever mode
 * marks each slot that erased gems this round as fully charged.
 */
using UnityEngine;

public class SO_ForceFullAttack : SkillOutcome
{
	readonly bool _isFever;

	public SO_ForceFullAttack(bool isFever=false)
	{
		_isFever = isFever;
	}
	
	protected override void _Activate()
	{
		// A counter rather than a flag, so overlapping outcomes stack and each deactivation
		// removes only its own share.
		Labyrinth.protectedData.forceAttackAllEnemy++;
		if(_isFever)
		{
			for (int i = 0; i < Puzzle.protectedData.fullCharge.Length; i++) {
				if (Puzzle.haveErasedEachRound [i]) {
					Puzzle.protectedData.fullCharge [i] = true;
					Puzzle.protectedData.isVirtualFullCharge [i] = true;
				}
			}
		}
	}
	
	protected override void _DeActivate()
	{
		Labyrinth.protectedData.forceAttackAllEnemy--;
	}
}
