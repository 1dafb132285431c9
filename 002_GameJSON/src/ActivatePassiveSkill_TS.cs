/*
 * Builds and activates the passive skill of up to _activatePMINo valid party monsters chosen by
 * this skill's card ids, with both exclusion flags set. Each built skill and its owner are kept at
 * the same index of two parallel arrays. DeActivate undoes nothing.
 */
using OBDEZA;
using UnityEngine;

public class ActivatePassiveSkill_TS : PartySkill
{
	private bool _isActivated;
	private PassiveSkill2[] _activatedPS;
	private PlayerMonsterInstance[] _activatedPMI;
	private readonly MIntParam _e_activatePMINo = new MIntParam();
	private int _activatePMINo
	{
		get
		{
			return this._e_activatePMINo.Value;
		}
		set
		{
			this._e_activatePMINo.Value = value;
		}
	}

	public ActivatePassiveSkill_TS(int activatePMINo = 1)
	{
		this._activatePMINo = activatePMINo;
	}

	protected override void _Activate()
	{
		this._activatedPS = new PassiveSkill2[this._activatePMINo];
		this._activatedPMI = new PlayerMonsterInstance[this._activatePMINo];
		bool nothingToActivate = this._activatedPS.Length != this._activatedPMI.Length || this._cardIDs.Count == 0;
		if (!nothingToActivate)
		{
			this._isActivated = true;
			int usedSlots = 0;
			PlayerMonsterInstance[] validPlayerMonster = base.GetValidPlayerMonster(this._cardIDs, true, true, null);
			for (int i = 0; i < validPlayerMonster.Length; i++)
			{
				int passiveSkillID = validPlayerMonster[i].mData.mPassiveSkill.skillId;
				if (passiveSkillID != 0)
				{
					this._activatedPS[i] = PassiveSkill2.SkillInit(passiveSkillID);
					this._activatedPS[i].Activate(validPlayerMonster[i]);
					this._activatedPMI[i] = validPlayerMonster[i];
				}
				// The slot counts even when the monster has no passive skill (id 0). With a limit
				// of 2, the loop stops after the first two valid monsters whether or not they had
				// one.
				usedSlots++;
				if (usedSlots == this._activatePMINo)
				{
					break;
				}
			}
		}
	}

	public override void DeActivate()
	{
	}
}
