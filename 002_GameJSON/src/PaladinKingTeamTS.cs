/*
 * Hands a critical-hit chance and this skill's valid monsters to the first
 * AddIDCriticalHitTeamSkill found among the party skills with id 4. Nothing happens if there is no
 * valid monster or no such skill.
 */
using OBDEZA;

public class PaladinKingTeamTS : PartySkill
{
	private readonly MFloatParam _e_targetChance = new MFloatParam();
	private float _targetChance
	{
		get
		{
			return this._e_targetChance.Value;
		}
		set
		{
			this._e_targetChance.Value = value;
		}
	}

	public PaladinKingTeamTS(float targetChance)
	{
		this._targetChance = targetChance;
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] validPlayerMonster = base.GetValidPlayerMonster(this._cardIDs, false, false, null);
		if (validPlayerMonster.Length != 0)
		{
			PartySkill[] skillsByID = PartySkill.GetSkillsByID(4);
			if (skillsByID != null)
			{
				for (int i = 0; i < skillsByID.Length; i++)
				{
					if (skillsByID[i] != null && skillsByID[i] is AddIDCriticalHitTeamSkill)
					{
						AddIDCriticalHitTeamSkill addIDCriticalHitTeamSkill = (AddIDCriticalHitTeamSkill)skillsByID[i];
						addIDCriticalHitTeamSkill.SetChance(this._targetChance);
						addIDCriticalHitTeamSkill.SetValidPlayerMonsters(validPlayerMonster);
						// Only the first matching skill is changed.
						break;
					}
				}
			}
		}
	}
}
