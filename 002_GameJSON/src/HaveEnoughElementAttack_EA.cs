/// <summary>
/// Caps damage to the enemy at 1 unless the player attacks with enough different elements. Before
/// the attack, PerformPlayerAttack3Func counts the distinct elements 1 to 6 among monsters with aim
/// power above 0.01, including their extra attack elements. The damage hook then compares that
/// count with the target.
/// </summary>
public class HaveEnoughElementAttack_EA : NewEnemyAttribute
{
	private readonly int _targetNumToBeDamage;

	private int numAttackedThisRound;

	public HaveEnoughElementAttack_EA(int targetNumToBeDamage)
	{
		_targetNumToBeDamage = targetNumToBeDamage;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON199);
		SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Func;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.performPlayerAttack3Event -= PerformPlayerAttack3Func;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
	}

	private void PerformPlayerAttack3Func()
	{
		numAttackedThisRound = 0;
		// Sized 7 so element values 0–6 index directly; element 0 can be set but is never counted.
		bool[] attackingElements = new bool[7];
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.01f)
			{
				attackingElements[Labyrinth.LevelPlayerMonster[i].mData.mElement] = true;
				if (Labyrinth.LevelPlayerMonster[i].haveExtraAttack.isTrue)
				{
					for (int j = 0; j < Labyrinth.LevelPlayerMonster[i].extraAttackElement.Count; j++)
					{
						attackingElements[Labyrinth.LevelPlayerMonster[i].extraAttackElement[j].element] = true;
					}
				}
			}
		}
		for (int k = 1; k <= 6; k++)
		{
			if (attackingElements[k])
			{
				numAttackedThisRound++;
			}
		}
	}

	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
	{
		// Only attack types 4 and 2 can exceed 1, and only once the count reaches the target. For
		// example, a target of 4 with three distinct elements still caps damage at 1.
		if (AttackType.IsAttackType(4, attackType) || AttackType.IsAttackType(2, attackType))
		{
			if (numAttackedThisRound < _targetNumToBeDamage && damage > 1f)
			{
				damage = 1f;
			}
		}
		else if (damage > 1f)
		{
			damage = 1f;
		}
	}
}
