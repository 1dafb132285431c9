/*
 * Gives the whole team an attack and recovery boost through an SO_IncreaseAbility outcome once a
 * chosen monster uses its active skill, and ends it at a round end that counts. Activation hooks
 * the use-skill, round-end and exit events only when valid monsters exist. UseSkillFunc calls
 * ActivateSO, and EndWholeRoundFunc deactivates the outcomes and hides the hints. The on/off state
 * survives a save through _Save and _Load.
 */
using OBDEZA;
using System;
using UnityEngine;

public class UseActiveSkillToIncreaseAbilityTS : PartySkill
{
	private PlayerMonsterInstance[] _validPMI;
	private PlayerMonsterInstance[] _displayHintPMI;
	private readonly MFloatParam _e_attackRate = new MFloatParam();
	private readonly MFloatParam _e_recoverRate = new MFloatParam();
	private readonly MIntParam _e_type = new MIntParam();
	private SkillOutcome[] _skillOutcome;
	/// <summary>
	/// True while the boost is applied; it stops ActivateSO from stacking a second outcome.
	/// </summary>
	private bool _activatedSO;
	private readonly bool _displayHint;
	private float _attackRate
	{
		get
		{
			return this._e_attackRate.Value;
		}
		set
		{
			this._e_attackRate.Value = value;
		}
	}

	private float _recoverRate
	{
		get
		{
			return this._e_recoverRate.Value;
		}
		set
		{
			this._e_recoverRate.Value = value;
		}
	}

	private int _type
	{
		get
		{
			return this._e_type.Value;
		}
		set
		{
			this._e_type.Value = value;
		}
	}

	public UseActiveSkillToIncreaseAbilityTS(float attackRate = 1f, float recoverRate = 1f, int type = 0, bool displayHint = true)
	{
		this._attackRate = attackRate;
		this._recoverRate = recoverRate;
		this._type = type;
		this._displayHint = displayHint;
	}

	protected override void _Activate()
	{
		this._validPMI = base.GetValidPlayerMonster(this._cardIDs, false, false, null);
		if (this._validPMI.Length != 0)
		{
			SkillInstance.useSkillEvent += new VoidDelegateActiveSkill(this.UseSkillFunc);
			SkillInstance.endWholeRoundEvent += new VoidDelegate(this.EndWholeRoundFunc);
			SkillInstance.exitGameplayEvent += new VoidDelegateRefBool(this.UnDisplayHint);
		}
	}

	private void UseSkillFunc(ActiveSkill activeSkill)
	{
		PlayerMonsterInstance defaultPlayerMonsterInstance = activeSkill._defaultPlayerMonsterInstance;
		// Matches the caster by reference against the valid monsters and fires at most once until
		// a round end clears the flag.
		if (defaultPlayerMonsterInstance != null && this._validPMI != null && Array.IndexOf<PlayerMonsterInstance>(this._validPMI, defaultPlayerMonsterInstance) != -1 && !this._activatedSO)
		{
			this.ActivateSO();
		}
	}

	private void EndWholeRoundFunc()
	{
		// A round where the player did not move and RestoreGameplay.reduceEnemyRound is unset
		// keeps the boost. Any other round end removes it and clears the flag even if nothing was
		// active.
		bool keepBoost = !Puzzle.protectedData.haveMoved && !RestoreGameplay.reduceEnemyRound;
		if (!keepBoost)
		{
			if (this._activatedSO && this._skillOutcome != null)
			{
				for (int i = 0; i < this._skillOutcome.Length; i++)
				{
					if (this._skillOutcome[i] != null)
					{
						this._skillOutcome[i].DeActivate();
					}
				}
				bool skipEnd = false;
				this.UnDisplayHint(ref skipEnd);
			}
			this._activatedSO = false;
		}
	}

	/// <summary>
	/// Also hooked to exitGameplayEvent, whose ref flag it leaves untouched. _displayHintPMI is not
	/// cleared, so later calls hide the same faces again.
	/// </summary>
	private void UnDisplayHint(ref bool skipEnd)
	{
		if (this._displayHintPMI != null)
		{
			for (int i = 0; i < this._displayHintPMI.Length; i++)
			{
				if (this._displayHintPMI[i] != null)
				{
					SkillInstance.UnDisplayPlayerFaceHint(this._displayHintPMI[i], null);
				}
			}
		}
	}

	/// <summary>
	/// One entry: 1 while the boost is active, else 0.
	/// </summary>
	protected override int[] _Save()
	{
		return new int[]
		{
			(!this._activatedSO) ? 0 : 1
		};
	}

	/// <summary>
	/// Rebuilds the outcome on load instead of storing it, so the type and rates come from the
	/// constructor.
	/// </summary>
	protected override void _Load(int[] saveArray)
	{
		if (saveArray != null && saveArray.Length > 0)
		{
			int index = 0;
			if (saveArray[index++] == 1)
			{
				this.ActivateSO();
			}
		}
	}

	private void ActivateSO()
	{
		if (!this._activatedSO)
		{
			// Only type 0 builds an outcome. For other types _skillOutcome stays null, nothing is
			// applied and the flag stays false.
			if (this._type == 0)
			{
				this._skillOutcome = new SkillOutcome[1];
				this._skillOutcome[0] = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, this._attackRate, this._recoverRate, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0);
			}
			if (this._skillOutcome != null)
			{
				for (int i = 0; i < this._skillOutcome.Length; i++)
				{
					if (this._skillOutcome[i] != null)
					{
						this._skillOutcome[i].Activate(null, null, false);
					}
				}
				if (this._displayHint && this._validPMI != null)
				{
					if (this._type == 0)
					{
						// The face hint is shown only when the first valid monster has the id
						// tested here.
						if (this._validPMI.Length != 0 && this._validPMI[0] != null && this._validPMI[0].mData.id == 7004)
						{
							this._displayHintPMI = new PlayerMonsterInstance[1];
							this._displayHintPMI[0] = this._validPMI[0];
						}
					}
					if (this._displayHintPMI != null)
					{
						for (int j = 0; j < this._displayHintPMI.Length; j++)
						{
							if (this._displayHintPMI[j] != null)
							{
								SkillInstance.DisplayPlayerFaceHint(this._displayHintPMI[j], null);
							}
						}
					}
				}
				this._activatedSO = true;
			}
		}
	}
}
