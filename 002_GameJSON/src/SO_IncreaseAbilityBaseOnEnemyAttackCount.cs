/// <summary>
/// Raises the chosen members' attack by a rate that grows with the enemy hits the player has taken
/// (rates[count], the last entry past the end). displayAttackRate is the rate now in force.
/// GenericPS 1494 shows this as its third outcome's rate (SkillInstance2.GetRuntimeInfo), but no table builds 1494 and nothing settles its other outcomes, conditions or rates, so nothing builds this.
/// </summary>
public class SO_IncreaseAbilityBaseOnEnemyAttackCount : SO_IncreaseAbilityV4
{
	readonly FloatBaseOnEnemyAttackCount _attackCount;

	public SO_IncreaseAbilityBaseOnEnemyAttackCount(PlayerMonsterGetType type, int[] args, float[] rates, bool perRound = false)
		: this(type, args, new FloatBaseOnEnemyAttackCount(rates, perRound))
	{
	}

	SO_IncreaseAbilityBaseOnEnemyAttackCount(PlayerMonsterGetType type, int[] args, FloatBaseOnEnemyAttackCount attackCount)
		: base(type, args, attackCount)
	{
		_attackCount = attackCount;
	}

	public float displayAttackRate
	{
		get { return _attackCount.Value; }
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		base.Save(saveArray, ref saveArrayCounter);
		saveArray[saveArrayCounter++] = _attackCount.GetAttackCount();
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		base.Load(saveArray, ref saveArrayCounter);
		_attackCount.SetAttackCount(saveArray[saveArrayCounter++]);
	}
}
