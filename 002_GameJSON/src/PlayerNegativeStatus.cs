/// <summary>
/// A bad status on one team member (shown on that member): the outcome runs on the member for
/// numOfTurn rounds. type is the get type the status was chosen by; team is the member's slot.
/// value1, value2 and showEffect are settled by nothing in the tree (its one caller,
/// PlayerMonsterNegativeStatus_AS, passes 0, 0 and false; no reader, no effect named), so they
/// change nothing.
/// </summary>
public class PlayerNegativeStatus : PlayerStatus
{
	public readonly int _type;
	readonly SkillOutcome _skillOutcome;
	bool _outcomeActive;

	public PlayerNegativeStatus(int numOfTurn, int id, PlayerMonsterInstance playerMonsterInstance, IconIndex icon, int type, SkillOutcome skillOutcome, int value1, int value2, int team, int[] grouping, bool showEffect = false)
	{
		turnLeft = numOfTurn;
		_numOfTurn = numOfTurn;
		this.id = id;
		_playerMonsterInstance = playerMonsterInstance;
		iconIndex = icon;
		_type = type;
		_skillOutcome = skillOutcome;
		indexForPlayerMonsterStatus = team;
		this.grouping = grouping;
	}

	public override void Activate()
	{
		if (_skillOutcome != null && !_outcomeActive && CanActivateSkillOutcome(_skillOutcome))
		{
			_skillOutcome.Activate(null, _playerMonsterInstance);
			_outcomeActive = true;
		}
	}

	public override void DeActivate()
	{
		if (_skillOutcome != null && _outcomeActive)
		{
			_skillOutcome.DeActivate();
			_outcomeActive = false;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = indexForPlayerMonsterStatus;
		saveArray[saveArrayCounter++] = _type;
	}
}
