/// <summary>
/// While active, attacks of the chosen members ignore enemy defence: the defence the enemy would
/// take off is given back to the damage.
/// </summary>
public class SO_IgnoreEnemeyDefence : SkillOutcome
{
	readonly GetPlayersObj _getPlayersObj;

	public SO_IgnoreEnemeyDefence(PlayerMonsterGetType type, int[] values = null)
	{
		_getPlayersObj = new GetPlayersObj(type, values);
	}

	protected virtual bool IsChosen(PlayerMonsterInstance attacker)
	{
		if (attacker == null) return false;
		_getPlayersObj.SetPlayerMonsterInstance(_caster);
		PlayerMonsterInstance[] chosen = _getPlayersObj.Value;
		return chosen != null && System.Array.IndexOf(chosen, attacker) != -1;
	}

	protected override void _Activate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AfterDefenceFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AfterDefenceFunc;
	}

	void AfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
	{
		// oldDamage is the damage before defence; taking it back undoes the defence.
		if (IsChosen(attacker) && oldDamage > damage)
		{
			damage = oldDamage;
		}
	}
}
