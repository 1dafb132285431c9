/*
 * Applies attack, recover and HP changes to a group of player monsters for as long as the outcome
 * is active. On activation it points the GetPlayersObj at the caster, reads its monster array,
 * adds attack and recover bonuses keyed by this outcome, and raises current HP. On deactivation it
 * reads _getPlayersObj.Value again, not a saved list, and takes each change back. A parameter of
 * zero is skipped both ways, so every add has a matching removal.
 */
using OBDEZA;

public class SO_AmendPMIBaseValue : SkillOutcome
{
	private GetPlayersObj _getPlayersObj;

	private MFloatParam _e_addAttack = new MFloatParam();

	private MFloatParam _e_addRecover = new MFloatParam();

	private MFloatParam _e_addHp = new MFloatParam();

	/// <summary>
	/// Set only once a player array was obtained, so _DeActivate undoes nothing when activation
	/// returned early.
	/// </summary>
	private bool _activated;

	private float _addAttack
	{
		get
		{
			return _e_addAttack.Value;
		}
		set
		{
			_e_addAttack.Value = value;
		}
	}

	private float _addRecover
	{
		get
		{
			return _e_addRecover.Value;
		}
		set
		{
			_e_addRecover.Value = value;
		}
	}

	private float _addHp
	{
		get
		{
			return _e_addHp.Value;
		}
		set
		{
			_e_addHp.Value = value;
		}
	}

	public SO_AmendPMIBaseValue(GetPlayersObj getPlayersObj, float addAttack = 0f, float addRecover = 0f, float addHp = 0f)
	{
		_getPlayersObj = getPlayersObj;
		_addAttack = addAttack;
		_addRecover = addRecover;
		_addHp = addHp;
	}

	protected override void _Activate()
	{
		if (!_isValidDelegate())
		{
			return;
		}
		if (_getPlayersObj != null)
		{
			_getPlayersObj.SetPlayerMonsterInstance(_caster);
			PlayerMonsterInstance[] value = _getPlayersObj.Value;
			if (value != null)
			{
				_activated = true;
				for (int i = 0; i < value.Length; i++)
				{
					if (value[i] != null)
					{
						if (_addAttack != 0f)
						{
							// Passing this as the key is what lets Remove in _DeActivate find and
							// drop exactly this bonus.
							value[i].mData.mAttackManager.Add(_addAttack, this);
						}
						if (_addRecover != 0f)
						{
							value[i].mData.mRecoverManager.Add(_addRecover, this);
						}
						if (_addHp != 0f)
						{
							// _addHp is a multiplier on original HP: 0.8 on 1000 takes away 200,
							// and 1 changes nothing, though it is not skipped.
							value[i].mData.mHP += value[i].mData.mOriHP * (_addHp - 1f);
						}
					}
				}
			}
		}
	}

	protected override void _DeActivate()
	{
		if (_activated)
		{
			PlayerMonsterInstance[] value = _getPlayersObj.Value;
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] != null)
				{
					if (_addAttack != 0f)
					{
						value[i].mData.mAttackManager.Remove(this);
					}
					if (_addRecover != 0f)
					{
						value[i].mData.mRecoverManager.Remove(this);
					}
					if (_addHp != 0f)
					{
						// Takes back the amount added on activation, e.g. 500 for 1.5 on 1000
						// original HP.
						value[i].mData.mHP -= value[i].mData.mOriHP * (_addHp - 1f);
					}
				}
			}
		}
		// Cleared so that a second deactivation does not subtract the HP again.
		_activated = false;
	}
}
