/*
 * Multiplies damage this enemy deals to the player by a factor that grows with how many of the
 * player's level monsters belong to a set of races. The set is either the single race or the
 * overrideRaces list. Monsters are counted once at construction. _Activate shows an icon and, only
 * when the count is above zero, computes the capped multiplier and subscribes the damage hook.
 */
using System;
using System.Linq;

public class IncreaseAttackBaseOnPlayerRaceEA : NewEnemyAttribute
{
	public IncreaseAttackBaseOnPlayerRaceEA(int race, float perAttackPercent = 0.4f, float MaxAttackPercent = 3f, float initAttackPercent = 1f, int[] overrideRaces = null)
	{
		if (overrideRaces != null)
		{
			_race = overrideRaces;
		}
		else
		{
			_race = new int[]
			{
				race
			};
		}
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Each monster counts once, even if its race appears twice in the list.
			if (_race.Contains(Labyrinth.LevelPlayerMonster[i].mData.race))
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
		if (_race.Length == 1)
		{
			switch (_race[0])
			{
			case 1:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON056);
				break;
			case 2:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON052);
				break;
			case 3:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON054);
				break;
			case 4:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON055);
				break;
			case 5:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON057);
				break;
			case 8:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON053);
				break;
			}
		}
		else
		{
			// The three tests are independent, so a list such as {8, 8} passes two of them and
			// shows two icons, while a list matching none shows no icon.
			if (_race.All((int r) => r == 1 || r == 8))
			{
				_enemyInstance.DisplayBossIcon(IconIndex.ICON303);
			}
			if (_race.All((int r) => r == 8 || r == 2))
			{
				_enemyInstance.DisplayBossIcon(IconIndex.ICON308);
			}
			if (_race.All((int r) => r == 1 || r == 4))
			{
				_enemyInstance.DisplayBossIcon(IconIndex.ICON309);
			}
		}
		if (numOfThisRace > 0)
		{
			SkillInstance.alterToPlayerDamageEvent += new VoidDelegateRefFloatMB1(AlterToPlayerDamageFunc);
			// With init 1 and per 0.4, two matching monsters give 1.8; the cap applies only above
			// _MaxAttackPercent.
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
		if (_enemyInstance == enemyInstance && !ignoreIncreaseDamage)
		{
			damage *= damageMultiplier;
		}
	}

	private int numOfThisRace;

	private float damageMultiplier;

	private int[] _race;

	private readonly float _perAttackPercent;

	private readonly float _MaxAttackPercent;

	private readonly float _initAttackPercent;
}
