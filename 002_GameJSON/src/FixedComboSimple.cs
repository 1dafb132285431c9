/*
 * Caps damage to the bound enemy at 1 unless the round's displayed combo count meets a goal. It
 * can also make that enemy attack again when the combo misses the goal. _Activate shows an icon
 * picked by variant and goal, then adds the damage handler to a shared SkillInstance event, plus
 * the attack-split handler if multiple attacks are on; _DeActivate takes both out. The variant
 * comes from two flags: at-least-goal wins if both are set, then at-most-goal, and otherwise
 * exactly-goal. Extra attacks run in a coroutine, spaced 0.2 seconds apart.
 */
using System;
using System.Collections;
using UnityEngine;

public class FixedComboSimple : NewEnemyAttribute
{
	private int _goalCombo;

	private bool _isMoreComboOK;

	private bool _isLessComboOK;

	private bool _willMultipleAttack;

	/// <summary>
	/// -1 means no cap on extra attacks; any other value bounds them after the goal cap.
	/// </summary>
	private int _maxMultiAttackTime;

	public FixedComboSimple(int goalCombo, bool isMoreComboOK = false, bool isLessComboOK = false, bool willMultipleAttack = false, int maxMultiAttackTime = -1)
	{
		_goalCombo = goalCombo;
		_isMoreComboOK = isMoreComboOK;
		_isLessComboOK = isLessComboOK;
		_willMultipleAttack = willMultipleAttack;
		_maxMultiAttackTime = maxMultiAttackTime;
	}

	protected override void _Activate()
	{
		// A goal with no case shows no icon, but the damage and attack rules below still apply.
		if (_isMoreComboOK)
		{
			switch (_goalCombo)
			{
			case 3:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON103);
				break;
			case 4:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON104);
				break;
			case 5:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON105);
				break;
			case 6:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON106);
				break;
			case 7:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON163);
				break;
			case 8:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON164);
				break;
			case 9:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON185);
				break;
			case 10:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON194);
				break;
			case 20:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON165);
				break;
			}
		}
		else if (_isLessComboOK)
		{
			switch (_goalCombo)
			{
			case 3:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON147);
				break;
			case 4:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON148);
				break;
			case 5:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON149);
				break;
			case 6:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON150);
				break;
			}
		}
		else
		{
			switch (_goalCombo)
			{
			case 1:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON064);
				break;
			case 2:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON065);
				break;
			case 3:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON066);
				break;
			case 4:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON067);
				break;
			case 5:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON068);
				break;
			case 6:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON069);
				break;
			}
		}
		// Delegate.Combine appends to a shared static event. The matching Delegate.Remove in
		// _DeActivate finds this handler because delegates to the same method on the same instance
		// compare equal.
		SkillInstance.alterToEnemyDamageAfterDefenceEvent = (VoidDelegateRefFloatSS)Delegate.Combine(SkillInstance.alterToEnemyDamageAfterDefenceEvent, new VoidDelegateRefFloatSS(AlterToEnemyDamageAfterDefenceFunc));
		if (_willMultipleAttack)
		{
			SkillInstance.separateEnemyAttackEvent = (VoidDelegateEIBoolRefFloat)Delegate.Combine(SkillInstance.separateEnemyAttackEvent, new VoidDelegateEIBoolRefFloat(SeparateEnemyAttackFunc));
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent = (VoidDelegateRefFloatSS)Delegate.Remove(SkillInstance.alterToEnemyDamageAfterDefenceEvent, new VoidDelegateRefFloatSS(AlterToEnemyDamageAfterDefenceFunc));
		// Removed even if it was never added, since Delegate.Remove then returns the list
		// unchanged.
		SkillInstance.separateEnemyAttackEvent = (VoidDelegateEIBoolRefFloat)Delegate.Remove(SkillInstance.separateEnemyAttackEvent, new VoidDelegateEIBoolRefFloat(SeparateEnemyAttackFunc));
	}

	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		// A global comboShield block turns off the cap for every variant.
		if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.comboShield))
		{
			return;
		}
		// specificComboShield on the attacker lifts the cap only for the exact-goal variant.
		if (attacker != null && attacker.HaveBlockThisEAType(EnemyAttributeType.specificComboShield) && !_isMoreComboOK && !_isLessComboOK)
		{
			return;
		}
		if (enemyInstance == _enemyInstance)
		{
			if (_isMoreComboOK)
			{
				// Outside a puzzle round the cap applies whatever the combo. Example: goal 5 and
				// combo 4 turn damage 300 into 1, while combo 5 leaves 300.
				if ((Puzzle.protectedData.comboTextDisplayNum < _goalCombo || !Puzzle.duringPuzzleRound) && damage > 1f)
				{
					damage = 1f;
				}
			}
			else if (_isLessComboOK)
			{
				if ((Puzzle.protectedData.comboTextDisplayNum > _goalCombo || !Puzzle.duringPuzzleRound) && damage > 1f)
				{
					damage = 1f;
				}
			}
			else if ((Puzzle.protectedData.comboTextDisplayNum != _goalCombo || !Puzzle.duringPuzzleRound) && damage > 1f)
			{
				damage = 1f;
			}
		}
	}

	/// <summary>
	/// Runs for every enemy's attack, but extra attacks fire only for the bound enemy.
	/// At-least-goal acts when the combo is below the goal; the other two variants act when it is
	/// above.
	/// </summary>
	private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if (_isMoreComboOK)
		{
			if (Puzzle.protectedData.comboTextDisplayNum - _goalCombo >= 0)
			{
				return;
			}
		}
		else if (_goalCombo - Puzzle.protectedData.comboTextDisplayNum >= 0)
		{
			return;
		}
		// Example, exact goal 4 with combo 10: the difference 6 is capped to 4, minus one gives 3,
		// then it is cut to 2 if _maxMultiAttackTime is 2. At-least goal 3 with combo 0 gives 2.
		int extraAttackCount = Mathf.Abs(_goalCombo - Puzzle.protectedData.comboTextDisplayNum);
		if (extraAttackCount > _goalCombo)
		{
			extraAttackCount = _goalCombo;
		}
		extraAttackCount--;
		extraAttackCount = ((extraAttackCount <= _maxMultiAttackTime || _maxMultiAttackTime == -1) ? extraAttackCount : _maxMultiAttackTime);
		if (enemyInstance == _enemyInstance && extraAttackCount > 0)
		{
			// Lengthens the pause the caller adds after the attack: with 2 extra attacks, a value
			// under 0.4 becomes 0.6.
			if (additionalSeparateTime < 0.2f * extraAttackCount)
			{
				additionalSeparateTime = 0.2f * (1 + extraAttackCount);
			}
			// Runs on the shared CoroutineControl instance, so it keeps going after this method
			// returns.
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(extraAttackCount));
		}
	}

	private IEnumerator StartAdditionalEnemyAttack(int comboDifference)
	{
		int i = 0;
		while (i < comboDifference)
		{
			yield return new WaitForSeconds(0.2f);
			// Checked on each pass because the enemy can die or hide during the waits; a skipped
			// attack still counts toward the total.
			if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
			{
				Labyrinth.instance.EnemyStartAttack(_enemyInstance);
			}
			i++;
		}
	}
}
