using OBDEZA;

/// <summary>
/// Swaps active skills: every valid member whose skill slot holds active skill fromID[i] gets
/// active skill toID[i] in that slot instead. With a condition, the swap only happens when the
/// condition holds at activation. excludeHelper leaves the helper's skills alone.
/// </summary>
public class ChangeASID_TS : PartySkill
{
	MIntParam[] _fromID;
	MIntParam[] _toID;
	readonly bool _excludeHelper;
	readonly SkillCondition _condition;

	public ChangeASID_TS(int[] fromID, int[] toID, bool excludeHelper = false, SkillCondition condition = null)
	{
		ArrayLib.ToMHMIntParamArray(fromID, ref _fromID);
		ArrayLib.ToMHMIntParamArray(toID, ref _toID);
		_excludeHelper = excludeHelper;
		_condition = condition;
	}

	int IndexOfFrom(int skillId)
	{
		for (int i = 0; i < _fromID.Length && i < _toID.Length; i++)
		{
			if (_fromID[i].Value == skillId) return i;
		}
		return -1;
	}

	protected override void _Activate()
	{
		if (_fromID == null || _toID == null)
		{
			return;
		}
		if (_condition != null)
		{
			_condition.Activate(0);
			bool valid = _condition.IsValid();
			_condition.DeActivate();
			if (!valid) return;
		}
		PlayerMonsterInstance[] inst = GetValidPlayerMonster(_cardIDs, false, _excludeHelper);
		for (int i = 0; i < inst.Length; i++)
		{
			PlayerMonsterInstance pmi = inst[i];
			if (pmi == null || pmi.overrideActiveSkills == null) continue;
			for (int j = 0; j < pmi.overrideActiveSkills.Length && j < pmi.mData.overrideNormalSkills.Length; j++)
			{
				int idx = IndexOfFrom(pmi.mData.overrideNormalSkills[j].skillId);
				if (idx == -1) continue;
				ActiveSkill oldSkill = pmi.overrideActiveSkills[j];
				ActiveSkill newSkill = ActiveSkill.SkillInit(_toID[idx].Value);
				if (newSkill == null) continue;
				if (oldSkill != null)
				{
					newSkill.normalSkill = oldSkill.normalSkill;
				}
				newSkill.SetDefaultPlayerMonsterInstance(pmi);
				pmi.overrideActiveSkills[j] = newSkill;
			}
		}
	}
}
