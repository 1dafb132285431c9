/// <summary>
/// Team skill: damage from enemies of the given element (-1 = any) is cut by the share that
/// reducePercent gives (read at each hit, e.g. FloatBaseOnRace grows with the race count).
/// hitType chooses the hits: -1 all, 0 direct attacks only, 1 other damage only.
/// </summary>
public class ReduceDamagePS : PartySkill
{
	readonly int _element;
	readonly int _hitType;
	readonly FloatInterface _reducePercent;

	public ReduceDamagePS(int element, int hitType, FloatInterface reducePercent)
	{
		_element = element;
		_hitType = hitType;
		_reducePercent = reducePercent;
	}

	protected override void _Activate()
	{
		if (_reducePercent != null) _reducePercent.Activate();
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		if (_reducePercent != null) _reducePercent.DeActivate();
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage) || damage >= 0 || _reducePercent == null)
		{
			return;
		}
		if (_element != -1 && element != _element) return;
		if (_hitType == 0 && !directAttack) return;
		if (_hitType == 1 && directAttack) return;
		float reduce = _reducePercent.Value;
		if (reduce > 1f) reduce = 1f;
		if (reduce > 0f)
		{
			damage *= 1f - reduce;
		}
	}
}
