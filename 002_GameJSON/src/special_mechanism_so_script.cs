/*
 * Defines skill outcomes for a puzzle battle. Each subclass hooks static SkillInstance events in
 * _Activate and unhooks the same handlers in _DeActivate, so every added handler needs a matching
 * removal or it keeps firing. The handlers adjust damage passed by ref, recolor puzzle gems, or
 * scale player monsters' attack, recovery and HP. Two outcomes call RestoreGameplay.SaveGame right
 * after changing state. Save and Load read and write fields in the same order through a shared
 * counter. Board indices are row-major with six columns per row, random picks go through RandLib,
 * and two classes keep static state that all their instances share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBDEZA;

/// <summary>
/// Strikes back at an enemy that hits the player directly, for a share of that enemy's current HP,
/// and raises each enemy attack time to at least 0.3 s.
/// </summary>
public class SO_RetributeOnePercentageDamage : SkillOutcome
{
	/// <summary>
	/// Fraction of the enemy's current HP dealt back; e.g. 0.1 against an enemy with 5000 HP gives
	/// 500.
	/// </summary>
	private float _percentageDamage;

	public SO_RetributeOnePercentageDamage(float percentageDamage)
	{
		_percentageDamage = percentageDamage;
	}
	
	protected override void _Activate()
	{
		// Both handlers are added together here and removed together in _DeActivate.
		SkillInstance.alterToPlayerDamage2Event += _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamage2Event -= _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
	}

	private void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Testing passes, indirect damage and hits without an enemy are ignored, and the ref
		// damage value itself is never changed.
		if (!isTesting && enemyInstance != null && directAttack)
		{
			// Takes a hold before the delayed strike: during a puzzle round it raises
			// Labyrinth.blockEndWholeRoundCounter, otherwise it disables the GUI buttons. Attack
			// releases exactly one such hold.
			if (Puzzle.duringPuzzleRound)
			{
				Labyrinth.blockEndWholeRoundCounter++;
			}
			else
			{
				GUILibObject.DisableGUIButton();
			}
			
			// CoroutineControl.instance hosts the coroutine. The damage taken here is passed
			// along, but the strike amount is computed from enemy HP instead.
			CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, damage));
		}
	}
	
	private IEnumerator Attack(EnemyInstance enemyInstance, float damage)
    {
	    // After 0.1 s the hold is released. The branch is chosen again from the current
	    // Puzzle.duringPuzzleRound, so it pairs with the hold only if the round state is
	    // unchanged.
	    yield return new WaitForSeconds(0.1f);
	    		if (Puzzle.duringPuzzleRound)
			{
				Labyrinth.blockEndWholeRoundCounter--;
			}
			else
			{
				GUILibObject.EnableGUIButton();
			}
	    		
	    		Labyrinth.playerLeader.UsePassiveSkill();
			
				// The hold is taken again while the strike animates; EnableGUIButtonWithCheck
				// releases it (outside a round, brings the buttons back) after 1 s.
				if (Puzzle.duringPuzzleRound)
				{
					Labyrinth.blockEndWholeRoundCounter++;
				}
				else
				{
					GUILibObject.DisableGUIButton();
				}
				
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_retribute), true, false);
				
				// The amount is the enemy's current HP, read at this moment, times
				// _percentageDamage; e.g. 0.2 of 3000 is 600. Both calls get the same amount with
				// the player leader as attacker.
				Labyrinth.instance.ForceLockedAttackTarget(enemyInstance, Labyrinth.playerLeader, enemyInstance.mData.mCurrentHP * _percentageDamage, 0, false, true, true, 8);
				Labyrinth.PlayerMonsterAttack(enemyInstance, Labyrinth.playerLeader, enemyInstance.mData.mCurrentHP * _percentageDamage, false, false, true, -1, 8);
				// The death check and the hold release below are both scheduled 1 s out.
				CoroutineControl.instance.StartCoroutine(enemyInstance.CheckDie(1.0f));
				
				CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1.0f));
    }
	
	/// <summary>
	/// Runs when an enemy attack is scheduled. It raises time to a 0.3 s floor and leaves larger
	/// values, canAttack and the damage values untouched; e.g. 0.1 becomes 0.3 and 0.5 stays 0.5.
	/// </summary>
	private void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if (time < 0.3f)
		{
			time = 0.3f;
		}
	}
}

/// <summary>
/// Boosts damage from monsters of listed races against enemies of the element that last hit the
/// player directly. That element is stored, saved and restored.
/// </summary>
public class SO_AugmentElementDamageForRaceWhenAttackedByEnemy : SkillOutcome
{
	/// <summary>
	/// Race ids matched against attacker.mData.race with Array.IndexOf.
	/// </summary>
	private readonly int[] _increaseThisRace;
	private float _multiplier { get { return _e_multiplier.Value; } set { _e_multiplier.Value = value; } } //增幅倍率
	/// <summary>
	/// Element of the last enemy that dealt direct damage. It starts at 0, so before any hit only
	/// enemies whose element is 0 match.
	/// </summary>
	private int _increaseWhenAttackingThisElement; //抗怪时增加
	
	OBDEZA.MFloatParam _e_multiplier = new OBDEZA.MFloatParam();
	
	public SO_AugmentElementDamageForRaceWhenAttackedByEnemy(int[] increaseThisRace, float multiplier)
	{
		_increaseWhenAttackingThisElement = 0;
		_increaseThisRace = increaseThisRace;
		_multiplier = multiplier;
	}
	
	protected override void _Activate()
	{
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		SkillInstance.alterToPlayerDamage4Event += AlterToPlayerDamage4Event;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
		SkillInstance.alterToPlayerDamage4Event -= AlterToPlayerDamage4Event;
	}
	
	private void AlterToPlayerDamage4Event(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// A negative damage value counts as a hit on the player here. For a direct enemy attack,
		// the enemy's element is remembered and the game is saved at once, so a restored game
		// keeps it.
		if(!isTesting && damage < 0 && directAttack && enemyInstance != null)
		{
			_increaseWhenAttackingThisElement = enemyInstance.mData.mElement;
			RestoreGameplay.SaveGame(false);
		}
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType = -1)
	{
		// The attacker must be present, its race must be listed, and the enemy's element must
		// equal the stored one; e.g. multiplier 1.5 turns 200 into 300. enemyInstance must be
		// non-null here.
		if (attacker != null && Array.IndexOf(_increaseThisRace, attacker.mData.race) != -1 && _increaseWhenAttackingThisElement == enemyInstance.mData.mElement)
		{
			damage *= _multiplier;
		}
	}
	
	/// <summary>
	/// Writes one slot, the stored element, and advances the counter; Load reads it back at the
	/// same position. A null array writes nothing and leaves the counter unchanged.
	/// </summary>
	public override void	Save(int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray != null)
		{
			saveArray[saveArrayCounter++] = _increaseWhenAttackingThisElement;
		}
	}
	
	/// <summary>
	/// Reads the slot unconditionally, so saveArray must be non-null and hold a value at
	/// saveArrayCounter.
	/// </summary>
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_increaseWhenAttackingThisElement = saveArray[saveArrayCounter++];
	}
}


/// <summary>
/// Multiplies damage and sets ignoreElement when both the attack element and the enemy's element
/// are in their lists.
/// </summary>
public class SO_AugmentElementDamage : SkillOutcome
{
	private readonly int[] _increaseThisElement;
	private readonly int[] _increaseWhenAttackingThisElement;
	private float _multiplier { get { return _e_multiplier.Value; } set { _e_multiplier.Value = value; } }
	
	OBDEZA.MFloatParam _e_multiplier = new OBDEZA.MFloatParam();
	
	public SO_AugmentElementDamage(int[] increaseThisElement, int[] increaseWhenAttackingThisElement, float multiplier)
	{
		_increaseThisElement = increaseThisElement;
		_increaseWhenAttackingThisElement = increaseWhenAttackingThisElement;
		_multiplier = multiplier;
	}
	
	protected override void _Activate()
	{
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
	}
	
	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType = -1)
	{
		// e.g. lists {1} and {3} with multiplier 2: an element-1 hit of 150 on an element-3 enemy
		// becomes 300 with ignoreElement set. Any other pairing is left untouched.
		if (attacker != null && Array.IndexOf(_increaseThisElement, element) != -1 && Array.IndexOf(_increaseWhenAttackingThisElement, enemyInstance.mData.mElement) != -1)
		{
			ignoreElement = true;
			damage *= _multiplier;
		}
	}
}

/// <summary>
/// Recolors every matching gem on the board once, on activation. It hooks no events, so _DeActivate
/// has nothing to undo.
/// </summary>
public class SO_ChangePuzzleElement : SkillOutcome
{
	/// <summary>
	/// Source elements as MIntParam; an entry of 0 stands for the caster's element.
	/// </summary>
	private OBDEZA.MIntParam[] _fromElement;
	private int _toElement { get { return _e_toElement.Value; } set { _e_toElement.Value = value; } }
	private bool _changeToLv2 { get { return _e_changeToLv2.Value; } set { _e_changeToLv2.Value = value; } }
	
	OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam(0);
	OBDEZA.MBoolParam _e_changeToLv2 = new OBDEZA.MBoolParam(false);
	
	public SO_ChangePuzzleElement(int fromElement, int toElement, bool changeToLv2 = false)
	{
		_fromElement = new OBDEZA.MIntParam[] {new OBDEZA.MIntParam(fromElement)};
		_toElement = toElement;
		_changeToLv2 = changeToLv2;
	}
	
	public SO_ChangePuzzleElement(int[] fromElement, int toElement, bool changeToLv2 = false)
	{
		_fromElement = OBDEZA.MIntParam.ConvertIntArrayToMIntArray(fromElement);
		_toElement = toElement;
		_changeToLv2 = changeToLv2;
	}

	protected override void _Activate()
	{
		if (!_isValidDelegate()) return;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		
		for (int i = 0; i < _fromElement.Length; i++)
		{
			// The caster's element is written into the stored array entry, so after the first
			// activation that slot stays fixed to it.
			if (_fromElement[i].Value == 0)
			{
				_fromElement[i].Value = _caster.mData.mElement;
			}
		}
		
		// toChangeIndexs is sized to the whole board list, but only the first toChangeCounter
		// slots are filled, and that count is passed along with it.
		OBDEZA.MIntArray mIntArrayPuzzleGemIndex = Puzzle.GetMIntArrayPuzzleGemIndex(true);
		OBDEZA.MIntArray toChangeIndexs = new OBDEZA.MIntArray(mIntArrayPuzzleGemIndex.Length);
		int toChangeCounter = 0;
		for (int i = 0; i < mIntArrayPuzzleGemIndex.Length; i++)
		{
			if (OBDEZA.MIntParam.IndexOfMIntParam(_fromElement, Puzzle.instance.puzzleGems[mIntArrayPuzzleGemIndex[i]].element) != -1)
			{
				toChangeIndexs[toChangeCounter++] = mIntArrayPuzzleGemIndex[i];
			}
		}

		OBDEZA.MIntParam toElement = _e_toElement;

		// A target of 0 likewise stands for the caster's element.
		if (toElement.Value == 0)
		{
			toElement.Value = _caster.mData.mElement;
		}
		
		Puzzle.SkillChangeElement(toChangeIndexs, toElement, _e_changeToLv2, toChangeCounter, 4, true, true, 0, false);
		
		// Saves right after the board change.
		RestoreGameplay.SaveGame(false);
	}

	protected override void _DeActivate()
	{

	}
}

// 本回合结束后将x个指定属性的combo之外的珠子变成指定属性
public class SO_BeforeEndRoundChangeGemElement : SkillOutcome
{
	/// <summary>
	/// Shared by every instance: the candidate board indices for the current round, filled by the
	/// first CountPuzzleGemIndex call. Gems picked by one instance are removed, so later instances
	/// in the same round skip them.
	/// </summary>
	private static List<int> puzzleGemIndex = new List<int>();
	/// <summary>
	/// Set once puzzleGemIndex has been filled this round. It is cleared at the start of each
	/// BeforeEndWholeRoundFuc, so the list is rebuilt next round.
	/// </summary>
	private static bool renewIndex = false;
	
	private int[] _element; // 可以变的属性，例如火心的火、水克的水木火土中任意属性 优先级更高
	/// <summary>
	/// Parallel to _element. Each value indexes one of six buckets, so it must be 0 through 5, and
	/// bucket 5 is drawn from first.
	/// </summary>
	private int[] _order; // 属性变更时的优先级，数字越大越优先
	
	private int _toElement;
	private int _amount; // 如果是0，变为和toElement首个属性相同的数
	private float _reActivePercent;
	private bool _changeLv2;
	/// <summary>
	/// When set, its GetInt() replaces _amount at every round end.
	/// </summary>
	private SkillCondition _getNumCondition;

	public SO_BeforeEndRoundChangeGemElement(int[] element, int[] order, int toElement, int amount, bool changeLv2 = false)
	{
		_element = element;
		_order = order;
		_toElement = toElement;
		_amount = amount;
		_changeLv2 = changeLv2;
	}

	public SO_BeforeEndRoundChangeGemElement(int[] element, int[] order, int toElement, SkillCondition getNumCondition, bool changeLv2 = false)
	{
		_element = element;
		_order = order;
		_toElement = toElement;
		_getNumCondition = getNumCondition;
		_changeLv2 = changeLv2;
	}
	
	protected override void _Activate()
	{
		// The change reads the puzzleGemIndex built by CountPuzzleGemIndex, so that handler must
		// run first in a round; otherwise the previous round's list is used.
		SkillInstance.beforeEndWholeRoundEvent_0 += CountPuzzleGemIndex;
		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFuc;

		if (_getNumCondition != null)
		{
			// The condition is activated for the first level player monster, not for _caster.
			_getNumCondition.Activate(Labyrinth.LevelPlayerMonster[0]);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.beforeEndWholeRoundEvent_0 -= CountPuzzleGemIndex;
		if (_getNumCondition != null)
		{
			_getNumCondition.DeActivate();
		}
		
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFuc;
	}

	/// <summary>
	/// SetAmount and AddAmount are overwritten at the next round end when _getNumCondition is set.
	/// </summary>
	public void SetAmount(int amount)
	{
		_amount = amount;
	}

	public void AddAmount(int value)
	{
		_amount += value;
	}

	/// <summary>
	/// Returns row-major indices (row * 6 + column) of a rectangle six columns wide, skipping the
	/// top three rows when the board has more than six. Columns form the outer loop, so the order
	/// runs down each column in turn.
	/// </summary>
	private int[] GetPuzzleGemIndex()
	{
		int xMin = 0; // inclusive
		// e.g. vertLineCount 5 gives rows 0–4 and 30 indices; 8 gives rows 3–7, starting at 18,
		// also 30 indices.
		int yMin = Puzzle.vertLineCount > 6 ? 3 : 0; // inclusive
		int yMax = 1000; // exclusive
		int xMax = 6; // exclusive

		// The clamps keep the rectangle within columns 0–6 and rows 0–vertLineCount. When a
		// minimum passes its maximum, they make it empty instead of negative.
		if (xMin < 0)
		{
			xMin = 0;
		}

		if (yMin < 0)
		{
			yMin = 0;
		}

		if (xMax > 6)
		{
			xMax = 6;
		}

		if (yMax > Puzzle.vertLineCount)
		{
			yMax = Puzzle.vertLineCount;
		}

		if (xMin > xMax)
		{
			xMin = xMax;
		}
		
		if (yMin > yMax)
		{
			yMin = yMax;
		}

		int[] returnArray = new int[(xMax - xMin) * (yMax - yMin)];
		int currentIndex = 0;
		for (int i = xMin; i < xMax; i++)
		{
			for (int j = yMin; j < yMax; j++)
			{
				returnArray[currentIndex++] = j * 6 + i;
			}
		}

		return returnArray;
	}

	/// <summary>
	/// Works in two passes: it counts gems flagged cannotBeChangedBySkill, then copies the rest in
	/// order into an array of exact size.
	/// </summary>
	private int[] GetPuzzleGemIndex2()
	{
		int[] returnArray = GetPuzzleGemIndex();

		int unchangeableCount = 0;
		for (int i = 0; i < returnArray.Length; i++)
		{
			if (Puzzle.instance.puzzleGems[returnArray[i]].cannotBeChangedBySkill.isTrue)
			{
				unchangeableCount++;
			}
		}
		
		int[] newArray = new int[returnArray.Length - unchangeableCount];

		unchangeableCount = 0;
		for (int i = 0; i < returnArray.Length; i++)
		{
			if (Puzzle.instance.puzzleGems[returnArray[i]].cannotBeChangedBySkill.isFalse)
			{
				newArray[unchangeableCount++] = returnArray[i];
			}
		}
		
		return newArray;
	}

	/// <summary>
	/// Only the first call in a round rebuilds the shared list; other instances reuse it.
	/// </summary>
	public void CountPuzzleGemIndex()
	{
		if (!renewIndex)
		{
			puzzleGemIndex = GetPuzzleGemIndex2().ToList();
			renewIndex = true;
		}
	}

	/// <summary>
	/// At round end, sorts candidate gems into buckets by _order, then fills _amount from the
	/// highest bucket down, choosing at random within a bucket, and recolors the chosen gems.
	/// </summary>
	private void BeforeEndWholeRoundFuc()
	{
		if (_getNumCondition != null)
		{
			_amount = _getNumCondition.GetInt();
		}

		// Cleared before the early return, so the next round rebuilds the list even when this
		// instance does nothing.
		renewIndex = false;
		// Nothing changes if the player did not move this round, no gems are wanted, or
		// _isValidDelegate fails.
		if (!Puzzle.protectedData.haveMoved || _amount == 0 || !_isValidDelegate()) return;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);

		// A snapshot of the shared list, so the removals below affect other instances but not this
		// loop.
		int[] puzzleGemIndexArray = puzzleGemIndex.ToArray();

		List<int>[] changeIndexList = new List<int>[6];
		for (int i = 0; i < 6; i++)
		{
			changeIndexList[i] = new List<int>();
		}

		List<int> toChangeIndexList = new List<int>();
		
		int newAmount = _amount;
		for (int i = 0; i < puzzleGemIndexArray.Length; i++)
		{
			// Gems whose element is not in _element are never picked.
			int indexOfElement = Array.IndexOf(_element, Puzzle.instance.puzzleGems[puzzleGemIndexArray[i]].element);
			if (indexOfElement != -1)
			{
				changeIndexList[_order[indexOfElement]].Add(puzzleGemIndexArray[i]);
			}
			
			if (_amount == 0 && Puzzle.instance.puzzleGems[puzzleGemIndexArray[i]].element == _toElement)
			{
				newAmount++;
			}
		}

		if (_amount == 0)
		{
			_amount = newAmount;
			newAmount = 0;
		}

		// e.g. _amount 3, with two gems in bucket 5 and four in bucket 3: both bucket-5 gems are
		// taken, then one random gem from bucket 3, and the loop stops at three.
		for (int i = 5; i >= 0; i--)
		{
			if (toChangeIndexList.Count == _amount)
			{
				break;
			}
			
			if (changeIndexList[i].Count != 0)
			{
				// Only the count still missing is requested from this bucket.
				int randAmount = _amount - toChangeIndexList.Count;
				int[] randomArray = RandLib.Shuffle(changeIndexList[i], randAmount, 4); //把珠子随机排序
				for (int j = 0; j < randomArray.Length; j++)
				{
					toChangeIndexList.Add(randomArray[j]);
					puzzleGemIndex.Remove(randomArray[j]); //本轮已经换过的珠子将不会再换
				}
			}
		}

		if (newAmount == 0)
		{
			_amount = 0;
		}
		
		int[] toChangeIndexArray = toChangeIndexList.ToArray();
		
		// The chosen gems go through SkillChangeNotHide, then SkillChangeElement with the number
		// actually chosen. That can be fewer than _amount when the buckets run out.
		Puzzle.SkillChangeNotHide(toChangeIndexArray, false);
		Puzzle.SkillChangeElement(toChangeIndexArray, _toElement, _changeLv2, toChangeIndexList.Count, 4, true, true, 0, false);
	}

}

public class SO_IncreaseAbility_V3 : PlayerMonsterSkillOutcome
{
	/// <summary>
	/// Whether the recover multiplier is applied right now, so MultiplyRecover and
	/// UnMultiplyRecover each act once per pairing.
	/// </summary>
	private bool isRecoverMultiplied;

	private GetPlayersObj _getPlayersObj;

	private OBDEZA.MFloatParam _e_attackRate = new OBDEZA.MFloatParam();
	private float _attackRate { get { return _e_attackRate.Value; } set { _e_attackRate.Value = value; } }
	private float _recoverRate { get { return _e_recoverRate.Value; } set { _e_recoverRate.Value = value; } }

	OBDEZA.MFloatParam _e_recoverRate = new OBDEZA.MFloatParam();
	
	private FloatInterface _floatInterfaceAttack;
	private FloatInterface _floatInterfaceRecover;

	private float _hpRate { get { return _e_hpRate.Value;} set { _e_hpRate.Value = value; } }
	
	private FloatInterface _floatInterfaceHp;
	
	OBDEZA.MFloatParam _e_hpRate = new OBDEZA.MFloatParam();

	// 效果供特质专用
	// 如果设置ID为方便多种程序效果在增益计算时不起叠加作用
	private int _id { get {return _e_id.Value;} set {_e_id.Value = value;} }

	/// <summary>
	/// Shared by all instances: per id, the instances seen so far, plus a parallel flag list saying
	/// whether each one actually applied its effects.
	/// </summary>
	private static Dictionary<int, List<SO_IncreaseAbility_V3>> _noRepeatSO;
	private static Dictionary<int, List<bool>> _noRepeatSO_isActivated;
	
	private SkillCondition _skillcondition;
	/// <summary>
	/// Cap on the condition-scaled attack rate.
	/// </summary>
	private float _maxAttackRate { get {return _e_maxAttackRate.Value;} set{_e_maxAttackRate.Value = value;} }

	OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
	OBDEZA.MFloatParam _e_maxAttackRate = new OBDEZA.MFloatParam();

	/// <summary>
	/// Bounds given to RandLib.Range to pick how many targets get the attack, HP and face-hint
	/// effects; both default to 6.
	/// </summary>
	private int _minNumOfPlayer {get {return _e_minNumOfPlayer.Value;} set{_e_minNumOfPlayer.Value = value;} }
	private int _maxNumOfPlayer { get {return _e_maxNumOfPlayer.Value;} set{_e_maxNumOfPlayer.Value = value;} }
	private bool _displayPlayerFaceHint {get {return _e_displayPlayerFaceHint.Value;} set{_e_displayPlayerFaceHint.Value = value;} }

	OBDEZA.MIntParam _e_minNumOfPlayer = new OBDEZA.MIntParam();
	OBDEZA.MIntParam _e_maxNumOfPlayer = new OBDEZA.MIntParam();
	OBDEZA.MBoolParam _e_displayPlayerFaceHint = new OBDEZA.MBoolParam(false);

	public SO_IncreaseAbility_V3(PlayerMonsterGetType type, int[] args, float attackRate, float recoverRate = 1.0f, float hpRate = 1.0f, GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, bool displayPlayerFaceHint = false, int minNumOfPlayer = 6, int maxNumOfPlayer = 6)
		: base(type, args)
	{
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_hpRate = hpRate;
		_getPlayersObj = getPlayersObj;
		_id = id;
		_numOfTurn = numOfTurn;
		_displayPlayerFaceHint = displayPlayerFaceHint;
		_minNumOfPlayer = minNumOfPlayer;
		_maxNumOfPlayer = maxNumOfPlayer;
	}
	
	/// <summary>
	/// With a condition, the applied attack rate becomes 1 + attackRate × GetInt(), capped at
	/// maxAttackRate.
	/// </summary>
	public SO_IncreaseAbility_V3(PlayerMonsterGetType type, int[] args, SkillCondition skillcondition, float maxAttackRate, float attackRate, float recoverRate = 1.0f, float hpRate = 1.0f, GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, bool displayPlayerFaceHint = false, int minNumOfPlayer = 6, int maxNumOfPlayer = 6)
		: base(type, args)
	{
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_hpRate = hpRate;
		_getPlayersObj = getPlayersObj;
		_id = id;
		_numOfTurn = numOfTurn;
		_skillcondition = skillcondition;
		_maxAttackRate = maxAttackRate;
		_displayPlayerFaceHint = displayPlayerFaceHint;
		_minNumOfPlayer = minNumOfPlayer;
		_maxNumOfPlayer = maxNumOfPlayer;
	}

	/// <summary>
	/// Fixed rates are set to 1.0, so attack and recovery hooks depend only on which interfaces are
	/// non-null.
	/// </summary>
	public SO_IncreaseAbility_V3(PlayerMonsterGetType type, int[] args, FloatInterface floatInterfaceAttack, FloatInterface floatInterfaceRecover = null, FloatInterface floatInterfaceHp = null, GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, bool displayPlayerFaceHint = false, int minNumOfPlayer = 6, int maxNumOfPlayer = 6)
		: base(type, args)
	{
		_floatInterfaceAttack = floatInterfaceAttack;
		_floatInterfaceRecover = floatInterfaceRecover;
		_floatInterfaceHp = floatInterfaceHp;
		_attackRate = 1.0f;
		_recoverRate = 1.0f;
		_hpRate = 1.0f;
		_getPlayersObj = getPlayersObj;
		_id = id;
		_numOfTurn = numOfTurn;
		_displayPlayerFaceHint = displayPlayerFaceHint;
		_minNumOfPlayer = minNumOfPlayer;
		_maxNumOfPlayer = maxNumOfPlayer;
	}
	
	protected override void _Activate()
	{
		if (_floatInterfaceAttack != null)
		{
			_floatInterfaceAttack.Activate(null);
		}

		if (_floatInterfaceRecover != null)
		{
			_floatInterfaceRecover.Activate(null);
		}

		// The HP interface is read once at activation; the attack and recover interfaces are read
		// each time they are used.
		if (_floatInterfaceHp != null)
		{
			_hpRate = _floatInterfaceHp.Value;
		}

		if (_id != -1)
		{
			if (_noRepeatSO == null)
			{
				SkillInstance.exitGameplayEvent += ReInit;
				_noRepeatSO = new Dictionary<int, List<SO_IncreaseAbility_V3>>();
				_noRepeatSO_isActivated = new Dictionary<int, List<bool>>();
			}

			// When the id already exists, a newly seen instance is only queued with false and
			// returns before any effect. An instance already listed is marked as applied and goes
			// on.
			if (_noRepeatSO.ContainsKey(_id))
			{
				int indexOf = _noRepeatSO[_id].IndexOf(this);
				// 每回合会Activate多次
				if (indexOf == -1)
				{
					_noRepeatSO[_id].Add(this);
					_noRepeatSO_isActivated[_id].Add(false);
					return;
				}
				else
				{
					_noRepeatSO_isActivated[_id][indexOf] = true;
				}
			}
			else
			{
				// The first instance for an id is listed as applied and goes on.
				_noRepeatSO.Add(_id, new List<SO_IncreaseAbility_V3>());
				_noRepeatSO[_id].Add(this);
				_noRepeatSO_isActivated.Add(_id, new List<bool>());
				_noRepeatSO_isActivated[_id].Add(true);
			}
		}
		
		if (_getPlayersObj == null) // 类型：英雄默认自身
		{
			Set(_caster);
			SetOri(_caster);
		}
		else
		{
			// Otherwise _getPlayersObj picks the targets, with the caster given to it;
			// oriAvailablePlayerMonsterInstance keeps that full list.
			_getPlayersObj.SetPlayerMonsterInstance(_caster);
			availablePlayerMonsterInstance = _getPlayersObj.Value;
			oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
		}

		List<PlayerMonsterInstance> playerList = new List<PlayerMonsterInstance>();
		for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
		{
			playerList.Add(oriAvailablePlayerMonsterInstance[i]);
		}
		
		List<PlayerMonsterInstance> currentList = new List<PlayerMonsterInstance>();
		// Draws a random count, then picks that many distinct targets at random from the full
		// list, or all of them if the list is shorter. Recovery uses the full list; attack, HP and
		// face hints use this subset.
		int numOfPlayer = RandLib.Range(_minNumOfPlayer, _maxNumOfPlayer, 4);
		while (playerList.Count > 0 && currentList.Count < numOfPlayer)
		{
			int randIndex = RandLib.Range(0, playerList.Count, 4);
			currentList.Add(playerList[randIndex]);
			playerList.RemoveAt(randIndex);
		}

		availablePlayerMonsterInstance = currentList.ToArray();

		for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
		{
			if (_displayPlayerFaceHint)
			{
				SkillInstance.DisplayPlayerFaceHint(availablePlayerMonsterInstance[i], this);
			}
		}

		isRecoverMultiplied = false;
		// The attack hook is added only when the fixed rate differs from 1 or an interface
		// supplies the rate.
		if (_attackRate != 1.0f || _floatInterfaceAttack != null)
		{
			SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		}
		
		if (_recoverRate != 1.0f || _floatInterfaceRecover != null)
		{
			// With dqy null, the recover multiplier is applied once now. Otherwise it is reapplied
			// or removed at every whole-round end, depending on _isValidDelegate.
			if (dqy == null)
			{
				MultiplyRecover();
			}
			else
			{
				SkillInstance.endWholeRoundEvent += UpdateRecoverDuringEndWholeRound;
			}
		}

		if (_hpRate != 1.0f)
		{
			SetHp();
		}
		
		if (_skillcondition != null)
		{
			_skillcondition.Activate(_caster);
		}
	}

	protected override void _DeActivate()
	{
		// 最开始调用也会有一次DeActivate，额，此时(_noRepeatSO == null)
		if (_id != -1 && _noRepeatSO != null && _noRepeatSO.ContainsKey(_id) && _noRepeatSO[_id].Contains(this))
		{
			// The flag is read before removal because the two lists are parallel and share
			// indexes.
			int indexOf = _noRepeatSO[_id].IndexOf(this);
			bool currentStatu = _noRepeatSO_isActivated[_id][indexOf];
			
			_noRepeatSO[_id].Remove(this);
			_noRepeatSO_isActivated[_id].RemoveAt(indexOf);
			
			// _Activate时没有真正activate
			if (!currentStatu)
			{
				return;
			}

			// An instance that had applied hands over to the first waiting one for the id by
			// calling its _Activate, which marks and applies it. With none left, the shared
			// registry is cleared.
			if (_noRepeatSO[_id].Count > 0)
			{
				_noRepeatSO[_id][0]._Activate();
			}
			else
			{
				bool skipEnd = false;
				ReInit(ref skipEnd);
			}
		}

		// The cleanup below runs whether or not these hooks were added. Removing a handler that is
		// not subscribed does nothing, and so does UnMultiplyRecover while the flag is off.
		if (_floatInterfaceAttack != null)
		{
			_floatInterfaceAttack.DeActivate();
		}

		if (_floatInterfaceRecover != null)
		{
			_floatInterfaceRecover.DeActivate();
		}
		
		if (_skillcondition != null)
		{
			_skillcondition.DeActivate();
		}
		
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		UnMultiplyRecover();
		SkillInstance.endWholeRoundEvent -= UpdateRecoverDuringEndWholeRound;

		for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
		{
			if (_displayPlayerFaceHint)
			{
				SkillInstance.UnDisplayPlayerFaceHint(availablePlayerMonsterInstance[i], this);
			}
			availablePlayerMonsterInstance[i].mData.mHPMultiplierManager.Remove(this);
		}
	}

	/// <summary>
	/// Passes this outcome along with each target's HP multiplier, so Remove(this) in _DeActivate
	/// can take it back.
	/// </summary>
	private void SetHp()
	{
		for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
		{
			availablePlayerMonsterInstance[i].mData.mHPMultiplierManager.Multiply(_hpRate, this);
		}
	}

	private void PerformPlayerAttackFunc()
	{
		if (!_isValidDelegate()) return;
		
		bool toCast = false;
		
		if (_floatInterfaceAttack != null)
		{
			_attackRate = _floatInterfaceAttack.Value;
		}
		
		for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
		{
			// A zero rate blocks the target's attack this round and zeroes its aim power, so the
			// multiply branch below skips it.
			if (_attackRate == 0)
			{
				availablePlayerMonsterInstance[i].blockAttackThisRound = true;
				availablePlayerMonsterInstance[i].mData.mAimPower = 0;

				availablePlayerMonsterInstance[i].JumpDigital();

				toCast = true;
			}

			// Only targets with aim power above 0.1 are scaled.
			if (availablePlayerMonsterInstance[i].mData.mAimPower > 0.1f) 
			{
				float finalAttackRate = _attackRate;

				if (_skillcondition != null)
				{
					
					// e.g. rate 0.2 and GetInt() 3 give 1.6; with _maxAttackRate 1.5 the result is
					// 1.5.
					finalAttackRate = 1.0f + _attackRate*_skillcondition.GetInt();
					finalAttackRate = finalAttackRate > _maxAttackRate ? _maxAttackRate : finalAttackRate;
				}
				
				availablePlayerMonsterInstance[i].mData.mAimPower *= finalAttackRate;
				availablePlayerMonsterInstance[i].JumpDigital();

				toCast = true;
			}
		}

		// When any target changed, the player attack is delayed. For a passive skill with a
		// caster, the sound also plays and the caster uses its passive.
		if (toCast)
		{
			Labyrinth.delayPlayerAttack = true;
			if (_isPassiveSkill && _caster != null)
			{
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
				_caster.UsePassiveSkill();
			}
		}
	}

	private void UpdateRecoverDuringEndWholeRound()
	{
		if (_isValidDelegate())
		{
			MultiplyRecover();
		}
		else
		{
			UnMultiplyRecover();
		}
	}

	/// <summary>
	/// Applies the rate to every monster in the full list, at most once until UnMultiplyRecover
	/// runs.
	/// </summary>
	private void MultiplyRecover()
	{
		if (_floatInterfaceRecover != null)
		{
			_recoverRate = _floatInterfaceRecover.Value;
		}

		if (!isRecoverMultiplied)
		{
			for(int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
			{
				// A zero rate sets an absolute recover value through mRecoverManager instead of
				// multiplying, since the undo divides by _recoverRate and cannot divide by zero.
				if(_recoverRate == 0)
				{
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverManager.SetAbs(0, 0, this);
				}
				else
				{
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverMultiplier *= _recoverRate;
				}
			}

			isRecoverMultiplied = true;
		}
	}

	/// <summary>
	/// Reverses MultiplyRecover using the current _recoverRate: divides back, or removes the
	/// absolute entry for a zero rate.
	/// </summary>
	private void UnMultiplyRecover()
	{
		if (isRecoverMultiplied)
		{
			for(int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
			{
				if(_recoverRate == 0)
				{
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverManager.Remove(this);
				}
				else
				{
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverMultiplier /= _recoverRate;
				}
			}

			isRecoverMultiplied = false;
		}
	}
	
	/// <summary>
	/// Drops both shared dictionaries, so the next activation with an id rebuilds them and
	/// subscribes to exitGameplayEvent again.
	/// </summary>
	private void ReInit(ref bool skipEnd)
	{
		SkillInstance.exitGameplayEvent -= ReInit;

		if (_noRepeatSO != null)
		{
			_noRepeatSO.Clear();
			_noRepeatSO = null;
		}

		if (_noRepeatSO_isActivated != null)
		{
			_noRepeatSO_isActivated.Clear();
			_noRepeatSO_isActivated = null;
		}
	}
	
	/// <summary>
	/// Layout is the target count, then each target's arrayIndex; e.g. targets at indexes 0 and 3
	/// write 2, 0, 3 and advance the counter by 3. A null target array writes just 0.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		int numFriends = 0;
		if (availablePlayerMonsterInstance != null)
		{
			numFriends = availablePlayerMonsterInstance.Length;
		}
		
		saveArray[saveArrayCounter++] = numFriends;

		for (int i = 0; i < numFriends; i++)
		{
			saveArray[saveArrayCounter++] = availablePlayerMonsterInstance[i].arrayIndex;
		}
	}

	/// <summary>
	/// Rebuilds targets from Labyrinth.LevelPlayerMonster by saved index. A count of 0 reads one
	/// slot and leaves the current array as it is.
	/// </summary>
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		int numFriends = saveArray[saveArrayCounter++];
		if (numFriends > 0)
		{
			availablePlayerMonsterInstance = new PlayerMonsterInstance[numFriends];
			for (int i = 0; i < numFriends; i++)
			{
				availablePlayerMonsterInstance[i] = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
			}
		}
	}
}
