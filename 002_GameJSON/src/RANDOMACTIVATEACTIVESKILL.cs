/*
 * Groups several active skills and, when used, fires exactly one of them, chosen at random by
 * integer weights. The constructor precomputes running weight sums, and Activate then picks the
 * first index whose sum exceeds a random draw. Whether the group can be used depends on its
 * children's CheckCanUse, either all of them or any of them, optionally limited by a mask.
 * Lookups, runtime info, save and load are passed on to the children in array order.
 */
using System;
using UnityEngine;

public class RandomActivateActiveSkill : MultiActiveSkillParent {
	/// <summary>
	/// Optional mask, parallel to the skill array; when it is null, every skill is checked.
	/// </summary>
	private readonly bool[] _onlyCheckThisCanUse;
	private readonly int[] _probabilityWeight;
	/// <summary>
	/// Running totals of the weights, for example weights {3,1,2} give {3,4,6}.
	/// </summary>
	private readonly int[] _probabilityWeightAccumulate;
	/// <summary>
	/// Marks which children have been activated; it is sized from the weights array, so the weights
	/// must be at least as long as the skill array.
	/// </summary>
	private readonly bool[] _hasActivateSkill;
	private OBDEZA.MIntParam _e_requireAllCanUseToActivate = new OBDEZA.MIntParam();
	private bool _requireAllCanUseToActivate{get{return _e_requireAllCanUseToActivate.Value!=0;} set{_e_requireAllCanUseToActivate.Value = value?1:0;}}
	private OBDEZA.MIntParam _e_totalProbabilityWeight = new OBDEZA.MIntParam();
	private int _totalProbabilityWeight{get{return _e_totalProbabilityWeight.Value;} set{_e_totalProbabilityWeight.Value = value;}}

	public RandomActivateActiveSkill(ActiveSkill[] activeSkillArray, int[] probabilityWeight, bool requireAllCanUseToActivate=false
		, bool[] onlyCheckThisCanUse=null, bool showInfo=false, int infoType=-1)
	{
		_activeSkillArray = activeSkillArray;
		_probabilityWeight = probabilityWeight;
		_requireAllCanUseToActivate = requireAllCanUseToActivate;
		_onlyCheckThisCanUse = onlyCheckThisCanUse;
		if (showInfo&&infoType!=-1) {
			SetRuntimeInfoType((SkillInstance.RuntimeInfoType) infoType);
		}
		// The group cannot be blocked if any child cannot be blocked.
		foreach (ActiveSkill item in activeSkillArray) {
			if (item.cannotBeBlocked) {
				cannotBeBlocked = true;
				break;
			}
		}
		_totalProbabilityWeight = 0;
		_hasActivateSkill = new bool[_probabilityWeight.Length];
		_probabilityWeightAccumulate = new int[probabilityWeight.Length];
		for (int i=0; i<_probabilityWeight.Length; i++) {
			_totalProbabilityWeight += _probabilityWeight[i];
			int previousSum = 0;
			if (i>0) {
				previousSum = _probabilityWeightAccumulate[i-1];
			}
			_probabilityWeightAccumulate[i] = previousSum+_probabilityWeight[i];
			_hasActivateSkill[i] = false;
		}
	}

	public override bool CheckCanUse ()
	{
		// All mode: any checked skill that fails makes the group unusable; if the mask excludes
		// every skill, the result is true.
		if (_requireAllCanUseToActivate) {
			for (int i=0; i<_activeSkillArray.Length; i++) {
				if (_onlyCheckThisCanUse==null||_onlyCheckThisCanUse[i]) {
					if (!_activeSkillArray[i].CheckCanUse()) {
						return false;
					}
				}
			}
			return true;
		}
		// Any mode: one checked usable skill is enough; if none are checked, the result is false.
		for (int i=0; i<_activeSkillArray.Length; i++) {
			if (_onlyCheckThisCanUse==null||_onlyCheckThisCanUse[i]) {
				if (_activeSkillArray[i].CheckCanUse()) {
					return true;
				}
			}
		}
		return false;
	}

	public override void Activate (PlayerMonsterInstance playerMonsterInstance)
	{
		//randomly select one skill to activate
		int rand = RandLib.Range(0, _totalProbabilityWeight, 4);	//[0, _totalProbabilityWeight)
		for (int i=0; i<_activeSkillArray.Length; i++) {
			// With running totals {3,4,6}, rand 0 to 2 picks index 0, rand 3 picks index 1, and
			// rand 4 or 5 picks index 2, so the chances are 3/6, 1/6 and 2/6.
			if (rand<_probabilityWeightAccumulate[i]) {
				_activeSkillArray[i].Activate(playerMonsterInstance);
				_hasActivateSkill[i] = true;
				break;
			}
		}
	}

	public override T GetSkillAs<T> ()
	{
		// Returns the first child of type T, or default(T) when none matches.
		T skill = default(T);
		if (_activeSkillArray != null) {
			for (int i=0; i<_activeSkillArray.Length; i++) {
				if (_activeSkillArray[i] != null && _activeSkillArray[i] is T) {
					skill = (T)(object)_activeSkillArray[i];
					break;
				}
			}
		}
		return skill;
	}

	public override bool HaveType<T> ()
	{
		if (_activeSkillArray != null) {
			for (int i=0; i<_activeSkillArray.Length; i++) {
				if (_activeSkillArray[i] != null && _activeSkillArray[i] is T) {
					return true;
				}
			}
		}
		return false;
	}

	protected override void SetDefaultPMIEndCallback ()
	{
		if (_activeSkillArray != null) {
			for (int i=0; i<_activeSkillArray.Length; i++) {
				if (_activeSkillArray[i] != null) {
					_activeSkillArray[i].SetDefaultPlayerMonsterInstance(_defaultPlayerMonsterInstance);
				}
			}
		}
	}


	/// <summary>
	/// The first child with non-empty runtime info supplies it.
	/// </summary>
	public override string GetRuntimeInfo ()
	{
		if (_activeSkillArray != null) {
			for (int i=0; i<_activeSkillArray.Length; i++) {
				if (_activeSkillArray[i]!=null&&_activeSkillArray[i].GetRuntimeInfo()!=string.Empty) {
					return _activeSkillArray[i].GetRuntimeInfo();
				}
			}
		}
		return string.Empty;
	}


	/// <summary>
	/// Children write their data one after another in array order; Load must read them in the same
	/// order and with the same skill array.
	/// </summary>
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		for (int i=0; i<_activeSkillArray.Length; i++) {
			_activeSkillArray[i].Save(saveArray, ref saveArrayCounter);
		}
	}

	public override void Load (int[] saveArray, ref int saveArrayCounter)
	{
		for (int i=0; i<_activeSkillArray.Length; i++) {
			_activeSkillArray[i].Load(saveArray, ref saveArrayCounter);
		}
	}

}
