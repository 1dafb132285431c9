/// <summary>
/// The burn put on enemies by the older burn skill: BurningStatus_V2 with the older argument
/// order. canRepeatSO lets the outcome run again each time the burn is renewed.
/// </summary>
public class BurningStatus : BurningStatus_V2
{
	public readonly bool _canRepeatSO;

	public BurningStatus(int numOfTurn, float damagePercent, int id, PlayerMonsterInstance playerMonster, SkillOutcome skillOutcome = null, bool canRepeatSO = false)
		: base(playerMonster, numOfTurn, damagePercent, id, skillOutcome)
	{
		_canRepeatSO = canRepeatSO;
	}
}
