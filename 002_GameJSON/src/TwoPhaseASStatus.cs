/*
 * Implements timed player statuses. Two of them run a first skill outcome and then switch to a
 * second, and the third records the gem elements in chosen rows and writes them back at each round
 * end. Each status is built either from live arguments or from an int save array. The save-array
 * constructors read fields in the same order the matching Save writes them after its leading tag,
 * then take fresh outcome objects from ActiveSkill.SkillInit with the saved id.
 * TwoPhaseASStatusFor1862 switches phase when a skill condition becomes valid, while
 * TwoPhaseASStatus switches when turnLeft falls to _phase2Turn. Both re-run ActualActivate at each
 * round end, and RestoreGemElementAS is the skill that creates RestoreGemElementASStatus.
 */
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

/// <summary>
/// Two-phase status whose switch to phase 2 is driven by _skillConditionToPharse2 rather than by
/// turn counts, with an icon that reflects how long phase 1 has lasted.
/// </summary>
public class TwoPhaseASStatusFor1862 : PlayerStatus
{
	protected IconIndex _iconIndex;
	protected SkillOutcome _phase1SkillOutcome;
	protected SkillOutcome _phase2SkillOutcome;
	bool _phase1DisplayHint;
	bool _phase2DisplayHint;
	bool _checkAllDieToPhase2;
	/// <summary>
	/// Condition whose IsValid result picks the phase in ActualActivate; null means phase 1
	/// forever. Activate hands it the monster before the first check.
	/// </summary>
	SkillCondition _skillConditionToPharse2;
	/// <summary>
	/// Starts at 3 and grows by 3 at every round end. CreateIcon divides it by 3 and clamps the
	/// result to 1..3 to pick the icon, and for id 1862 it is clamped to 3..9 as the phase-2 attack
	/// rate. For example, after two round ends it is 9, which gives ICON306 and a rate of 9.
	/// </summary>
	int _accumedTurnInPhase1;
	/// <summary>
	/// Starts true and is cleared when a round end finds an enemy above 1 HP; nothing shown sets it
	/// back to true. It is saved so a restore can decide between resuming and deactivating.
	/// </summary>
	bool isAllDie = true;
	
	public TwoPhaseASStatusFor1862(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int[] grouping, IconIndex iconIndex, SkillOutcome phase1SkillOutcome, SkillOutcome phase2SkillOutcome, SkillCondition skillConditionToPharse2, bool phase1DisplayHint, bool phase2DisplayHint, bool checkAllDieToPhase2)
	{
		_skillConditionToPharse2 = skillConditionToPharse2;
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		this.grouping = grouping;
		_iconIndex = iconIndex;
		_phase1SkillOutcome = phase1SkillOutcome;
		_phase2SkillOutcome = phase2SkillOutcome;
		_phase1DisplayHint = phase1DisplayHint;
		_phase2DisplayHint = phase2DisplayHint;
		_checkAllDieToPhase2 = checkAllDieToPhase2;
		_accumedTurnInPhase1 = 3;
	}
	
	/// <summary>
	/// Rebuilds the status from a save record; the counter must already point past the 118 tag that
	/// Save writes first. The display hints and the all-die state come from the record, but the
	/// icon, outcomes and condition come from the skill definition.
	/// </summary>
	public TwoPhaseASStatusFor1862(int[] saveArray, ref int saveArrayCounter)
	{
		if(saveArray != null)
		{
			// status that need to recover SO go here
			_accumedTurnInPhase1 = saveArray[saveArrayCounter++];
			_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
			turnLeft = saveArray[saveArrayCounter++];
			id = saveArray[saveArrayCounter++];
			int length = saveArray[saveArrayCounter++];
			grouping = new int[length];
			for(int i = 0; i < length; ++i)
			{
				grouping[i] = saveArray[saveArrayCounter++];
			}
			_phase1DisplayHint = saveArray[saveArrayCounter++] == 1;
			_phase2DisplayHint = saveArray[saveArrayCounter++] == 1;
			_checkAllDieToPhase2 = saveArray[saveArrayCounter++] == 1;
			isAllDie = saveArray[saveArrayCounter++] == 1;
			
			ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
			TwoPhaseASFor1862 instance = null;
			if(activeSkill is TwoPhaseASFor1862)
			{
				instance = (TwoPhaseASFor1862)ActiveSkill.SkillInit(id);
			}
			else if(activeSkill is MultiActiveSkill)
			{
				// When the skill is a MultiActiveSkill, the first TwoPhaseASFor1862 entry in its
				// array supplies the outcomes.
				ActiveSkill[] activeSkillArray = ((MultiActiveSkill)activeSkill)._activeSkillArray;
				for(int i = 0; i < activeSkillArray.Length; ++i)
				{
					instance = activeSkillArray[i] as TwoPhaseASFor1862;
					if(instance != null)
					{
						break;
					}
				}
			}
			if(instance != null)
			{
				_iconIndex = instance._iconIndex;
				_phase1SkillOutcome = instance._phase1SkillOutcome;
				_phase2SkillOutcome = instance._phase2SkillOutcome;
				_skillConditionToPharse2 = instance._skillConditionToPharse2;
				// Only id 825 carries a trailing count plus attack values; Save wrote them
				// truncated to int, so they come back as whole-number floats.
				if(id == 825)
				{
					int monsterAttackCount = saveArray[saveArrayCounter++];
					if(monsterAttackCount > 0)
					{
						float[] monsterAttackToSet = new float[monsterAttackCount];
						for(int i = 0; i < monsterAttackCount; ++i)
						{
							monsterAttackToSet[i] = saveArray[saveArrayCounter++];
						}
						((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).SetMonsterAttack(monsterAttackToSet);
					}
				}
			}
		}
	}

	/// <summary>
	/// Without an icon transform on the monster there is nothing to show or hide.
	/// </summary>
	protected void DisplayOnIcon()
	{
		if(_playerMonsterInstance.onOffActiveSkillT != null)
		{
			_playerMonsterInstance.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(true);
		}
	}
	
	protected void DisplayOffIcon()
	{
		if(_playerMonsterInstance.onOffActiveSkillT != null)
		{
			_playerMonsterInstance.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
		}
	}	
	
	/// <summary>
	/// Destroys any existing icon on the monster before creating a new one, so repeated calls at
	/// each round end keep a single icon whose image follows the counter.
	/// </summary>
	public void CreateIcon()
	{
		if(_playerMonsterInstance.onOffActiveSkillT != null)
		{
			DisplayOffIcon();
			GameObject.Destroy(_playerMonsterInstance.onOffActiveSkillT.gameObject);
		}
		
		IconIndex iconIndex2;
		// For example, a counter of 3 gives 1 and ICON304, 6 gives 2 and ICON305, and 9 or more
		// gives 3 and ICON306.
		int saveTurnLeft = Mathf.Clamp(_accumedTurnInPhase1 / 3, 1, 3);
		if(saveTurnLeft == 1)
		{
			iconIndex2 = IconIndex.ICON304;
		}
		else if(saveTurnLeft == 2)
		{
			iconIndex2 = IconIndex.ICON305;
		}
		else
		{
			iconIndex2 = IconIndex.ICON306;
		}
		
		_playerMonsterInstance.onOffActiveSkillT = Icon.Create(_playerMonsterInstance.myT, iconIndex2, IconAnchor.MiddleCenter).transform;
		// Subtracting the parent's world z from the text-layer depth places the child icon at the
		// text layer's absolute depth.
		_playerMonsterInstance.onOffActiveSkillT.localPosition = new Vector3(0.20f, 0.18f, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - _playerMonsterInstance.myT.position.z);
		DisplayOnIcon();
	}

	/// <summary>
	/// Sets the icon, prepares the condition and subscribes ActualActivate to the player
	/// round-start event, so the phase check repeats every player round until DeActivate
	/// unsubscribes it.
	/// </summary>
	public override void Activate()
	{
		iconIndex = _iconIndex;
		CreateIcon();
		if(_skillConditionToPharse2 != null)
		{
			_skillConditionToPharse2.Activate(_playerMonsterInstance);
		}
		SkillInstance.startProcessPlayerRoundEvent += ActualActivate;
		// On restore, when the all-die check applies and phase 2 is already reached, the saved
		// isAllDie decides whether to resume phase 2 or shut the status down.
		if(RestoreGameplay.isRestoring && _checkAllDieToPhase2 && _skillConditionToPharse2 != null && _skillConditionToPharse2.IsValid())
		{
			if(isAllDie)
			{
				ActualActivate();
			}
			else
			{
				DeActivate();
			}
		}
		else
		{
			ActualActivate();
		}
	}
	
	/// <summary>
	/// Deactivates both outcomes and clears the face hint for each phase that shows one, whichever
	/// phase was running.
	/// </summary>
	public override void DeActivate()
	{
		SkillInstance.startProcessPlayerRoundEvent -= ActualActivate;
		DisplayOffIcon();
		if(_phase1SkillOutcome != null)
		{
			_phase1SkillOutcome.DeActivate();
			if(_phase1DisplayHint)
			{
				SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
			}
		}
		if(_phase2SkillOutcome != null)
		{
			_phase2SkillOutcome.DeActivate();
			if(_phase2DisplayHint)
			{
				SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
			}
		}
	}
	
	/// <summary>
	/// With the all-die check, one enemy above 1 HP zeroes turnLeft, and from then on
	/// ActualActivate does nothing because it requires turnLeft above 0.
	/// </summary>
	protected override void _InsideFuncCalledEachEndRound()
	{
		_accumedTurnInPhase1 += 3;
		CreateIcon();
		if(_checkAllDieToPhase2)
		{
			foreach(EnemyInstance enemyInstance in Labyrinth.BattleZoneEnemy)
			{
				if(enemyInstance.mData.mCurrentHP > 1)
				{
					isAllDie = false;
					break;
				}
			}
			if(isAllDie)
			{
				ActualActivate();
			}
			else
			{
				// no need to continue Phase 1
				turnLeft = 0;
			}
		}
		else
		{
			ActualActivate();
		}
	}
	
	/// <summary>
	/// Runs at every round start and every round end. The GetIsActivated guards keep an outcome
	/// from being activated twice, while the face hint is shown again on each call.
	/// </summary>
	protected void ActualActivate()
	{
		if(turnLeft > 0)
		{
			if(_skillConditionToPharse2 == null || !_skillConditionToPharse2.IsValid())
			{
				if(_phase1SkillOutcome != null)
				{
					if(!_phase1SkillOutcome.GetIsActivated())
					{
						_phase1SkillOutcome.Activate(null, _playerMonsterInstance, false);
					}
					if(_phase1DisplayHint)
					{
						SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
					}
				}
			}
			else
			{
				if(_phase1SkillOutcome != null)
				{
					_phase1SkillOutcome.DeActivate();
					if(_phase1DisplayHint)
					{
						SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
					}
				}
				if(_phase2SkillOutcome != null)
				{
					// Pins turnLeft to 1 on every pass through phase 2.
					turnLeft = 1;
					if(!_phase2SkillOutcome.GetIsActivated())
					{
						// The attack rate is written only before the first phase-2 activation, so
						// it is fixed by the counter value at that moment.
						if(id == 1862)
						{
							((SO_IncreaseAbility)_phase2SkillOutcome)._attackRate = Mathf.Clamp(_accumedTurnInPhase1, 3, 9);
						}
						_phase2SkillOutcome.Activate(null, _playerMonsterInstance, false);
					}
					if(_phase2DisplayHint)
					{
						SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the 118 tag, then the fields in the order the save-array constructor reads them, with
	/// booleans stored as 1 or 0.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 118;
		saveArray[saveArrayCounter++] = _accumedTurnInPhase1;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = grouping.Length;
		for(int i = 0; i < grouping.Length; ++i)
		{
			saveArray[saveArrayCounter++] = grouping[i];
		}
		saveArray[saveArrayCounter++] = _phase1DisplayHint ? 1 : 0;
		saveArray[saveArrayCounter++] = _phase2DisplayHint ? 1 : 0;
		saveArray[saveArrayCounter++] = _checkAllDieToPhase2 ? 1 : 0;
		saveArray[saveArrayCounter++] = isAllDie ? 1 : 0;
		// For id 825 the phase-1 outcome is cast to SO_ReadMonsterAttackThisTurn. A null attack
		// array is saved as a count of 0 with no values, and fractional parts are dropped.
		if(id == 825)
		{
			float[] monsterAttackToSet = ((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).GetMonsterAttack();
			saveArray[saveArrayCounter++] = monsterAttackToSet == null ? 0 : monsterAttackToSet.Length;
			if(monsterAttackToSet != null)
			{
				for(int i = 0; i < monsterAttackToSet.Length; ++i)
				{
					saveArray[saveArrayCounter++] = (int)monsterAttackToSet[i];
				}
			}
		}
	}
}

/// <summary>
/// Two-phase status that switches by remaining turns: phase 1 runs while turnLeft exceeds
/// _phase2Turn and phase 2 runs from there down to 1.
/// </summary>
public class TwoPhaseASStatus : PlayerStatus
{
	protected int _phase1Turn;
	/// <summary>
	/// Phase threshold; for example, with _phase2Turn 2, turnLeft 3 runs phase 1 and turnLeft 2
	/// runs phase 2.
	/// </summary>
	protected int _phase2Turn;
	protected IconIndex _iconIndex;
	protected SkillOutcome _phase1SkillOutcome;
	protected SkillOutcome _phase2SkillOutcome;
	bool _phase1DisplayHint;
	bool _phase2DisplayHint;
	bool _checkAllDieToPhase2;
	bool isAllDie = true;
	
	public TwoPhaseASStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int[] grouping, IconIndex iconIndex, SkillOutcome phase1SkillOutcome, SkillOutcome phase2SkillOutcome, int phase1Turn, int phase2Turn, bool phase1DisplayHint, bool phase2DisplayHint, bool checkAllDieToPhase2)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		this.grouping = grouping;
		_iconIndex = iconIndex;
		_phase1SkillOutcome = phase1SkillOutcome;
		_phase2SkillOutcome = phase2SkillOutcome;
		_phase1Turn = phase1Turn;
		_phase2Turn = phase2Turn;
		_phase1DisplayHint = phase1DisplayHint;
		_phase2DisplayHint = phase2DisplayHint;
		_checkAllDieToPhase2 = checkAllDieToPhase2;
	}
	
	/// <summary>
	/// Same record layout as the 1862 status but with no leading counter; the counter must point
	/// past the 77 tag.
	/// </summary>
	public TwoPhaseASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		if(saveArray != null)
		{
			// status that need to recover SO go here
			_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
			turnLeft = saveArray[saveArrayCounter++];
			id = saveArray[saveArrayCounter++];
			int length = saveArray[saveArrayCounter++];
			grouping = new int[length];
			for(int i = 0; i < length; ++i)
			{
				grouping[i] = saveArray[saveArrayCounter++];
			}
			_phase1DisplayHint = saveArray[saveArrayCounter++] == 1;
			_phase2DisplayHint = saveArray[saveArrayCounter++] == 1;
			_checkAllDieToPhase2 = saveArray[saveArrayCounter++] == 1;
			isAllDie = saveArray[saveArrayCounter++] == 1;
			
			// Icon, outcomes and both turn thresholds come from a fresh skill built from the saved
			// id, or from its first TwoPhaseAS entry when the skill is a MultiActiveSkill.
			ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
			TwoPhaseAS instance = null;
			if(activeSkill is TwoPhaseAS)
			{
				instance = (TwoPhaseAS)ActiveSkill.SkillInit(id);
			}
			else if(activeSkill is MultiActiveSkill)
			{
				ActiveSkill[] activeSkillArray = ((MultiActiveSkill)activeSkill)._activeSkillArray;
				for(int i = 0; i < activeSkillArray.Length; ++i)
				{
					instance = activeSkillArray[i] as TwoPhaseAS;
					if(instance != null)
					{
						break;
					}
				}
			}
			if(instance != null)
			{
				_iconIndex = instance._iconIndex;
				_phase1SkillOutcome = instance._phase1SkillOutcome;
				_phase2SkillOutcome = instance._phase2SkillOutcome;
				_phase1Turn = instance._phase1Turn;
				_phase2Turn = instance._phase2Turn;
				if(id == 825)
				{
					int monsterAttackCount = saveArray[saveArrayCounter++];
					if(monsterAttackCount > 0)
					{
						float[] monsterAttackToSet = new float[monsterAttackCount];
						for(int i = 0; i < monsterAttackCount; ++i)
						{
							monsterAttackToSet[i] = saveArray[saveArrayCounter++];
						}
						((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).SetMonsterAttack(monsterAttackToSet);
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike the 1862 status, this creates no icon and subscribes to no round event, so phase
	/// checks happen only here and at round ends.
	/// </summary>
	public override void Activate()
	{
		iconIndex = _iconIndex;
		// On restore, once phase 2 is reached, the saved isAllDie chooses between resuming and
		// deactivating.
		if(RestoreGameplay.isRestoring && _checkAllDieToPhase2 && turnLeft <= _phase2Turn)
		{
			if(isAllDie)
			{
				ActualActivate();
			}
			else
			{
				DeActivate();
			}
		}
		else
		{
			ActualActivate();
		}
	}
	
	public override void DeActivate()
	{
		if(_phase1SkillOutcome != null)
		{
			_phase1SkillOutcome.DeActivate();
			if(_phase1DisplayHint)
			{
				SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
			}
		}
		if(_phase2SkillOutcome != null)
		{
			_phase2SkillOutcome.DeActivate();
			if(_phase2DisplayHint)
			{
				SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
			}
		}
	}
	
	/// <summary>
	/// Without the all-die check, every round end re-runs the phase selection; with it, one enemy
	/// above 1 HP zeroes turnLeft and stops further phase work.
	/// </summary>
	protected override void _InsideFuncCalledEachEndRound()
	{
		if(_checkAllDieToPhase2)
		{
			foreach(EnemyInstance enemyInstance in Labyrinth.BattleZoneEnemy)
			{
				if(enemyInstance.mData.mCurrentHP > 1)
				{
					isAllDie = false;
					break;
				}
			}
			if(isAllDie)
			{
				ActualActivate();
			}
			else
			{
				// no need to continue Phase 1
				turnLeft = 0;
			}
		}
		else
		{
			ActualActivate();
		}
	}
	
	protected void ActualActivate()
	{
		if(turnLeft > 0)
		{
			if(turnLeft > _phase2Turn)
			{
				if(_phase1SkillOutcome != null)
				{
					if(!_phase1SkillOutcome.GetIsActivated())
					{
						_phase1SkillOutcome.Activate(null, _playerMonsterInstance, false);
					}
					if(_phase1DisplayHint)
					{
						SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
					}
				}
			}
			else
			{
				if(_phase1SkillOutcome != null)
				{
					// For id 825 the attack values read during phase 1 are handed to the phase-2
					// outcome before phase 1 is deactivated. This repeats on every pass through
					// phase 2.
					if(id == 825)
					{
						((SO_MonsterAbsoluteAttack)_phase2SkillOutcome).SetValues(((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).GetMonsterAttack());
					}
					_phase1SkillOutcome.DeActivate();
					if(_phase1DisplayHint)
					{
						SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
					}
				}
				if(_phase2SkillOutcome != null)
				{
					if(!_phase2SkillOutcome.GetIsActivated())
					{
						_phase2SkillOutcome.Activate(null, _playerMonsterInstance, false);
					}
					if(_phase2DisplayHint)
					{
						SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the 77 tag, then the fields in the order the save-array constructor reads them.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 77;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = grouping.Length;
		for(int i = 0; i < grouping.Length; ++i)
		{
			saveArray[saveArrayCounter++] = grouping[i];
		}
		saveArray[saveArrayCounter++] = _phase1DisplayHint ? 1 : 0;
		saveArray[saveArrayCounter++] = _phase2DisplayHint ? 1 : 0;
		saveArray[saveArrayCounter++] = _checkAllDieToPhase2 ? 1 : 0;
		saveArray[saveArrayCounter++] = isAllDie ? 1 : 0;
		if(id == 825)
		{
			float[] monsterAttackToSet = ((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).GetMonsterAttack();
			saveArray[saveArrayCounter++] = monsterAttackToSet == null ? 0 : monsterAttackToSet.Length;
			if(monsterAttackToSet != null)
			{	
				for(int i = 0; i < monsterAttackToSet.Length; ++i)
				{
					saveArray[saveArrayCounter++] = (int)monsterAttackToSet[i];
				}
			}
		}
	}
}

/// <summary>
/// Active skill that, when used, adds a RestoreGemElementASStatus for the monster. Its id, turn
/// count, rows and columns are held in MIntParam wrappers and read through Value.
/// </summary>
public class RestoreGemElementAS : PlayerStatusActiveSkill
{
	protected IconIndex _iconIndex;
	MIntParam[] _rowIndex;
	MIntParam[] _colIndex;
	MIntParam _e_id = new MIntParam();
	MIntParam _e_numOfTurn = new MIntParam();
	
	/// <summary>
	/// Null row or column arrays become empty arrays, the turn count defaults to 2, and the
	/// grouping is always {999}.
	/// </summary>
	public RestoreGemElementAS(int id, IconIndex iconIndex, int[] rowIndex = null, int[] colIndex = null, int numOfTurn = 2)
	{
		_id = id;
		_iconIndex = iconIndex;
		if(rowIndex == null)
		{
			rowIndex = new int[0];
		}
		if(colIndex == null)
		{
			colIndex = new int[0];
		}
		_rowIndex = new MIntParam[rowIndex.Length];
		for(int i = 0; i < _rowIndex.Length; ++i)
		{
			_rowIndex[i] = new MIntParam();
			_rowIndex[i].Value = rowIndex[i];
		}
		_colIndex = new MIntParam[colIndex.Length];
		for(int i = 0; i < _colIndex.Length; ++i)
		{
			_colIndex[i] = new MIntParam();
			_colIndex[i].Value = colIndex[i];
		}
		_numOfTurn = numOfTurn;
		_grouping = new int[]{999};
	}
	
	/// <summary>
	/// Backs the id with the _e_id wrapper, so reads and writes go through its Value.
	/// </summary>
	int _id
	{
		get
		{
			return _e_id.Value;
		}
		set
		{
			_e_id.Value = value;
		}
	}
	
	int _numOfTurn
	{
		get
		{
			return _e_numOfTurn.Value;
		}
		set
		{
			_e_numOfTurn.Value = value;
		}
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// With no rows and no columns the skill adds no status.
		if(_rowIndex.Length == 0 && _colIndex.Length == 0)
		{
			return;
		}
		int[] rowIndex = new int[_rowIndex.Length];
		int[] colIndex = new int[_colIndex.Length];
		for(int i = 0; i < rowIndex.Length; ++i)
		{
			rowIndex[i] = _rowIndex[i].Value;
		}
		for(int i = 0; i < colIndex.Length; ++i)
		{
			colIndex[i] = _colIndex[i].Value;
		}
		// Plain int copies of the wrapped rows and columns go to the status.
		SkillInstance.lab.AddStatus(new RestoreGemElementASStatus(playerMonster, _numOfTurn, _id, _iconIndex, rowIndex, colIndex, _grouping), true);
	}
}

/// <summary>
/// Snapshots the gem elements of the given rows on Activate, then writes those elements back at
/// each round end while turns remain.
/// </summary>
public class RestoreGemElementASStatus : PlayerStatus
{
	MIntParam[] _rowIndex;
	MIntParam[] _colIndex;
	/// <summary>
	/// Parallel to _savedGemElement: entry i holds a board index and the same entry in the other
	/// array holds the element recorded for it.
	/// </summary>
	MIntParam[] _savedGemIndex;
	MIntParam[] _savedGemElement;
	protected IconIndex _iconIndex;
	
	public RestoreGemElementASStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, IconIndex iconIndex, int[] rowIndex, int[] colIndex, int[] grouping)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		_iconIndex = iconIndex;
		_rowIndex = new MIntParam[rowIndex.Length];
		for(int i = 0; i < _rowIndex.Length; ++i)
		{
			_rowIndex[i] = new MIntParam();
			_rowIndex[i].Value = rowIndex[i];
		}
		_colIndex = new MIntParam[colIndex.Length];
		for(int i = 0; i < _colIndex.Length; ++i)
		{
			_colIndex[i] = new MIntParam();
			_colIndex[i].Value = colIndex[i];
		}
		this.grouping = grouping;
	}
	
	public RestoreGemElementASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// Rows, columns and the saved gems are not part of the record, so a restored status starts
		// with no rows or columns, and the saved gems stay unset until Activate runs.
		_rowIndex = new MIntParam[0];
		_colIndex = new MIntParam[0];
		if(saveArray != null)
		{
			// status that need to recover SO go here
			_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
			turnLeft = saveArray[saveArrayCounter++];
			id = saveArray[saveArrayCounter++];
			int length = saveArray[saveArrayCounter++];
			grouping = new int[length];
			for(int i = 0; i < length; ++i)
			{
				grouping[i] = saveArray[saveArrayCounter++];
			}
			_iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		}
	}

	/// <summary>
	/// The board is read as rows of 6 gems, so index equals row × 6 + column. Row 2, for example,
	/// covers indices 12 to 17. A row listed twice adds its gems only once.
	/// </summary>
	public override void Activate()
	{
		iconIndex = _iconIndex;
		List<int> gemIndexList = new List<int>();
		for(int i = 0; i < _rowIndex.Length; ++i)
		{
			for(int j = 0; j < 6; ++j)
			{
				int gemIndex = j + _rowIndex[i].Value * 6;
				if(!gemIndexList.Contains(gemIndex))
				{
					gemIndexList.Add(gemIndex);
				}
			}
		}
		_savedGemIndex = new MIntParam[gemIndexList.Count];
		_savedGemElement = new MIntParam[gemIndexList.Count];
		for(int i = 0; i < gemIndexList.Count; ++i)
		{
			_savedGemIndex[i] = new MIntParam();
			_savedGemIndex[i].Value = gemIndexList[i];
			_savedGemElement[i] = new MIntParam();
			// Records the element each gem has on the board at the moment Activate runs.
			_savedGemElement[i].Value = Puzzle.protectedInstance.puzzleGems[gemIndexList[i]].element;
		}
		gemIndexList.Clear();
		gemIndexList = null;
	}
	
	public override void DeActivate()
	{
	}
	
	/// <summary>
	/// Each saved gem is set back to its recorded element one at a time through
	/// Puzzle.SkillChangeElement, but only while turnLeft is above 0.
	/// </summary>
	protected override void _InsideFuncCalledEachEndRound()
	{
		if(turnLeft > 0)
		{
			for(int i = 0; i < _savedGemIndex.Length; ++i)
			{
				Puzzle.SkillChangeElement(new int[]{_savedGemIndex[i].Value}, _savedGemElement[i].Value, false, 1, 4, true, true, 0, false);
			}
		}
	}

	/// <summary>
	/// Writes the 78 tag, then the fields read by the save-array constructor, ending with the icon
	/// index stored as an int.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 78;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = grouping.Length;
		for(int i = 0; i < grouping.Length; ++i)
		{
			saveArray[saveArrayCounter++] = grouping[i];
		}
		saveArray[saveArrayCounter++] = (int)_iconIndex;
	}
}
