/// <summary>
/// Valid once, in the current round, one of the chosen members has used an active skill; the mark
/// is cleared at the end of the whole round. SetVaild restores the mark from a save.
/// </summary>
public class SC_PlayerMonsterHasActivatedSkillThisTurn : SkillCondition
{
	readonly GetPlayersObj _getPlayersObj;
	bool _valid;

	public SC_PlayerMonsterHasActivatedSkillThisTurn(PlayerMonsterGetType type, int[] values = null)
	{
		_getPlayersObj = new GetPlayersObj(type, values);
	}

	public void SetVaild(bool valid)
	{
		_valid = valid;
	}

	protected override void _Activate()
	{
		if (!RestoreGameplay.isRestoring)
		{
			_valid = false;
		}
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
		if (chosen == null) return;
		if (System.Array.IndexOf(chosen, activeSkill._defaultPlayerMonsterInstance) != -1)
		{
			_valid = true;
			return;
		}
		if (activeSkill._activeSkillCasters != null)
		{
			for (int i = 0; i < activeSkill._activeSkillCasters.Length; i++)
			{
				if (System.Array.IndexOf(chosen, activeSkill._activeSkillCasters[i]) != -1)
				{
					_valid = true;
					return;
				}
			}
		}
	}

	void EndWholeRoundFunc()
	{
		_valid = false;
	}

	public override bool IsValid()
	{
		return _valid;
	}
}
