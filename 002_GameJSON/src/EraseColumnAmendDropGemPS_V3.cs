/*
 * Passive skill that watches each erased combo, counts its gems per xPos, and records every
 * position where at least _numPerLine gems of an allowed element were erased. While any position
 * is recorded, the chosen team monsters have their aim power multiplied by _eraseAttackRate on
 * attack, and incoming enemy damage is scaled by _damagePercentWhenDefence. StartDropGemFunc ends
 * the first detection phase, so later cascade combos count only when configured. EndWholeRoundFunc
 * resets the recorded positions after a round in which the player moved gems. Skill id 1289 builds
 * its target monsters from the columns of the erased gems instead of from _type and _args.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBDEZA;
using UnityEngine;

public class EraseColumnAmendDropGemPS_V3 : PassiveSkill2
{
    private MIntParam _e_id = new MIntParam();

    private MIntParam _e_numPerLine = new MIntParam();
    private MIntParam _e_dropElement = new MIntParam();
    private MFloatParam _e_attackRate = new MFloatParam();
    private MFloatParam _e_recoverRate = new MFloatParam();
    private MFloatParam _e_hpRate = new MFloatParam();
    private MFloatParam _e_eraseAttackRate = new MFloatParam();
    private MIntParam[] _eraseElement;
    private bool _isHaveSameGroupID;
    private bool isRecoverMultiplied;
    private PlayerMonsterGetType _type;
    private int[] _args;
    private PlayerMonsterInstance _playerMonsterInstance;

	protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
	protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;
    private bool _isDuringFirstDetect = true;
    private readonly bool _isCountFirstDetect;
    private readonly float _damagePercentWhenDefence;
    private bool _isAmend1stBottomGem = true;
    private List<int> _columnIndices = new List<int>();
    private readonly bool _isCountDropCombo;
    private SkillCondition _skillCondition;
    private bool _erasedGemMustHaveSameElementAsColumnMonster;

    /// <summary>
    /// An optional SkillCondition gates the combo, attack, damage and drop handlers.
    /// eraseAttackrate defaults to -1, which keeps PerformPlayerAttackFunc from boosting anything
    /// because it requires a positive rate.
    /// </summary>
    public EraseColumnAmendDropGemPS_V3(int id, int[] eraseElement, PlayerMonsterGetType type, int[] args, float damagePercentWhenDefence,
        float attackRate, float recoverRate, float hpRate, int numPerLine = 4, bool isCountFirstDetect = true, bool isCountDropCombo = false, float eraseAttackrate = -1f, SkillCondition skillCondition = null, bool erasedGemMustHaveSameElementAsColumnMonster = false)
    {
        _erasedGemMustHaveSameElementAsColumnMonster = erasedGemMustHaveSameElementAsColumnMonster;
        _skillCondition = skillCondition;
        _id = id;
        _type = type;
        _damagePercentWhenDefence = damagePercentWhenDefence;
        _eraseAttackRate = eraseAttackrate;
        _args = args;

        // A null or empty element list falls back to the element values 1 through 6, so a combo of
        // any of those values is counted.
        if (eraseElement == null || eraseElement.Length == 0) {
            eraseElement = new[] { 1, 2, 3, 4, 5, 6 };
        }
        _eraseElement = new MIntParam[eraseElement.Length];
        for (var i = 0; i < _eraseElement.Length; i++)
        {
            _eraseElement[i] = new MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }
		
        _attackRate = attackRate;
        _recoverRate = recoverRate;
        _hpRate = hpRate;
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
        // Uses the same group id as EraseRowAmendDropGemPS.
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
    private float _eraseAttackRate
    {
        get { return _e_eraseAttackRate.Value; }
        set { _e_eraseAttackRate.Value = value; }
    }
    /// <summary>
    /// Resolves the monsters boosted on attack from _type and _args relative to the given monster.
    /// SetOri fills the second array with the same call.
    /// </summary>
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
        // The condition is activated before any handler is hooked, because the handlers check
        // IsValid on it.
        if (_skillCondition != null)
        {
            _skillCondition.Activate(caster);
        }
        _playerMonsterInstance = caster;
        Set(caster);
        SetOri(caster);
        if (isHaveSameGroupId(_playerMonsterInstance, this)) {
            _isHaveSameGroupID = true;
            if (_playerMonsterInstance == Labyrinth.playerLeader) {
                _isAmend1stBottomGem = false;
            }
        }
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        // For id 1289 the type-based targets are discarded. EatComboFunc then adds the monster of
        // each erased gem's column, and EndWholeRoundFunc empties the lists again.
        if (_id == 1289) {
            availablePlayerMonsterInstance = new PlayerMonsterInstance[0];
            oriAvailablePlayerMonsterInstance = new PlayerMonsterInstance[0];
        }
    }

    private void UpdateRecoverDuringEndWholeRound() {
        MultiplyRecover();
    }

    /// <summary>将?消去情[を判定
    /// </summary>
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent,
        ref float additonalPercentToMagnitude)
    {
        // Runs for every erased combo. A combo counts during the first detection phase (before
        // StartDropGemFunc) only when _isCountFirstDetect is set, and after it only when
        // _isCountDropCombo is set.
        if (_skillCondition != null && !_skillCondition.IsValid())
        {
            return;
        }
        var countsCombo = false;
        if (_isDuringFirstDetect) {
            if (_isCountFirstDetect) {
                countsCombo = true;
            }
        }
        else if (_isCountDropCombo) {
            countsCombo = true;
        }
        if (countsCombo) {
            var isEraseElement = false;
            // Linear scan; the combo is ignored unless its element is one of the allowed values.
            for (var i = 0; i < _eraseElement.Length; i++) {
                if (element == _eraseElement[i].Value) {
                    isEraseElement = true;
                    break;
                }
            }
            if (isEraseElement) {
                var dictionary = new Dictionary<int, int>();
                // Tallies erased gems per xPos. For example, gems at xPos 2,2,2,2,3 give {2:4,
                // 3:1}, and with _numPerLine 4 only position 2 is recorded below.
                for (var j = 0; j < eatenGem.Length; j++) {
                    // The gem array is read only up to its first null entry.
                    if (eatenGem[j] == null) {
                        break;
                    }
                    var xPos = eatenGem[j].xPos;

                    // When this option is set, a gem is left out of the tally unless some monster
                    // whose _team equals the gem's colIndex has the gem's element.
                    if (_erasedGemMustHaveSameElementAsColumnMonster && (Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex) == null || Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex && m.mData.mElement == eatenGem[j].element) == null)) continue;
                    // For id 1289, the monster on the gem's column is appended to both target
                    // arrays unless it is already present. The arrays therefore grow across combos
                    // until the round ends.
                    if (_id == 1289) {
                        var tempList = new List<PlayerMonsterInstance>();
                        for (int u = 0; u < availablePlayerMonsterInstance.Length; u++)
                        {
                            tempList.Add(availablePlayerMonsterInstance[u]);
                        }
                        if (Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex) != null && !tempList.Contains(Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex))) {
                            tempList.Add(Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex));
                        }
                        availablePlayerMonsterInstance = tempList.ToArray();

                        var tempList2 = new List<PlayerMonsterInstance>();
                        for (int u = 0;  u < oriAvailablePlayerMonsterInstance.Length;  u++)
                        {
                            tempList2.Add(oriAvailablePlayerMonsterInstance[u]);
                        }
                        if (Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex) != null && !tempList2.Contains(Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex))) {
                            tempList2.Add(Labyrinth.LevelPlayerMonster.FirstOrDefault(m => m != null && m._team == eatenGem[j].colIndex));
                        }
                        oriAvailablePlayerMonsterInstance = tempList2.ToArray();
                    }

                    if (dictionary.ContainsKey(xPos)) {
                        dictionary[xPos]++;
                    }
                    else {
                        dictionary.Add(xPos, 1);
                    }
                }
                // A position already recorded this round is not added again. For id 1289, the rate
                // is set to 3 when a position is first recorded and to 3.5 when an already
                // recorded position reaches the count again.
                foreach (var xPos in dictionary.Keys) {
                    if (dictionary[xPos] >= _numPerLine) {
                        if (!_columnIndices.Contains(xPos)) {
                            _columnIndices.Add(xPos);
                            if (_id == 1289) {
                                _eraseAttackRate = 3f;
                            }
                        } else {
                            if (_id == 1289) {
                                _eraseAttackRate = 3.5f;
                            }
                        }
                    }
                }
                dictionary.Clear();
                dictionary = null;
            }
        }
    }

    /// <summary>
    /// Boosts only while a positive rate is set and some position was recorded. For example, aim
    /// power 1000 with _eraseAttackRate 3 becomes 3000; monsters at or below 0.1 aim power are left
    /// alone.
    /// </summary>
    private void PerformPlayerAttackFunc() {
        if (_skillCondition != null && !_skillCondition.IsValid())
        {
            return;
        }
        if (_eraseAttackRate > 0 && _columnIndices.Count > 0) {
			for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
            {
				if (availablePlayerMonsterInstance[i].mData.mAimPower > 0.1f) {
					var factor = _eraseAttackRate;

					availablePlayerMonsterInstance [i].mData.mAimPower *= factor;
					availablePlayerMonsterInstance [i].JumpDigital ();
				}
			}
		}
    }
    private void MultiplyRecover() {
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
		if (isRecoverMultiplied) {
			for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
			{
				if(_recoverRate==0f)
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

    /// <summary>StartDropGem?呼び出し
    /// </summary>
    private void StartDropGemFunc() {
        // Marks the start of gem dropping, so combos detected from here on are cascade combos.
        // While the condition is invalid, the flag keeps its value.
        if (_skillCondition != null && !_skillCondition.IsValid())
        {
            return;
        }
        _isDuringFirstDetect = false;
    }

    /// <summary>
    /// Resets only after a round in which gems were moved, which restores first-detection counting
    /// and forgets the recorded positions; otherwise the state carries into the next round.
    /// </summary>
    private void EndWholeRoundFunc() {
        if (Puzzle.protectedData.haveMoved) {
            _isDuringFirstDetect = true;
            _columnIndices.Clear();

            if (_id == 1289) {
                Debug.Log("EndWholeRoundFunc EndWholeRoundFunc");
                availablePlayerMonsterInstance = new PlayerMonsterInstance[0];
                oriAvailablePlayerMonsterInstance = new PlayerMonsterInstance[0];
            }
        }
    }

    /// <summary>ダメージに計算?か
    /// </summary>
    private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
        int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
        {
        // Scales incoming damage while a position is recorded. Test calculations, enemies with no
        // data and damage flagged to ignore passive reductions are skipped. For example, 2000 with
        // 0.5 becomes 1000.
        if (_skillCondition != null && !_skillCondition.IsValid())
        {
            return;
        }
        if (enemyInstance.mData != null && !isTesting && _columnIndices.Count > 0) {
            if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage)) {
                return;
            }
            damage *= _damagePercentWhenDefence;
        }
    }

    /// <summary>ドロッ?判定
    /// </summary>
    private bool IsGemIndexValid(int index)
    {
        return index >= 0 && index < Puzzle.numOfPuzzleGem;
    }

    /// <summary>ドロ?の入れ</summary>
    private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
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
