/// <summary>
/// Team skill: members of the listed elements hit harder the more gems of the counted element were
/// erased this round: with count >= thresholds[k] the damage is multiplied by multipliers[k] (the
/// highest threshold reached wins). The count comes from the condition (SC_AteGemElemnt.GetInt).
/// </summary>
public class AddElementAttackByGem : PartySkill
{
	readonly int[] _elements;
	readonly int[] _thresholds;
	readonly float[] _multipliers;
	readonly SkillCondition _condition;

	public AddElementAttackByGem(int[] elements, int[] thresholds, float[] multipliers, SkillCondition condition)
	{
		_elements = elements ?? new int[0];
		_thresholds = thresholds ?? new int[0];
		_multipliers = multipliers ?? new float[0];
		_condition = condition;
	}

	public float GetCurrentMultiplier()
	{
		if (_condition == null) return 1f;
		int count = _condition.GetInt();
		float multiplier = 1f;
		for (int k = 0; k < _thresholds.Length && k < _multipliers.Length; k++)
		{
			if (count >= _thresholds[k]) multiplier = _multipliers[k];
		}
		return multiplier;
	}

	protected override void _Activate()
	{
		if (_condition != null) _condition.Activate(0);
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamage;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamage;
		if (_condition != null) _condition.DeActivate();
	}

	void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (attacker == null || System.Array.IndexOf(_elements, attacker.mData.mElement) == -1) return;
		damage *= GetCurrentMultiplier();
	}
}
