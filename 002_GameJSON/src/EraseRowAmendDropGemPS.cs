/*
 * Passive skill that records, from each erased combo, the yPos values at which at least
 * _numPerLine gems of an allowed element were erased. Before the refill drop, it moves gems of the
 * target element into cells above a height threshold at those positions. The first matching combo
 * hooks EventCalledBeforeNewGemMoveDownFunc. In the first detection phase, that handler hooks the
 * attack boost and damage scaling and applies the recover and HP multipliers. StartDropGemFunc
 * performs the gem swaps and ends the first phase, and EndWholeRoundFunc unhooks the round's
 * handlers and undoes the recover multiplier.
 */
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;

public class EraseRowAmendDropGemPS : PassiveSkill2
{
    private bool _isHaveSameGroupID;

	protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
	protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;
	
    private bool _isDuringFirstDetect = true;

    private MIntParam _e_id = new MIntParam();

    private MIntParam _e_numPerLine = new MIntParam();
    private MIntParam _e_dropElement = new MIntParam();
    private MFloatParam _e_attackRate = new MFloatParam();
    private MFloatParam _e_recoverRate = new MFloatParam();
    private MFloatParam _e_hpRate = new MFloatParam();
    private MIntParam[] _eraseElement;
    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;

    private bool isRecoverMultiplied;

    private PlayerMonsterGetType _type;
    private int[] _args;
    private PlayerMonsterInstance _playerMonsterInstance;

    private readonly float _damagePercentWhenDefence;
    private bool _isAmend1stBottomGem = true;
    private List<int> _columnIndices = new List<int>();

    /// <summary>
    /// Defaults of 1 for the damage, attack, recover and HP rates leave those effects off. The
    /// handlers that apply them either check for a value other than 1 or multiply by it.
    /// </summary>
    public EraseRowAmendDropGemPS(int id, int[] eraseElement, int toElement, PlayerMonsterGetType type, int[] args, float damagePercentWhenDefence = 1f, float attackRate = 1, float recoverRate = 1, float hpRate = 1, int numPerLine = 4, bool isCountFirstDetect = true, bool isCountDropCombo = false)
    {
        _id = id;
        _type = type;
        _damagePercentWhenDefence = damagePercentWhenDefence;
        _args = args;
        // A null or empty element list falls back to the element values 1 through 6.
        if (eraseElement == null || eraseElement.Length == 0) {
            eraseElement = new[] { 1, 2, 3, 4, 5, 6 };
        }
        _eraseElement = new MIntParam[eraseElement.Length];
        for (var i = 0; i < _eraseElement.Length; i++)
        {
            _eraseElement[i] = new MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }
        _toElement = toElement;
		
        _attackRate = attackRate;
        _recoverRate = recoverRate;
        _hpRate = hpRate;
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
        groupId = GroupId.EraseLinearAmendDropGemPS;
    }

    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }

    private int _numPerLine
    {
        get { return _e_numPerLine.Value; }
        set { _e_numPerLine.Value = value; }
    }

    private int _toElement
    {
        get { return _e_dropElement.Value; }
        set { _e_dropElement.Value = value; }
    }
    private float _attackRate
    {
        get { return _e_attackRate.Value; }
        set { _e_attackRate.Value = value; }
    }
    private float _recoverRate
    {
        get { return _e_recoverRate.Value; }
        set { _e_recoverRate.Value = value; }
    }
    private float _hpRate
    {
        get { return _e_hpRate.Value; }
        set { _e_hpRate.Value = value; }
    }

    protected void Set(PlayerMonsterInstance playerMonsterInstance)
    {
        GetPlayersOption option = GetPlayersOption.None;
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, option);
    }
    protected void SetOri(PlayerMonsterInstance playerMonsterInstance)
    {
        GetPlayersOption option = GetPlayersOption.None;
        oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, option);
    }
        
    public override void Activate(PlayerMonsterInstance caster)
    {
        _playerMonsterInstance = caster;

        Set(caster);
        SetOri(caster);

        // When a matching group skill is found and the caster is the leader, _isAmend1stBottomGem
        // is cleared. StartDropGemFunc then targets the cell 6 indices less than the first cell
        // found above the threshold.
        if (isHaveSameGroupId(_playerMonsterInstance, this)) {
            _isHaveSameGroupID = true;
            if (_playerMonsterInstance == Labyrinth.playerLeader) {
                _isAmend1stBottomGem = false;
            }
        }

        // Only combo detection and phase tracking are hooked here; the attack and damage handlers
        // are hooked later by EventCalledBeforeNewGemMoveDownFunc.
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    private void UpdateRecoverDuringEndWholeRound() {
        MultiplyRecover();
    }

    /// <summary>列を消す?
    /// </summary>
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent,
        ref float additonalPercentToMagnitude)
    {
        // A combo counts before StartDropGemFunc runs only with _isCountFirstDetect, and after it
        // only with _isCountDropCombo.
        var countsCombo = false;
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
            {
                countsCombo = true;
            }
        }
        else if (_isCountDropCombo)
        {
            countsCombo = true;
        }
        if (countsCombo)
        {
            var isEraseElement = false;
            for (var i = 0; i < _eraseElement.Length; i++)
            {
                if (element == _eraseElement[i].Value)
                {
                    isEraseElement = true;
                    break;
                }
            }
            if (isEraseElement)
            {
                // Subscribes on a matching combo; any earlier subscription is removed first so the
                // handler is held once until EndWholeRoundFunc.
                SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
                SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc; 
                var dictionary = new Dictionary<int, int>();
                // Tallies erased gems per yPos up to the first null entry. For example, five gems
                // at yPos 1 with _numPerLine 4 record 1 in _columnIndices.
                for (var j = 0; j < eatenGem.Length; j++)
                {
                    if (eatenGem[j] == null) break;

                    var yPos = eatenGem[j].yPos;
                    if (dictionary.ContainsKey(yPos))
                    {
                        dictionary[yPos]++;
                    }
                    else
                    {
                        dictionary.Add(yPos, 1);
                    }
                }
                foreach (var yPos in dictionary.Keys)
                {
                    if (dictionary[yPos] >= _numPerLine && !_columnIndices.Contains(yPos))
                    {
                        _columnIndices.Add(yPos);
                    }
                }
                dictionary.Clear();
                dictionary = null;
            }
        }
    }

    private void EventCalledBeforeNewGemMoveDownFunc()
    {
        // Acts only in the first detection phase. Removing before adding keeps a single
        // subscription of each handler however many times this runs in a round.
        if (_isDuringFirstDetect)
        {
            if (_attackRate != 1f)
            {
                SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
                SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
            }
            SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
            SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
            // MultiplyRecover guards itself with isRecoverMultiplied, so repeated calls apply the
            // multiplier once until UnMultiplyRecover runs.
            if (_recoverRate != 1f)
            {
                MultiplyRecover();
            }
            if (_hpRate != 1f)
            {
                SetHp();
            }
        }
        else
        {
        }	
    }

    /// <summary>ダメージに計算?か
    /// </summary>
    private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
        int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Flagged damage bypasses this reduction; otherwise enemy damage is scaled. For example,
        // 1000 with 0.7 becomes 700.
        if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
        {
            return;
        }
        if (enemyInstance.mData != null)
        {
            damage *= _damagePercentWhenDefence;
        }
    }

    private void PerformPlayerAttackFunc()
    {
        var b = false;
        for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Only monsters whose race matches _args and whose aim power is above 0.1 are
            // multiplied; e.g. 800 with _attackRate 2 becomes 1600.
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_args) && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower =
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _attackRate;
            }
            Labyrinth.LevelPlayerMonster[i].JumpDigital();
        }
        b = true;
    }

    private void MultiplyRecover() {
		// A rate of 0 is applied as an absolute zero through the recover manager, because a
		// multiplier of 0 could not be restored by the division in UnMultiplyRecover. Example:
		// multiplier 1 with rate 1.5 becomes 1.5, and UnMultiplyRecover divides it back to 1.
		if (!isRecoverMultiplied) {
			for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
			{
				if(_recoverRate == 0f)
				{
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverManager.SetAbs(0f,0,this);
				}
				else
				{
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverMultiplier *= _recoverRate;
				}
			}
			isRecoverMultiplied = true;
		}
    }

    private void UnMultiplyRecover() {
		// Undoes MultiplyRecover once. For a rate of 0 it removes this skill's absolute entry;
		// otherwise it divides by the same rate.
		if (isRecoverMultiplied) {
			for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
			{
				if(_recoverRate == 0f)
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

    private void SetHp() {
        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++) {
			availablePlayerMonsterInstance[i].mData.mHPMultiplierManager.Multiply(_hpRate, this);
		}
    }

    /// <summary>StartDropGem呼び出し時?処理
    /// </summary>
    private void StartDropGemFunc()
    {
        // Ends the first detection phase, then reassigns gems before they drop if any position was
        // recorded.
        _isDuringFirstDetect = false;
        if (_columnIndices.Count > 0)
        {
            var sourceGems = new List<PuzzleGem>();
            var isAboveThreshold = new bool[Puzzle.numOfPuzzleGem];
            // Cells above this y are the ones scanned for swaps. For example, with 5 vertical
            // lines the threshold is -2.8, and each extra line raises it by puzzleWorldWidth.
            var thresholdY = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;//GameOperation1の5つ目の高さ
            for (var i = 0; i < Puzzle.numOfPuzzleGem; i++)
            {
                var gem = Puzzle.instance.puzzleGems[i];
                if (gem.myT.position.y > thresholdY)
                {
                    if (gem.element == _toElement)
                    {
                        sourceGems.Add(gem);
                    }
                    // isAboveThreshold marks the cells above the threshold; sourceGems holds those already of the
                    // target element, to be used as swap sources.
                    isAboveThreshold[i] = true;
                }
                gem = null;
            }
            // With no target-element gem above the threshold there is nothing to swap in. The
            // skill is then not marked as used, and the recorded positions stay.
            if (sourceGems.Count == 0)
            {
                sourceGems = null;
                return;
            }
            _playerMonsterInstance.UsePassiveSkill();
            // Each recorded index is used as the offset within a 6-wide row. This pass finds the
            // first cell above the threshold at that offset, scanning from the highest index
            // downward. It then withdraws the gem 6 indices less from the swap sources, so the
            // second pass cannot take it away.
            if (_isAmend1stBottomGem && _isHaveSameGroupID)
            {
                for (var j = 0; j < _columnIndices.Count; j++)
                {
                    for (var k = 0; k < Puzzle.vertLineCount; k++)
                    {
                        // Example: with 5 vertical lines and offset 2, k = 0, 1, 2 give indices
                        // 26, 20, 14.
                        var gemIndex = (Puzzle.vertLineCount - 1 - k) * 6 + _columnIndices[j];
                        if (!IsGemIndexValid(gemIndex))
                        {
                            break;
                        }
                        if (isAboveThreshold[gemIndex])
                        {
                            gemIndex -= 6;
                            if (IsGemIndexValid(gemIndex))
                            {
                                var item = Puzzle.instance.puzzleGems[gemIndex];
                                if (sourceGems.Contains(item))
                                {
                                    sourceGems.Remove(item);
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // For each recorded offset, the target is the first flagged cell, or the cell 6
            // indices less when _isAmend1stBottomGem is false. The break limits each offset to one
            // changed cell.
            for (var l = 0; l < _columnIndices.Count; l++)
            {
                for (var m = 0; m < Puzzle.vertLineCount; m++)
                {
                    var gemIndex = (Puzzle.vertLineCount - 1 - m) * 6 + _columnIndices[l];
                    if (!IsGemIndexValid(gemIndex))
                    {
                        break;
                    }
                    if (isAboveThreshold[gemIndex])
                    {
                        if (!_isAmend1stBottomGem)
                        {
                            gemIndex -= 6;
                        }
                        if (IsGemIndexValid(gemIndex))
                        {
                            var targetGem = Puzzle.instance.puzzleGems[gemIndex];
                            // A target already of the target element is removed from the sources,
                            // so a later offset cannot swap it out. Otherwise it trades element
                            // and level with one randomly chosen source, which is then used up.
                            if (targetGem.element != _toElement)
                            {
                                var pickCount = 1;
                                var shuffled = RandLib.Shuffle(sourceGems, pickCount);
                                if (shuffled.Length == pickCount)
                                {
                                    var sourceGem = shuffled[0];
                                    sourceGems.Remove(sourceGem);
                                    ExchangeDropGemElementAndLv(targetGem, sourceGem);
                                    sourceGem = null;
                                }
                                shuffled = null;
                            }
                            else
                            {
                                sourceGems.Remove(targetGem);
                            }
                            targetGem = null;
                        }
                        break;
                    }
                }
            }
            sourceGems.Clear();
            sourceGems = null;
            // Clearing here means each set of recorded positions drives one round of swaps.
            _columnIndices.Clear();
        }
    }

    private void EndWholeRoundFunc()
    {
        // Phase and recorded positions reset only after the player moved gems. Unhooking the
        // handlers and restoring the recover multiplier happen on every call.
        if (Puzzle.protectedData.haveMoved)
        {
            _isDuringFirstDetect = true;
            _columnIndices.Clear();
        }
        
        SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
        UnMultiplyRecover();
    }

    /// <summary>タトの入?判定
    /// </summary>
    private bool IsGemIndexValid(int index)
    {
        // Bounds check for computed indices, including the step of -6 from a cell near index 0.
        return index >= 0 && index < Puzzle.numOfPuzzleGem;
    }

    /// <summary>ドロ?のエレメともに入?る
    /// </summary>
    private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
        // Swaps element and level between the two gems and refreshes both visuals, leaving the gem
        // objects in their places.
        var element = puzzleGem1.element;
        var gemLv = puzzleGem1.gemLv;
        puzzleGem1.element = puzzleGem2.element;
        puzzleGem1.gemLv = puzzleGem2.gemLv;
        puzzleGem2.element = element;
        puzzleGem2.gemLv = gemLv;
        puzzleGem1.UpdateAppearance();
        puzzleGem2.UpdateAppearance();
    }
}
