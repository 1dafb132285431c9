/// <summary>
/// Each direct enemy hit (from enemies of the listed elements, any when null) heals the player
/// by rate x the damage taken, at most maxHeal per hit. With onlyWhenSurvive the heal happens only
/// if the hit does not bring HP to 0.
/// </summary>
public class SO_RecoverWhenAttacked : SkillOutcome
{
	readonly float _rate;
	readonly float _maxHeal;
	readonly int[] _elements;
	readonly bool _onlyWhenSurvive;

	public SO_RecoverWhenAttacked(float rate, float maxHeal, int[] elements = null, bool onlyWhenSurvive = false)
	{
		_rate = rate;
		_maxHeal = maxHeal;
		_elements = elements;
		_onlyWhenSurvive = onlyWhenSurvive;
	}

	protected override void _Activate()
	{
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (isTesting || !directAttack || damage >= 0 || enemyInstance == null) return;
		if (_elements != null && System.Array.IndexOf(_elements, element) == -1) return;
		if (_onlyWhenSurvive && PlayerData.mCurrentHP + damage <= 0) return;
		float heal = -damage * _rate;
		if (heal > _maxHeal) heal = _maxHeal;
		if (heal <= 0) return;
		Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
		Labyrinth.instance.ApplyEffectToPlayer(heal);
	}
}
