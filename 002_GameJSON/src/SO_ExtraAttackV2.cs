/// <summary>
/// Extra attacks after the team's attack, as SO_ExtraAttack does, for the members forWhom picks;
/// the number of extra attacks comes from percentage (one when null). turnUse limits the rounds
/// it works (-1 = every round); extraTurn / extraTurnPosible, hitPercentageAffected, percent and
/// repeatTime are kept for the skills that read them.
/// </summary>
public class SO_ExtraAttackV2 : SO_ExtraAttack
{
	public readonly int turnUse;
	public readonly int extraTurn;
	public readonly bool extraTurnPosible;
	public readonly GetPlayersObj forWhom;
	public readonly bool hitPercentageAffected;
	public readonly float percent;
	public readonly IntInterface repeatTime;

	public SO_ExtraAttackV2(int turnUse, int extraTurn, bool extraTurnPosible, GetPlayersObj forWhom, bool hitPercentageAffected,
		IntInterface percentage = null, float percent = 1f, IntInterface repeatTime = null)
		: base(forWhom != null ? forWhom._type : PlayerMonsterGetType.SELF, forWhom != null ? forWhom._args : null, percentage ?? new IntConst(1))
	{
		this.turnUse = turnUse;
		this.extraTurn = extraTurn;
		this.extraTurnPosible = extraTurnPosible;
		this.forWhom = forWhom;
		this.hitPercentageAffected = hitPercentageAffected;
		this.percent = percent;
		this.repeatTime = repeatTime;
	}
}
