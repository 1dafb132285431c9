/// <summary>
/// NearMonsterAttackUpStatus (members next to the caster, by race/element, get an attack raise)
/// that lasts additionalTurnLeft rounds longer.
/// </summary>
public class NearMonsterAttackUpStatus_V2 : NearMonsterAttackUpStatus
{
	public readonly int _additionalTurnLeft;

	public NearMonsterAttackUpStatus_V2(int[] grouping, IconIndex iconIndex, PlayerMonsterInstance playerMonster, bool isLeftRight, float percent, int numOfTurn, int id, int[] races, int[] elements, bool isLeft, int eachAmount, int specialType, int additionalTurnLeft = 0)
		: base(grouping, iconIndex, playerMonster, isLeftRight, percent, numOfTurn + additionalTurnLeft, id, races, elements, isLeft, eachAmount, specialType)
	{
		_additionalTurnLeft = additionalTurnLeft;
	}
}
