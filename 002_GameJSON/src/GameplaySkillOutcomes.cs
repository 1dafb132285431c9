/*
 * Implements boss and enemy skill outcomes for a puzzle battle: hiding gems on the board,
 * cancelling enemy attacks, making an enemy hurt itself each round, scaling enemy attack, defence
 * and max HP, and letting enemy hits skip damage reduction. Each class overrides _Activate to
 * subscribe handlers to static SkillInstance events, or to register a factor with the enemy's
 * attack or defence manager, and overrides _DeActivate to undo it. Several handlers check
 * _isValidDelegate on each call. The gem-hiding and attack outcomes write their state to a save
 * array and read it back in Load, and each Save and its Load use the same number of slots in the
 * same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides gems on the puzzle board, chosen by a pattern number. It hides them either at once or when
/// its own enemy dies. While restoring a game it waits for the puzzle to appear before hiding.
/// </summary>
public class SO_EmptiveHideGem : SkillOutcome
{	
	public SO_EmptiveHideGem(int patternNo, bool isDieActive = false)
	{	
		_patternNo = patternNo;
		_isDieActive = isDieActive;
		// _chance and _maxNumHided are set here, and no method shown reads them.
		this._chance = 0f;
		this._maxNumHided = 0;
	}
	private float _chance
	{
		get { return _e_chance.Value; }
		set { _e_chance.Value = value; }
	}
	protected int _maxNumHided
	{
		get { return _e_maxNumHided.Value; }
		set { _e_maxNumHided.Value = value; }
	}
	/// <summary>
	/// Shared by all instances through one static field, so it counts the active instances that are
	/// not die-triggered.
	/// </summary>
	protected static int numActivated
	{
		get { return _enumActivated.Value; }
		set { _enumActivated.Value = value; }
	}
	private int _patternNo
	{
		get { return _e_patternNo.Value; }
		set { _e_patternNo.Value = value; }
	}
	protected override void _Activate()
	{
		if (_enemyInstance != null)
		{
			// Runs before the _activated guard, so the icon is shown on every call, including
			// repeat calls.
			_enemyInstance.DisplayBossIcon(IconIndex.ICON090);
		}
		
		if (_activated)
		{
			return;
		}
		this._activated = true;
		// numActivated is static and shared by every instance, so gems are unhidden only after the
		// last active instance is deactivated. Die-triggered instances are not counted.
		if (!_isDieActive)
		{
			numActivated++;
		}
		if (_isDieActive)
		{
			// Die-triggered instances wait for death; DieFunc does the hiding and then
			// unsubscribes itself.
			_enemyInstance.dieEvent += this.DieFunc;
		}
		else
		{
			if (!RestoreGameplay.isRestoring)
			{
				ActualActivate();
			}
			else
			{
				// During a restore the hide is deferred until the puzzle appears. This handler
				// stays subscribed until _DeActivate removes it.
				SkillInstance.puzzleAppearedEvent += ActualActivate;
			}
		}
		// A successful retry unhides every gem on the board, whatever other instances are still
		// active.
		SkillInstance.retrySuccessEvent += RetrySuccessFunc;
	}
	private void DieFunc(EnemyInstance ei)
	{
		// dieEvent fires for any enemy, so only this outcome's own enemy triggers the hide.
		if (ei == _enemyInstance)
		{
			ActualActivate();
			_enemyInstance.dieEvent -= this.DieFunc;
		}
	}
    protected override void _DeActivate()
	{
		SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
		SkillInstance.puzzleAppearedEvent -= ActualActivate;
		if (!_isDieActive)
        {
			numActivated--;
			// The clamp keeps the shared count at zero or above when deactivations outnumber
			// counted activations. Without it, a later activation would start from a negative
			// count.
			numActivated = Mathf.Max(0, numActivated);
			if (numActivated == 0)
			{
				Puzzle.UnHide(Puzzle.protectedInstance.puzzleGems);	
			}
        }
        
	}
	protected void RetrySuccessFunc()
	{
		Puzzle.UnHide(Puzzle.protectedInstance.puzzleGems);	
	}
	private void ActualActivate()
	{
		PuzzleGem[] hideArray = null;
        int[] hideArrayNo = null;
		List<PuzzleGem> tempPuzzle = new List<PuzzleGem>();
		List<int> candidateGemIndices = new List<int>();
		switch (this._patternNo)
		{
			case 0:
			{
				// Pattern 0 uses six fixed board offsets. On a board with 8 vertical lines they
				// move down by 18, and then all six move together by one random shift. For
				// example, base offset 2 with 8 lines and a shift of 1 gives index 21.
				hideArrayNo = new int[] {0,1,2,8,13,25};
				if (Puzzle.vertLineCount == 8)
				{
					for (int i=0;i<hideArrayNo.Length;i++)
					{
						hideArrayNo[i] += 18;
					}
				}
				int rand = RandLib.Range(0, 4);
                for (int i=0;i<hideArrayNo.Length;i++)
				{
					hideArrayNo[i] += rand;
					int no = hideArrayNo[i];
					// Gems flagged as cannot-be-erased are skipped, so fewer than six gems may be
					// hidden.
					if (Puzzle.protectedInstance.puzzleGems[no].cannotBeErased.isFalse)
					{
						tempPuzzle.Add(Puzzle.protectedInstance.puzzleGems[no]);
					}
				}
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 1:
			{
				// Patterns 1 to 9 only look at the last 30 entries of allPuzzleGems. A gem becomes
				// a candidate only if it is not already hidden and can be erased.
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                // RandLib.Shuffle picks the gem indices to hide from the candidates. The requested
                // count depends on the pattern: 3 here, then 6, 9, 10, 5, 4, 8 and 12 for patterns
                // 2 and 4 to 9.
                hideArrayNo = RandLib.Shuffle(candidateGemIndices, 3);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 2:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                   hideArrayNo = RandLib.Shuffle(candidateGemIndices, 6);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 3:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						tempPuzzle.Add(puzzleGem);
						candidateGemIndices.Add(i);
					}
				}
				// Pattern 3 takes no random subset: it hides every candidate in the range.
				hideArray = tempPuzzle.ToArray();
                break;
			}
			
			case 4:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                hideArrayNo = RandLib.Shuffle(candidateGemIndices, 9);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 5:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                   hideArrayNo = RandLib.Shuffle(candidateGemIndices, 10);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 6:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                   hideArrayNo = RandLib.Shuffle(candidateGemIndices, 5);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 7:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                   hideArrayNo = RandLib.Shuffle(candidateGemIndices, 4);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 8:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                   hideArrayNo = RandLib.Shuffle(candidateGemIndices, 8);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
			
			case 9:
			{
				for (int i=Puzzle.allPuzzleGems.Length-30;i< Puzzle.allPuzzleGems.Length;i++)
				{
					PuzzleGem puzzleGem = Puzzle.allPuzzleGems[i];	
					if (!puzzleGem.IsAppearanceHided() && puzzleGem.cannotBeErased.isFalse)
					{
						candidateGemIndices.Add(i);
					}
				}
                   hideArrayNo = RandLib.Shuffle(candidateGemIndices, 12);
                for (int i=0;i<hideArrayNo.Length;i++)
                {
                	tempPuzzle.Add(Puzzle.allPuzzleGems[hideArrayNo[i]]);
                }
				hideArray = tempPuzzle.ToArray();
				break;
			}
		}
		
		tempPuzzle.Clear();
		candidateGemIndices.Clear();
		// An unknown pattern number, or a pattern that found no candidates, leaves the board
		// unchanged.
		if (hideArray != null && hideArray.Length > 0)
		{
			Puzzle.ChangeToHide(hideArray, true);
		}
		if (_isDieActive)
		{
			// Die-triggered hiding happens outside the normal flow, so the game is saved right
			// away to keep the hidden gems in the saved state.
			RestoreGameplay.SaveGame();
		}
	}
	/// <summary>
	/// Writes 1 + Puzzle.numOfPuzzleGem slots: the activated flag, then one hidden flag (0 or 1)
	/// for each gem of the board, in board order.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _activated ? 1 : 0;
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
        	saveArray[saveArrayCounter++] = Puzzle.protectedInstance.puzzleGems[i].IsAppearanceHided() ? 1 : 0;
        }
	}
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray == null)
		{
			return;
		}
		// The counter is advanced after the loop; the gem flags are read at the offset counter + 1 + i.
		_activated = saveArray[saveArrayCounter] == 1 ? true : false;
		for(int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			if (saveArray[i + saveArrayCounter + 1] != 0)
			{
				// A gem is shown as hidden by swapping its mesh UV. No events are subscribed again
				// here, so a loaded instance only regains its handlers through _Activate.
				Puzzle.protectedInstance.puzzleGems[i].ChangeMesh(MaterialLib.lv1GemUV[7]);
			}
		}
		// Skips the same 1 + numOfPuzzleGem slots that Save wrote, so the next outcome's Load
		// starts at its own data.
		saveArrayCounter += 1 + Puzzle.numOfPuzzleGem;
	}
	private bool _isDieActive;
	private bool _activated;
	private static OBDEZA.MIntParam _enumActivated = new OBDEZA.MIntParam();
	private OBDEZA.MFloatParam _e_chance = new OBDEZA.MFloatParam();
	private OBDEZA.MIntParam _e_maxNumHided = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_patternNo = new OBDEZA.MIntParam();
}
/// <summary>
/// Cancels the attacks of its own enemy while _isValidDelegate holds.
/// </summary>
public class SO_EnemyDonotAttack : SkillOutcome
{
	public SO_EnemyDonotAttack(bool isReverse = false)
	{
		_isReverse = isReverse;
	}
	protected override void _Activate()
	{
		SkillInstance.separateEnemyAttackEvent += EnemyAttack;
	}

	protected override void _DeActivate()
	{
		SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
	}
	
	private void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime,
		ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		// With _isReverse true the handler never changes enemyStillPerformAttack, so the enemy
		// keeps attacking.
		if (enemyInstance == _enemyInstance && _isValidDelegate() && !_isReverse)
		{
            enemyStillPerformAttack = false;
		}
	}
	
	public bool _isReverse;
}
/// <summary>
/// Makes its enemy lose a percentage of its max HP each time the enemy has been damaged. It can
/// also make the enemy immune to other damage. An optional SkillCondition and combo goal can gate
/// the self-damage.
/// </summary>
public class SO_EnemyDamageSelf : SkillOutcome
{
	public SO_EnemyDamageSelf(int percentPerRound, bool canBeDamaged, int effectType = 1, 
		SkillCondition SCToTriggerDamage = null, DamageWithFixedComboA damageWithFixedComboA = null)
	{
		_percentPerRound = percentPerRound;
		_canBeDamaged = canBeDamaged;
		_SCToTriggerDamage = SCToTriggerDamage;
		_damageWithFixedComboA = damageWithFixedComboA;
		_effectType = effectType;
	}
	protected override void _Activate()
	{
		if(_SCToTriggerDamage != null)
		{
			_SCToTriggerDamage.Activate(_enemyInstance);
		}
		_enemyInstance.DisplayBossIcon(IconIndex.ICON102);
		// Only effect type 1 loads a blood effect. Any other value leaves bloodEffect null, and
		// the Hurt call gets null.
		switch (_effectType)
		{
			case 1:
			{
				bloodEffect = (GameObject)Resources.Load("BloodLost");
				break;
			} 
		}
		// _percentPerRound is an int, so any value of 1 or more registers the self-damage, and 0
		// or a negative value turns it off.
		if (_percentPerRound >= 0.001f)
		{
			SkillInstance.finishDamageEnemyEvent += FinishDamageEnemyFunc;
		}
		
		// With _canBeDamaged false, the enemy takes no damage after defence, and the self-damage
		// relies on the temporary override below.
		if (!_canBeDamaged)
		{
			SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
		}
	}
	
	protected override void _DeActivate()
	{
		if(_SCToTriggerDamage != null)
		{
			_SCToTriggerDamage.DeActivate();
		}
		SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
	}
	
	private void FinishDamageEnemyFunc(ref float delayTime)
	{
		if (!_isValidDelegate())
		{
			return;
		}
		// A null condition or a null combo goal counts as met, so with neither supplied the
		// self-damage happens on every finished damage pass.
		if((_SCToTriggerDamage == null || _SCToTriggerDamage.IsValid()) && 
			(_damageWithFixedComboA == null || _damageWithFixedComboA.GoalAchieved()))
		{
			// _ChangeHurtHP is subscribed only for the duration of this Hurt call, so its override
			// applies to this self-inflicted hit alone and not to player attacks.
			SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;
			Labyrinth.DoSingleAttackPredit(_enemyInstance.Hurt(_percentPerRound / 100f * _enemyInstance.mData.mMaxHP, 0, null, false, 
				bloodEffect, false, false, false, true, 8, true), _enemyInstance);
			SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
		}
	}
	
	private void _ChangeHurtHP(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		// Sets the hit to the exact percentage of max HP. For example, a max HP of 5000 at 10
		// percent gives 500.
		damage = oldDamage = _enemyInstance.mData.mMaxHP * (_percentPerRound / 100f);
		if (Mathf.Approximately(damage, enemyInstance.mData.mCurrentHP))
		{
			// If 500 is approximately equal to the current HP, the hit becomes 501, which is
			// larger than the current HP instead of equal to it.
			damage = damage + 1;
		}
	}
	
	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		if(_enemyInstance == enemyInstance)
		{
			// _elements is readonly and the constructor never assigns it, so it stays null and
			// every element matches.
			if (_elements == null || Array.IndexOf(_elements, element) != -1)
			{
				damage = oldDamage = 0;
			}
		}
	}
	
	private readonly int _percentPerRound;
	private bool _canBeDamaged;
	GameObject bloodEffect;
	private readonly int _effectType;
	private readonly int[] _elements;
	
	private SkillCondition _SCToTriggerDamage;
	private DamageWithFixedComboA _damageWithFixedComboA; 
}
/// <summary>
/// Multiplies its enemy's attack in one of two ways. It can apply a single boost of 1 + percent, or
/// grow the factor each enemy round up to a cap. It can optionally show a field effect and keep the
/// boost until the enemy dies.
/// </summary>
public class SO_BossAttackUP_V2 : SkillOutcome
{
	public SO_BossAttackUP_V2(float percent, float multiPercent, float maxPercent, bool checkEveryRound = false, bool showAttackEffect = false,
		bool accumAttack = false, bool isReverse = false)
	{
		_percent = percent;
		_showAttackEffect = showAttackEffect;
		_checkEveryRound = checkEveryRound;
		_activated = false;
		_accumAttack = accumAttack;
		_maxPercent = maxPercent;
		_currentPercent = 1f;
		_multiPercent = multiPercent;
		_isReverse = isReverse;
	}
	private float _percent
	{
		get { return _e_percent.Value; }
		set { _e_percent.Value = value; }
	}
	private float _maxPercent
	{
		get { return _e_max_percent.Value; }
		set { _e_max_percent.Value = value; }
	}
	protected override void _Activate()
	{
		if (_activated)
		{
			return;
		}
		
		ActualActive();
	}
	private void ActualActive()
	{
		if (_checkEveryRound)
		{
			SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyRoundFunc;
		}
		else
		{
			// While restoring or merging, no factor is applied here; Load applies the saved factor
			// instead. _activated is still set to true below.
			if (!RestoreGameplay.isRestoring && !RestoreGameplay.isIntegratingOrMergingMonster && !RestoreGameplay.isMergingMonster)
			{
				if ((_isValidDelegate != null && !_isValidDelegate()) || _activated || RestoreGameplay.isRestoring)
				{
					return;
				}
			
				// _currentPercent starts at 1, so a percent of 0.5 gives an attack factor of 1.5.
				_currentPercent += _percent;
			
				_enemyInstance.mData.mAttackManager.Multiply(_currentPercent, this);
			    if (_showAttackEffect)
			    {
				    InitEffect();    
			    }
			}
		}
		
		_activated = true;
		
		if (_accumAttack)
		{
			// With _accumAttack set, _DeActivate does nothing, and the boost and effect last until
			// DieFunc runs on the enemy's death.
			_enemyInstance.dieEvent += DieFunc;
		}
	}
	
	private void DieFunc(EnemyInstance _ei)
	{
		// Subscribed on this outcome's own enemy, so no enemy check is needed before cleaning up.
		_enemyInstance.dieEvent -= DieFunc;
		SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
		_enemyInstance.mData.mAttackManager.Remove(this);
		if (_showAttackEffect)
		{
			DeActivateEffect();
		}
	}

	protected override void _DeActivate()
	{
		if (!_accumAttack)
		{
			SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
			if (_checkEveryRound)
			{
				// Only per-round outcomes clear _activated. A single-boost outcome keeps it true,
				// so any later _Activate call returns early.
				_activated = false;
			}
			_enemyInstance.mData.mAttackManager.Remove(this);
			if (_showAttackEffect)
			{
				DeActivateEffect();
			}
		}
	}
	private void StartProcessEnemyRoundFunc()
	{
		// _isReverse flips the condition, so the factor grows on rounds where _isValidDelegate
		// fails.
		if ((_isReverse && !_isValidDelegate()) || (!_isReverse && _isValidDelegate()))
		{
			// The cap is checked before multiplying, so the factor can go past it once. For
			// example, with multiPercent 1.2 and a max of 1.5, the factor goes 1 to 1.2 to 1.44 to
			// 1.728 and then stops.
			if (_currentPercent < _maxPercent)
			{
                _currentPercent *= _multiPercent;
				// Each change removes this outcome's earlier entry from the attack manager before
				// adding the new factor.
				_enemyInstance.mData.mAttackManager.Remove(this);
				_enemyInstance.mData.mAttackManager.Multiply(_currentPercent, this);
                if (_showAttackEffect)
                {
	                InitEffect();    
                }
			}
		}
	}
	
	private void InitEffect()
	{
		// The effect object is created once and reused. Later calls only refresh its animation.
		if (fieldEffectGO == null)
		{
			fieldEffectGO = (GameObject)Instantiate(Resources.Load("LittleHPMoreAttackEffect"), 
				new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), 
				Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
			// GetComponentsInChildren includes the root Transform itself at index 0, so index 1 is
			// the first Transform below the root.
			fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
			fieldEffectGO.transform.Translate(0, 0, 1);
			// Parented under skillEffectDestoryWhenDeactivateT, so the effect's lifetime follows
			// that transform.
			fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		}
		SetFieldAnimateSpeedAndAlpha();
		fieldAnimate.SetEnable();
	}
	
	private void SetFieldAnimateSpeedAndAlpha()
	{
		float add = 0.65f;
		fieldAnimate.ChangeColor();
		fieldAnimate.powerFiled_PS.Play();
		// Each base value is moved by a fixed step times 0.65, which gives speed 0.7025, alpha
		// 0.681640625, rate 3.345, life 1.35 and size 22.275.
		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * add, alphaPercent + 0.5078125f * add, rate + 3.3f * add, life - add, size + (24 - 20.5f) * add);
	}
	
	private void DeActivateEffect()
	{	
		// Returns quietly if InitEffect never ran, so deactivation without a visible effect is
		// harmless.
		if (fieldAnimate == null)
		{
			return;
		}
		fieldAnimate.mode = 2;
		if (fieldAnimate.powerFiled_PS == null)
		{
            return;
		}
		fieldAnimate.powerFiled_PS.Stop();
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _activated ? 1 : 0;
		// The factor is stored as an int in hundredths, which truncates it. A factor of 1.728
		// saves as 172 and loads back as 1.72.
		saveArray[saveArrayCounter++] = (int)(_currentPercent * 100);
	}
	
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray == null)
		{
			return;
		}
		_activated = saveArray[saveArrayCounter++] == 1;
		_currentPercent = saveArray[saveArrayCounter++] / 100f;
		// The saved factor is applied whether or not the outcome was activated. An unactivated
		// save holds 100, which loads as a factor of 1.
		_enemyInstance.mData.mAttackManager.Multiply(_currentPercent, this);
		if (_activated && _showAttackEffect)
		{
			InitEffect();
		}
	}
	private float _currentPercent;
	private float _multiPercent;
	private bool _showAttackEffect;
	private bool _checkEveryRound;
	private bool _activated;
	private bool _isReverse;
	private bool _accumAttack;
	private FieldAnimation fieldAnimate;
	private GameObject fieldEffectGO;
	private OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();
	private OBDEZA.MFloatParam _e_max_percent = new OBDEZA.MFloatParam();
	
	private float rate = 1.2f;
	private float speed = 0.15f;
	private float alphaPercent = 0.3515625f;
	private float life = 1.5f + 0.5f;
	private float size = 20f;
	
}
/// <summary>
/// Re-checks _isValidDelegate at several points and keeps the enemy's defence factor in step with
/// it. Those points are: activation, the enemy's appearance, the end of each whole round, and every
/// damage calculation against the enemy.
/// </summary>
public class SO_BossDefenseUPAlterToEnemyDamage : SkillOutcome
{
	public SO_BossDefenseUPAlterToEnemyDamage(float percent)
	{
		_percent = percent;
	}
	private float _percent
	{
		get { return this._e_percent.Value; }
		set { this._e_percent.Value = value; }
	}
	protected override void _Activate()
	{
		SkillInstance.alterToEnemyDamage00Event += AlterToEnemyDamage;
		SkillInstance.endWholeRoundEvent += EndWholeRoundEvent;
		SkillInstance.activateSkillAfterEnemyAppearEvent += ActivateSkillAfterEnemyAppearEvent;
		SkillInstance.endBattleZoneEvent += EndBattleZoneEvent;
		// These handlers stay registered until this enemy dies, the battle zone ends or
		// _DeActivate runs. Only _DeActivate also removes the defence factor.
		SkillInstance.dieEvent += DieEvent;
		if (_isValidDelegate())
		{
			_enemyInstance.mData.mDefenceManager.Multiply(_percent, this);
		}
	}
	public void DieEvent(EnemyInstance ei)
	{
		if (ei == _enemyInstance)
		{
			SkillInstance.alterToEnemyDamage00Event -= AlterToEnemyDamage;
			SkillInstance.endWholeRoundEvent -= EndWholeRoundEvent;
			SkillInstance.activateSkillAfterEnemyAppearEvent -= ActivateSkillAfterEnemyAppearEvent;
			SkillInstance.endBattleZoneEvent -= EndBattleZoneEvent;
			SkillInstance.dieEvent -= DieEvent;
		}
	}
	public void EndBattleZoneEvent(ref bool theBool)
	{
		SkillInstance.alterToEnemyDamage00Event -= AlterToEnemyDamage;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundEvent;
		SkillInstance.activateSkillAfterEnemyAppearEvent -= ActivateSkillAfterEnemyAppearEvent;
		SkillInstance.endBattleZoneEvent -= EndBattleZoneEvent;
		SkillInstance.dieEvent -= DieEvent;
	}
	public void ActivateSkillAfterEnemyAppearEvent()
	{
		
		_enemyInstance.mData.mDefenceManager.Remove(this);
		if (_isValidDelegate())
		{
			_enemyInstance.mData.mDefenceManager.Multiply(_percent, this);
		}
	}
	public void EndWholeRoundEvent()
	{
		// The factor is always removed, and it is added back only if the puzzle was moved this
		// round and the condition holds. A round with no move ends without the boost.
		_enemyInstance.mData.mDefenceManager.Remove(this);
		if (Puzzle.protectedData.haveMoved)
		{
			if (_isValidDelegate())
			{
				_enemyInstance.mData.mDefenceManager.Multiply(_percent, this);
			}
		}
	}
	public void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		_enemyInstance.mData.mDefenceManager.Remove(this);
		
		// For a testing calculation the factor stays removed, so test damage is computed without
		// this defence boost.
		if ((!isTesting) && _isValidDelegate())
		{
			_enemyInstance.mData.mDefenceManager.Multiply(_percent, this);
		}
	}
	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamage00Event -= AlterToEnemyDamage;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundEvent;
		SkillInstance.activateSkillAfterEnemyAppearEvent -= ActivateSkillAfterEnemyAppearEvent;
		SkillInstance.endBattleZoneEvent -= EndBattleZoneEvent;
		SkillInstance.dieEvent -= DieEvent;
		_enemyInstance.mData.mDefenceManager.Remove(this);
	}
	private OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();
}
/// <summary>
/// Applies a fixed defence factor for as long as the outcome is active, with no condition.
/// </summary>
public class SO_BossDefenseUP : SkillOutcome
{
	public SO_BossDefenseUP(float percent)
	{
		_percent = percent;
	}
	private float _percent
	{
		get { return this._e_percent.Value; }
		set { this._e_percent.Value = value; }
	}
	protected override void _Activate()
	{
		_enemyInstance.mData.mDefenceManager.Multiply(_percent, this);
	}
	protected override void _DeActivate()
	{
		_enemyInstance.mData.mDefenceManager.Remove(this);
	}
	private OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();
}


/// <summary>
/// Makes enemy damage to the player ignore damage reduction and side effects. The effect covers
/// hits from this outcome's enemy, or from any enemy when _isNeedEmenyInstance is false.
/// </summary>
public class SO_IgnorePassiveSkill : SkillOutcome
{
	public SO_IgnorePassiveSkill(bool isNeedEmenyInstance = true)
	{
		_isNeedEmenyInstance = isNeedEmenyInstance;
	}
	protected override void _Activate()
	{
		SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamageFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamageFunc;
	}
	
	private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
		ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		if(enemyInstance == _enemyInstance || !_isNeedEmenyInstance)
		{
			// Sets ignoreReduceDamage to 2 and ignoreSideEffect to true for matching hits; other
			// hits leave both values unchanged.
			ignoreReduceDamage = 2;
			ignoreSideEffect = true;
		}
	}
	
	protected readonly bool _isNeedEmenyInstance;
}
/// <summary>
/// Scales its enemy's max HP and keeps the current HP as it is, so the HP bar ratio changes.
/// </summary>
public class SO_MultiplyEnemyHP : SkillOutcome
{
	public SO_MultiplyEnemyHP(float percent)
	{
		_percent = percent;
	}
	private float _percent
	{
		get { return _e_percent.Value; }
		set { _e_percent.Value = value; }
	}
	protected override void _Activate()
	{
		if (_enemyInstance != null)
		{
			// For example, 1000 of 1000 HP with a percent of 2 gives a max of 2000, and the bar
			// drops to 0.5.
			_enemyInstance.mData.mMaxHP *= _percent;
			_enemyInstance.enemyHPBar.ChangeToInstantly(_enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP);
		}
	}

	protected override void _DeActivate()
	{
		if (_enemyInstance != null)
		{
			// Dividing by the same percent restores the original max HP, so the percent must not
			// be zero.
			_enemyInstance.mData.mMaxHP /= _percent;
			_enemyInstance.enemyHPBar.ChangeToInstantly(_enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP);
		}
	}
	private OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();
}
