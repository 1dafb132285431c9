/// <summary>
/// Passive skill: enemies of the listed elements take rate times the damage from the team.
/// </summary>
public class AugmentEnemyDamage : PassiveSkill2
{
	readonly int[] _elements;
	readonly float _rate;
	PlayerMonsterInstance _caster;

	public AugmentEnemyDamage(int[] elements, float rate)
	{
		// A null list becomes empty, so IndexOf below never sees null, and then no enemy matches.
		_elements = elements ?? new int[0];
		_rate = rate;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamage;
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamage;
	}

	void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (attacker == null || enemyInstance == null) return;
		if (System.Array.IndexOf(_elements, enemyInstance.mData.mElement) == -1) return;
		// Multiplies by the rate itself, so a rate of 1.5 gives 150% damage.
		damage *= _rate;
		// Test calls (isTesting) change the number without recording a use of the passive skill.
		if (!isTesting && _caster != null)
		{
			_caster.UsePassiveSkill();
		}
	}
}
