/// <summary>
/// Valid when the chosen members have used at least requiredNum active skills in the current
/// round. The count is cleared at the end of the whole round.
/// </summary>
public class SC_UseSkillThisRound : SkillCondition
{
	readonly GetPlayersObj _getPlayersObj;
	readonly int _requiredNum;
	int _used;

	public SC_UseSkillThisRound(PlayerMonsterGetType type, int[] values, int requiredNum)
	{
		_getPlayersObj = new GetPlayersObj(type, values);
		_requiredNum = requiredNum;
	}

	protected override void _Activate()
	{
		_used = 0;
		if (playerMonsterInstance != null)
		{
			_getPlayersObj.SetPlayerMonsterInstance(playerMonsterInstance);
		}
		SkillInstance.useSkillEvent += UseSkillFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.useSkillEvent -= UseSkillFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void UseSkillFunc(ActiveSkill activeSkill)
	{
		if (activeSkill == null) return;
		PlayerMonsterInstance[] chosen = _getPlayersObj.Value;
		if (chosen != null && System.Array.IndexOf(chosen, activeSkill._defaultPlayerMonsterInstance) != -1)
		{
			_used++;
		}
	}

	void EndWholeRoundFunc()
	{
		_used = 0;
	}

	public override int GetInt()
	{
		return _used;
	}

	public override bool IsValid()
	{
		return _used >= _requiredNum;
	}
}
