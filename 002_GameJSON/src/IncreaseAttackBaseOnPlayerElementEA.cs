/// <summary>
/// Multiplies damage this enemy deals to the player by a factor that grows with how many of the
/// player's level monsters have a given element. The constructor counts them once from
/// Labyrinth.LevelPlayerMonster. _Activate shows an element icon and, only if the count is above
/// zero, computes the capped multiplier and subscribes the damage hook.
/// </summary>
public class IncreaseAttackBaseOnPlayerElementEA : NewEnemyAttribute
{
	public IncreaseAttackBaseOnPlayerElementEA(int element, float perAttackPercent = 0.4f, float MaxAttackPercent = 3f, float initAttackPercent = 1f)
	{
		_element = element;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element)
			{
				numOfThisRace++;
			}
		}
		_perAttackPercent = perAttackPercent;
		_MaxAttackPercent = MaxAttackPercent;
		_initAttackPercent = initAttackPercent;
	}

	protected override void _Activate()
	{
		switch (_element)
		{
		case 1:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON056);
			break;
		case 2:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON052);
			break;
		case 3:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON055);
			break;
		case 4:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON057);
			break;
		case 5:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON053);
			break;
		}
		if (numOfThisRace > 0)
		{
			SkillInstance.alterToPlayerDamageEvent += new VoidDelegateRefFloatMB1(AlterToPlayerDamageFunc);
			// With init 1 and per 0.4, three matching monsters give 2.2, and six give 3.4, which
			// is capped to 3.
			damageMultiplier = _initAttackPercent + (float)numOfThisRace * _perAttackPercent;
			if (damageMultiplier > _MaxAttackPercent)
			{
				damageMultiplier = _MaxAttackPercent;
			}
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= new VoidDelegateRefFloatMB1(AlterToPlayerDamageFunc);
	}

	private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Hits from other enemies, and hits flagged to ignore increases, pass through unchanged.
		if (_enemyInstance == enemyInstance && !ignoreIncreaseDamage)
		{
			damage *= damageMultiplier;
		}
	}

	private int numOfThisRace;

	private float damageMultiplier;

	private int _element;

	private readonly float _perAttackPercent;

	private readonly float _MaxAttackPercent;

	private readonly float _initAttackPercent;
}
