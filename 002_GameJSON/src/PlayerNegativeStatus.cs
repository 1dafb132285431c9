/// <summary>
/// A bad status on one team member (shown on that member): the outcome runs on the member for
/// numOfTurn rounds. type is the get type the status was chosen by; team is the member's slot.
/// </summary>
public class PlayerNegativeStatus : PlayerStatus
{
	public readonly int _type;
	readonly SkillOutcome _skillOutcome;
	public readonly int _value1;
	public readonly int _value2;
	readonly bool _showEffect;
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
		_value1 = value1;
		_value2 = value2;
		indexForPlayerMonsterStatus = team;
		this.grouping = grouping;
		_showEffect = showEffect;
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
