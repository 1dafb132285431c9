using OBDEZA;

/// <summary>
/// Replaces the leader's passive skill: when the leader's skill id is fromID[i], the leader gets
/// passive skill toID[i]. With alsoHelper the helper's passive skill is changed the same way
/// (by the helper's own skill id).
/// </summary>
public class ChangeLeaderPassiveSkill_TS : PartySkill
{
	MIntParam[] _fromID;
	MIntParam[] _toID;
	readonly bool _alsoHelper;

	public ChangeLeaderPassiveSkill_TS(int[] fromID, int[] toID, bool alsoHelper = false)
	{
		_alsoHelper = alsoHelper;
		ArrayLib.ToMHMIntParamArray(fromID, ref _fromID);
		ArrayLib.ToMHMIntParamArray(toID, ref _toID);
	}

	int ToID(int skillId)
	{
		for (int i = 0; i < _fromID.Length && i < _toID.Length; i++)
		{
			if (_fromID[i].Value == skillId) return _toID[i].Value;
		}
		return -1;
	}

	protected override void _Activate()
	{
		if (_fromID == null || _toID == null)
		{
			return;
		}
		PlayerMonsterInstance[] inst = GetValidPlayerMonster(_cardIDs, false, !_alsoHelper);
		if (Labyrinth.playerLeader != null && Labyrinth.leaderPassiveSkill != null && System.Array.IndexOf(inst, Labyrinth.playerLeader) != -1)
		{
			int to = ToID(Labyrinth.playerLeader.mData.mData.leaderSkill.skillId);
			if (to != -1)
			{
				Labyrinth.leaderPassiveSkill = PassiveSkill2.SkillInit(to);
				Labyrinth.leaderPassiveSkill.skillId = to;
			}
		}
		if (_alsoHelper && Labyrinth.playerHelper != null && Labyrinth.helperPassiveSkill != null && System.Array.IndexOf(inst, Labyrinth.playerHelper) != -1)
		{
			int to = ToID(Labyrinth.playerHelper.mData.mData.leaderSkill.skillId);
			if (to != -1)
			{
				Labyrinth.helperPassiveSkill = PassiveSkill2.SkillInit(to);
				Labyrinth.helperPassiveSkill.skillId = to;
			}
		}
	}
}
