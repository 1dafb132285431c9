using System.Collections.Generic;

/// <summary>
/// Groups several team skills under one id: activating it activates every child with the same
/// member count, card ids, id and team skill; deactivating it deactivates them all.
/// </summary>
public class MultiTeamSkill : PartySkill
{
	readonly PartySkill[] _partySkills;

	public MultiTeamSkill(PartySkill[] partySkills)
	{
		_partySkills = partySkills ?? new PartySkill[0];
	}

	protected override void _Activate()
	{
		for (int i = 0; i < _partySkills.Length; i++)
		{
			if (_partySkills[i] != null)
			{
				_partySkills[i].Activate(_numActivatedMonsters, _cardIDs, id, _teamSkill);
			}
		}
	}

	public override void DeActivate()
	{
		for (int i = 0; i < _partySkills.Length; i++)
		{
			if (_partySkills[i] != null)
			{
				_partySkills[i].DeActivate();
			}
		}
	}

	public override void _SecondActivate()
	{
		for (int i = 0; i < _partySkills.Length; i++)
		{
			if (_partySkills[i] != null)
			{
				_partySkills[i]._SecondActivate();
			}
		}
	}
}
