/*
 * Groups several ActiveSkill objects so they are checked, activated, queried and saved as one
 * skill. CheckCanUse first copies the default caster to every sub-skill, then applies one of three
 * rules. Activate either runs the sub-skills at once or waits for the next after-skill-effect
 * event. With the overcharge rune flag it also shows one shared rune effect and blocks the
 * floor-attribute button until a round ends after the player has moved, and it carries that state
 * through Save and Load.
 */
using System;
using OBDEZA;
using UnityEngine;

public class MultiActiveSkill : MultiActiveSkillParent
{
	private MArray<MBoolParam> _onlyCheckThisCanUse;
	private MBoolParam _e_requireAllCanUseToActivate = new MBoolParam(false);
	private MBoolParam _e_separateCheckCanuse = new MBoolParam(false);
	private MBoolParam _e_seperateCanUse = new MBoolParam(false);
	private bool _overchargeFeverRune;
	private GameObject overChargeEffect;
	private PlayerMonsterInstance _caster;
	private int _activateTime;
	private bool _isOverchargeDeactiveated;
	private bool _requireAllCanUseToActivate
	{
		get
		{
			return _e_requireAllCanUseToActivate.Value;
		}
		set
		{
			_e_requireAllCanUseToActivate.Value = value;
		}
	}
	private bool _seperateCanUse
	{
		get
		{
			return _e_seperateCanUse.Value;
		}
		set
		{
			_e_seperateCanUse.Value = value;
		}
	}
	private bool _separateCheckCanUse
	{
		get
		{
			return _e_separateCheckCanuse.Value;
		}
		set
		{
			_e_separateCheckCanuse.Value = value;
		}
	}
	/// <summary>
	/// onlyCheckThisCanUse is a per-position mask over activeSkillArray, so when given it must be
	/// at least as long as the array for CheckCanUse to index it. The group cannot be blocked if
	/// any sub-skill cannot be blocked. The info type changes only when showInfo is set and
	/// infoType is not -1, and the skill type only when overrideActiveSkillType is not -1.
	/// </summary>
	public MultiActiveSkill(ActiveSkill[] activeSkillArray, bool requireAllCanUseToActivate = false, bool[] onlyCheckThisCanUse = null, bool seperateCanUse = false, bool showInfo = false, int infoType = -1, bool separateCheckCanUse = false, int overrideActiveSkillType = -1, bool overchargeFeverRune = false, int activateTime = 0)
	{
		_overchargeFeverRune = overchargeFeverRune;
		_activeSkillArray = activeSkillArray;
		_requireAllCanUseToActivate = requireAllCanUseToActivate;
		if (onlyCheckThisCanUse != null)
		{
			_onlyCheckThisCanUse = new MArray<MBoolParam>(onlyCheckThisCanUse.Length);
			for (int i = 0; i < onlyCheckThisCanUse.Length; i++)
			{
				_onlyCheckThisCanUse.AddObject(new MBoolParam(onlyCheckThisCanUse[i]));
			}
		}
		else
		{
			_onlyCheckThisCanUse = null;
		}
		_seperateCanUse = seperateCanUse;
		_separateCheckCanUse = separateCheckCanUse;
		if (showInfo && infoType != -1)
		{
			SetRuntimeInfoType((SkillInstance.RuntimeInfoType)infoType);
		}
		foreach (ActiveSkill activeSkill in activeSkillArray)
		{
			if (activeSkill.cannotBeBlocked)
			{
				cannotBeBlocked = true;
				break;
			}
		}
		if (overrideActiveSkillType != -1)
		{
			activeSkillType = overrideActiveSkillType;
		}
		_activateTime = activateTime;
	}
	public override void ResetSkill()
	{
		ActiveSkill[] activeSkillArray = _activeSkillArray;
		foreach (ActiveSkill activeSkill in activeSkillArray)
		{
			activeSkill.ResetSkill();
		}
	}
	public override bool CheckCanUse()
	{
		for (int i = 0; i < _activeSkillArray.Length; i++)
		{
			if (_activeSkillArray[i] != null && _defaultPlayerMonsterInstance != null)
			{
				_activeSkillArray[i]._defaultPlayerMonsterInstance = _defaultPlayerMonsterInstance;
			}
		}
		// An overcharge rune skill is usable only while the floor attribute exists and its button
		// is in the ReadyButCannotClick state.
		if (_overchargeFeverRune && (MiniGame_FloorAttribute.instance == null || MiniGame_FloorAttribute.instance.currentButtonState != MiniGame_FloorAttribute.ButtonState.ReadyButCannotClick))
		{
			return false;
		}
		// All-required mode: every masked sub-skill must be usable, so an empty array or an
		// all-false mask gives true.
		if (_requireAllCanUseToActivate)
		{
			for (int j = 0; j < _activeSkillArray.Length; j++)
			{
				if (_onlyCheckThisCanUse == null || _onlyCheckThisCanUse[j].Value)
				{
					if (!_activeSkillArray[j].CheckCanUse())
					{
						return false;
					}
				}
			}
			return true;
		}
		// Separate-check mode: any one usable sub-skill is enough, and the mask is ignored.
		if (_separateCheckCanUse)
		{
			for (int k = 0; k < _activeSkillArray.Length; k++)
			{
				if (_activeSkillArray[k].CheckCanUse())
				{
					return true;
				}
			}
			return false;
		}
		// Default mode: any usable masked sub-skill is enough; an empty array gives false.
		for (int l = 0; l < _activeSkillArray.Length; l++)
		{
			if (_onlyCheckThisCanUse == null || _onlyCheckThisCanUse[l].Value)
			{
				if (_activeSkillArray[l].CheckCanUse())
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Appends two flags after the base data: whether the floor button is blocked by overcharge and
	/// whether this rune has already ended. Load reads them in the same order.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		base.Save(saveArray, ref saveArrayCounter);
		saveArray[saveArrayCounter++] = ((MiniGame_FloorAttribute.instance == null) ? 0 : (MiniGame_FloorAttribute.instance.blockedByOverCharge ? 1 : 0));
		saveArray[saveArrayCounter++] = (_isOverchargeDeactiveated ? 1 : 0);
	}
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		base.Load(saveArray, ref saveArrayCounter);
		bool value = ((saveArray[saveArrayCounter++] == 1) ? true : false);
		_isOverchargeDeactiveated = ((saveArray[saveArrayCounter++] == 1) ? true : false);
		// The overcharge state is rebuilt only when the button was blocked at save time, this is a
		// rune skill, the rune has not ended yet and enemy rounds are not being reduced.
		if (value && _overchargeFeverRune && !RestoreGameplay.reduceEnemyRound && !_isOverchargeDeactiveated)
		{
			if (Labyrinth.instance.OverChargeEffect == null)
			{
				Labyrinth.instance.OverChargeEffect = overChargeEffect = UnityEngine.Object.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11f), Quaternion.identity) as GameObject;
			}
			SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
			MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
		}
	}
	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		_caster = playerMonsterInstance;
		// Activate time 0 runs the sub-skills now, 1 waits for the next after-skill-effect event,
		// and any other value activates nothing.
		switch (_activateTime)
		{
		case 0:
			ActualActivate();
			break;
		case 1:
			SkillInstance.afterSkillEffectEvent = (VoidDelegate)Delegate.Combine(SkillInstance.afterSkillEffectEvent, new VoidDelegate(AfterSkillEffectFunc));
			break;
		}
	}
	/// <summary>
	/// Runs once and unhooks itself, so later skill effects do not trigger it again.
	/// </summary>
	private void AfterSkillEffectFunc()
	{
		ActualActivate();
		SkillInstance.afterSkillEffectEvent = (VoidDelegate)Delegate.Remove(SkillInstance.afterSkillEffectEvent, new VoidDelegate(AfterSkillEffectFunc));
	}
	private void ActualActivate()
	{
		if (_overchargeFeverRune)
		{
			// The rune effect is held on Labyrinth.instance, so activating while one is already
			// shown does not spawn a second.
			if (Labyrinth.instance.OverChargeEffect == null)
			{
				Labyrinth.instance.OverChargeEffect = overChargeEffect = UnityEngine.Object.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11f), Quaternion.identity) as GameObject;
			}
			SkillInstance.beforeEndWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.beforeEndWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
			MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
			_isOverchargeDeactiveated = false;
		}
		for (int i = 0; i < _activeSkillArray.Length; i++)
		{
			// In either separate mode, each sub-skill is activated only if its own check passes
			// with the caster set; otherwise all are activated.
			if (_seperateCanUse || _separateCheckCanUse)
			{
				_activeSkillArray[i].SetDefaultPlayerMonsterInstance(_caster);
				if (_activeSkillArray[i].CheckCanUse())
				{
					_activeSkillArray[i].Activate(_caster);
				}
			}
			else
			{
				_activeSkillArray[i].SetDefaultPlayerMonsterInstance(_caster);
				_activeSkillArray[i].Activate(_caster);
			}
		}
		// Saves after activation so the applied sub-skills and the overcharge flags are stored.
		RestoreGameplay.SaveGame(false);
	}
	public void EndWholeRoundFunc()
	{
		// Until the player has moved, the handler does nothing and stays hooked, so the block
		// lasts through rounds with no move.
		if (Puzzle.protectedData.haveMoved)
		{
			if (_overchargeFeverRune && MiniGame_FloorAttribute.instance != null)
			{
				if (Labyrinth.instance.OverChargeEffect != null)
				{
					UnityEngine.Object.Destroy(Labyrinth.instance.OverChargeEffect);
					Labyrinth.instance.OverChargeEffect = null;
				}
				MiniGame_FloorAttribute.instance.blockedByOverCharge = false;
				_isOverchargeDeactiveated = true;
			}
			SkillInstance.beforeEndWholeRoundEvent = (VoidDelegate)Delegate.Remove(SkillInstance.beforeEndWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
			RestoreGameplay.SaveGame(false);
		}
	}
	/// <summary>
	/// Returns the first sub-skill of type T, or default when none matches or the array is null.
	/// </summary>
	public override T GetSkillAs<T>()
	{
		T result = default(T);
		if (_activeSkillArray != null)
		{
			for (int i = 0; i < _activeSkillArray.Length; i++)
			{
				if (_activeSkillArray[i] != null && _activeSkillArray[i] is T)
				{
					result = (T)(object)_activeSkillArray[i];
					break;
				}
			}
		}
		return result;
	}
	public override bool HaveType<T>()
	{
		if (_activeSkillArray != null)
		{
			for (int i = 0; i < _activeSkillArray.Length; i++)
			{
				if (_activeSkillArray[i] != null && _activeSkillArray[i] is T)
				{
					return true;
				}
			}
		}
		return false;
	}
	protected override void SetDefaultPMIEndCallback()
	{
		if (_activeSkillArray != null)
		{
			for (int i = 0; i < _activeSkillArray.Length; i++)
			{
				if (_activeSkillArray[i] != null)
				{
					_activeSkillArray[i].SetDefaultPlayerMonsterInstance(_defaultPlayerMonsterInstance);
				}
			}
		}
	}
	public override string GetRuntimeInfo()
	{
		if (_activeSkillArray != null)
		{
			for (int i = 0; i < _activeSkillArray.Length; i++)
			{
				// Returns the first non-empty info whose sub-skill condition holds, or
				// string.Empty when there is none.
				if (_activeSkillArray[i] != null && !(_activeSkillArray[i].GetRuntimeInfo() == string.Empty) && _activeSkillArray[i].IsSkillConditionValid())
				{
					return _activeSkillArray[i].GetRuntimeInfo();
				}
			}
		}
		return string.Empty;
	}
}
