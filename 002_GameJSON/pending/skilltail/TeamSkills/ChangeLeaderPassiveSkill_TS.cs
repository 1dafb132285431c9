using OBDEZA;

/// <summary>
/// Replaces the leader's passive skill: when the leader's skill id is fromID[i], the leader gets
/// passive skill toID[i]. The helper is left as it is (ChangePassiveSkill_TS changes both).
/// </summary>
public class ChangeLeaderPassiveSkill_TS : PartySkill
{
	MIntParam[] _fromID;
	MIntParam[] _toID;

	public ChangeLeaderPassiveSkill_TS(int[] fromID, int[] toID)
	{
		ArrayLib.ToMHMIntParamArray(fromID, ref _fromID);
		ArrayLib.ToMHMIntParamArray(toID, ref _toID);
	}

	protected override void _Activate()
	{
		if (Labyrinth.playerLeader == null || Labyrinth.leaderPassiveSkill == null || _fromID == null || _toID == null)
		{
			return;
		}
		PlayerMonsterInstance[] inst = GetValidPlayerMonster(_cardIDs, false, true);
		if (System.Array.IndexOf(inst, Labyrinth.playerLeader) == -1)
		{
			return;
		}
		int leaderSkillId = Labyrinth.playerLeader.mData.mData.leaderSkill.skillId;
		for (int i = 0; i < _fromID.Length && i < _toID.Length; i++)
		{
			if (_fromID[i].Value == leaderSkillId)
			{
				Labyrinth.leaderPassiveSkill = PassiveSkill2.SkillInit(_toID[i].Value);
				Labyrinth.leaderPassiveSkill.skillId = _toID[i].Value;
				return;
			}
		}
	}
}
