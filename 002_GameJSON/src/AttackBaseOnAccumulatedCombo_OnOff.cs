/*
 * Counts combos while on and, when switched off, deals area damage scaled by that count up to
 * _maxDamagePercent. The end of a whole round marks later combos as first detection, and the event
 * before new gems move down marks them as drop combos. The combo-eaten handler counts each combo
 * that the matching flag allows. While on it also registers a drop-chance change with Puzzle,
 * replacing the drop table and restoring a copy afterwards. The count is saved and loaded as one
 * int.
 */
using UnityEngine;
using OBDEZA;

public class AttackBaseOnAccumulatedCombo_OnOff : OnOffActiveSkill {
	private readonly bool _isCountFirstDetect;
	private readonly bool _isCountDropCombo;
	private readonly bool _isConsiderDefence;
	private readonly bool _isConsiderElement;
	
	private readonly float _maxDamagePercent;
	readonly IconIndex _iconIndex;
	
	bool _isSkillOn;
	/// <summary>
	/// Set true on activation and at each round end, and cleared before new gems fall, so it
	/// separates combos found before any drop from those found after.
	/// </summary>
	bool _isDuringFirstDetect;
	bool _isIncreasedDropChance;
	int _accumulatedCombo;
	
	ChangeDropChanceObject changeDropChanceObject;
	PlayerMonsterInstance _playerMonsterInstance;
	int[] _oriDropArray;
	
	public AttackBaseOnAccumulatedCombo_OnOff(IconIndex iconIndex= IconIndex.NONE,float maxDamagePercent=150f,
		bool isCountFirstDetect=true, bool isCountDropCombo=true,
		bool isConsiderDefence=true, bool isConsiderElement=false)
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
		
		_maxDamagePercent=maxDamagePercent;
		_isCountFirstDetect=isCountFirstDetect;
		_isCountDropCombo=isCountDropCombo;
		_isConsiderDefence=isConsiderDefence;
		_isConsiderElement=isConsiderElement;
		
		onOffASGroup=OnOffASGroup.AttackBaseOnAccumulatedCombo;
		onIconIndex = iconIndex;
		
		activeSkillType = 1; 

		_isSkillOn = false;
	}

	#region ON/OFF skill
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		_isSkillOn = true;
		
		_playerMonsterInstance=playerMonster;
		SkillInstance.eatComboEvent+=EatComboFunc;
		
		SkillInstance.endWholeRoundEvent+=EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown+=FirstGemMoveDownFunc;

		changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChangeDropChance, DeactivateChangeDropChance, 175);

		_accumulatedCombo=0;
		_isDuringFirstDetect=true;
	}

	protected override void ActivateToOff() {
		_isSkillOn = false;
		
		SkillInstance.eatComboEvent-=EatComboFunc;
		SkillInstance.endWholeRoundEvent-=EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown-=FirstGemMoveDownFunc;
		

		// Skipped when RestoreGameplay.gameState is 2. Otherwise each counted combo is worth 2
		// percent: 40 combos give 80, and 100 combos are capped at the default 150.
		if (RestoreGameplay.gameState!=2) {
			float damagePercent=Mathf.Min(_maxDamagePercent,_accumulatedCombo*2);

			AreaDamageSkill dmgSkill = new AreaDamageSkill(damagePercent,_isConsiderDefence,_isConsiderElement);
			dmgSkill.Activate(_playerMonsterInstance);
		}
		
		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);

		_accumulatedCombo = 0;
	}

	#endregion
	
	#region count combo
	
	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, 
		PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		
		bool shouldCount = false;
		
		if (_isDuringFirstDetect) {
			if (_isCountFirstDetect) {
				shouldCount = true;
			}
		}else{
			if (_isCountDropCombo) {
				shouldCount = true;
			}
		}
		
		if (shouldCount) {
			_accumulatedCombo++;
		}
	}

	private void EndWholeRoundFunc() {
		_isDuringFirstDetect=true;
	}
	private void FirstGemMoveDownFunc() {
		_isDuringFirstDetect = false;
	}

	#endregion
	
	#region drop chance

	private void ActivateChangeDropChance(ref int[] dropChance, int col) {
		_isIncreasedDropChance=true;
		
		// A copy of the incoming table is kept so that DeactivateChangeDropChance can put it back.
		_oriDropArray = (int[]) dropChance.Clone();
		
		dropChance = new[] {1,2,3,4,5,6,1,2,3,4,5,6,1,2,3,4,5,6,2,2};
	}

	private void DeactivateChangeDropChance(ref int[] dropChance, int col) {
		// Restores only after this object has replaced the table, so a deactivate without a prior
		// activate leaves dropChance unchanged.
		if (_isIncreasedDropChance) {
			_isIncreasedDropChance=false;
			dropChance = (int[]) _oriDropArray.Clone();
		}
	}
	#endregion

	/// <summary>
	/// Writes one int at the counter and advances it; _Load must read the same slot in the same
	/// order.
	/// </summary>
	public override void _Save(int[] _intArray, ref int _intArrayCounter) {
		_intArray[_intArrayCounter++] = _accumulatedCombo;
	}

	public override void _Load(int[] _intArray, ref int _intArrayCounter) {
		_accumulatedCombo = _intArray[_intArrayCounter++];
	}
}
