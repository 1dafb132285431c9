/// <summary>
/// How one monster's attack looks in battle: whether it plays a cut-in, which attack effect it uses and the
/// direction its skill art runs. MonsterEffectPropertyManager keeps one per monster id; skills may change the
/// effect type for a while (SetAttackEffectType) and set it back. Nothing reads the cut-in or the direction
/// (no battle art is drawn from them): only the effect type is kept.
/// </summary>
public class MonsterEffectProperty
{
	public enum Direction
	{
		HORIZONTAL,
		VERTICAL,
	}

	/// <summary>
	/// Names the attack effect types the battle treats specially.
	/// </summary>
	public static class AttackEffectType
	{
		/// <summary>
		/// The plain magic ball: it needs no effect set and ends the attack as soon as it hits.
		/// </summary>
		public const MonsterAttackEffectType SIMPLE = MonsterAttackEffectType.MagicBall;
	}

	/// <summary>
	/// The status id a bleeding player carries (PlayerData.HaveStatus); while it is on, heals show without
	/// their effects.
	/// </summary>
	public const int Bleed = 1001;

	private MonsterAttackEffectType _attackEffectType;

	public MonsterEffectProperty(bool haveCutIn, MonsterAttackEffectType attackEffectType, Direction direction)
	{
		_attackEffectType = attackEffectType;
	}

	public MonsterAttackEffectType GetAttackEffectType()
	{
		return _attackEffectType;
	}

	public void SetAttackEffectType(MonsterAttackEffectType attackEffectType)
	{
		_attackEffectType = attackEffectType;
	}
}
