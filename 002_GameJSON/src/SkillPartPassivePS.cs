/*
 * Six party skills derive from PartySkill, and each overrides _Activate and DeActivate. Two of
 * them raise the attack, recover and HP of chosen team members. One swaps the puzzle's drop chance
 * array through a pair of callbacks given to Puzzle. The other three subscribe to SkillInstance's
 * static events to count combos and scale attack power, to react to a four-gem match, or to add
 * extra attacks. Numeric settings are read and written through the Value of OBDEZA.MFloatParam or
 * MIntParam fields, behind private properties.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Gives each targeted member a flat bonus equal to its original stat times (percent - 1). For
/// example, _attackPercent 1.5 with mOriAttack 200 adds 100 to the attack manager, and a percent of
/// 1 adds nothing. DeActivate is empty, so nothing done here is taken back by this class.
/// </summary>
public class AddIDAbilityTeamSkillLocal : PartySkill
{
    /// <summary>
    /// When set, its Value replaces the list built from _cardIDs.
    /// </summary>
    private readonly GetPlayersObj _getPlayersObj;

    /// <summary>
    /// All three percents start at 1, the value that adds no bonus.
    /// </summary>
    OBDEZA.MFloatParam _e_attackPercent = new OBDEZA.MFloatParam(1);
    OBDEZA.MFloatParam _e_recoverPercent = new OBDEZA.MFloatParam(1);
    OBDEZA.MFloatParam _e_hpPercent = new OBDEZA.MFloatParam(1);
    public AddIDAbilityTeamSkillLocal(float _attackPercent, float _recoverPercent,
        float _hpPercent, GetPlayersObj getPlayersObj = null)
    {
        _limitedTimeSkill = true;
        
        this._attackPercent = _attackPercent;
        this._recoverPercent = _recoverPercent;
        this._hpPercent = _hpPercent;

        this._getPlayersObj = getPlayersObj;
    }

    float _attackPercent { get { return _e_attackPercent.Value; } set {_e_attackPercent.Value = value; } }
    float _recoverPercent { get { return _e_recoverPercent.Value; } set {_e_recoverPercent.Value = value; } }
    float _hpPercent { get { return _e_hpPercent.Value; } set {_e_hpPercent.Value = value; } }

    protected override void _Activate()
    {
        // This list is built even when _getPlayersObj is set, and is then discarded.
        PlayerMonsterInstance[] validPM = GetValidPlayerMonster(_cardIDs);

        if (_getPlayersObj != null)
        {
            validPM = _getPlayersObj.Value;
        }

        // Only monsters in LevelPlayerMonster are changed, so an entry of validPM that is not in
        // the level list is skipped.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Array.IndexOf(validPM, Labyrinth.LevelPlayerMonster[i]) != -1)
            {
                // Attack and recover go through managers with this skill as the owner passed to
                // Add.
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * (_recoverPercent - 1), this);
                Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (_attackPercent - 1), this);
                // HP is added straight to mHP with no owner, unlike the two managed stats.
                Labyrinth.LevelPlayerMonster[i].mData.mHP += Labyrinth.LevelPlayerMonster[i].mData.mOriHP * (_hpPercent - 1);
            }
        }

    }
    public override void DeActivate()
    {
    }
}

/// <summary>
/// Scales the bonus by how many targeted members are in the level. Without an override, the
/// multiplier is base + rate * count; for example, base 1.2, rate 0.1 and 3 members give 1.5, so
/// mOriAttack 200 adds 100. With an override array, the count is used as the index.
/// </summary>
public class AddIDAbilityTeamSkillLocalBasedOnNumOfMember : PartySkill
{
    private readonly GetPlayersObj _getPlayersObj;
    /// <summary>
    /// Optional per-stat tables indexed by member count; when non-null, each one replaces the
    /// base-plus-rate formula for that stat only.
    /// </summary>
    private float[] _overrideAttackPercent;
    private float[] _overrideRecoverPercent;
    private float[] _overrideHpPercent;

    private OBDEZA.MFloatParam _e_attackPercent = new OBDEZA.MFloatParam(1);
    private OBDEZA.MFloatParam _e_recoverPercent = new OBDEZA.MFloatParam(1);
    private OBDEZA.MFloatParam _e_hpPercent = new OBDEZA.MFloatParam(1);
    private OBDEZA.MFloatParam _e_attackRate = new OBDEZA.MFloatParam(1);
    private OBDEZA.MFloatParam _e_recoverRate = new OBDEZA.MFloatParam(1);
    private OBDEZA.MFloatParam _e_hpRate = new OBDEZA.MFloatParam(1);
    
    public AddIDAbilityTeamSkillLocalBasedOnNumOfMember(float baseAttackPercent, float attackRate, 
        float baseRecoverPercent, float recoverRate, float baseHpPercent, float hpRate, 
        GetPlayersObj getPlayersObj = null, float[] overrideAttackPercent = null, 
        float[] overrideRecoverPercent = null, float[] overrideHpPercent = null)
    {
        _limitedTimeSkill = true;

        _attackPercent = baseAttackPercent;
        _recoverPercent = baseRecoverPercent;
        _hpPercent = baseHpPercent;
        _attackRate = attackRate;
        _recoverRate = recoverRate;
        _hpRate = hpRate;
        _overrideAttackPercent = overrideAttackPercent;
        _overrideRecoverPercent = overrideRecoverPercent;
        _overrideHpPercent = overrideHpPercent;

        this._getPlayersObj = getPlayersObj;
    }

    float _attackPercent { get { return _e_attackPercent.Value; } set { _e_attackPercent.Value = value; } }
    float _recoverPercent { get { return _e_recoverPercent.Value; } set { _e_recoverPercent.Value = value; } }
    float _hpPercent { get { return _e_hpPercent.Value; } set { _e_hpPercent.Value = value; } }
    float _attackRate { get { return _e_attackRate.Value; } set { _e_attackRate.Value = value; } }
    float _recoverRate { get { return _e_recoverRate.Value; } set { _e_recoverRate.Value = value; } }
    float _hpRate { get { return _e_hpRate.Value; } set { _e_hpRate.Value = value; } }

    protected override void _Activate()
    {
        PlayerMonsterInstance[] validPM = GetValidPlayerMonster(_cardIDs);

        if (_getPlayersObj != null)
        {
            validPM = _getPlayersObj.Value;

        }

        // The count is taken over level monsters that appear in validPM, not over validPM itself,
        // so duplicates or absent members in validPM do not raise it.
        int numOfSyvoria = Labyrinth.LevelPlayerMonster.Count(m => Array.IndexOf(validPM, m) != -1);

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Array.IndexOf(validPM, Labyrinth.LevelPlayerMonster[i]) != -1)
            {
                // The index is the member count, clamped to the last entry. With [1, 1.1, 1.3] and
                // 5 members, Count 3 <= 5, so Last gives 1.3 and the bonus is 0.3 times the
                // original stat. An empty array makes Last throw.
                if (_overrideRecoverPercent != null)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * 
                        ((_overrideRecoverPercent.Count() <= numOfSyvoria ? _overrideRecoverPercent.Last() : _overrideRecoverPercent[numOfSyvoria]) - 1), this);
                }
                else
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * (_recoverPercent + _recoverRate * numOfSyvoria - 1), this);
                    
                }

                if (_overrideAttackPercent != null)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * 
                        ((_overrideAttackPercent.Count() <= numOfSyvoria ? _overrideAttackPercent.Last() : _overrideAttackPercent[numOfSyvoria]) - 1), this);
                }
                else
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (_attackPercent + _attackRate * numOfSyvoria - 1), this);
                }

                if (_overrideHpPercent != null)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mHP += Labyrinth.LevelPlayerMonster[i].mData.mOriHP * 
                        ((_overrideHpPercent.Count() <= numOfSyvoria ? _overrideHpPercent.Last() : _overrideHpPercent[numOfSyvoria]) - 1);
                }
                else
                {
                    // The same multiplier rule applies here, but the result is added to mHP
                    // directly rather than through a manager.
                    Labyrinth.LevelPlayerMonster[i].mData.mHP += Labyrinth.LevelPlayerMonster[i].mData.mOriHP * (_hpPercent + _hpRate * numOfSyvoria - 1);
                }
            }
        }

    }
    public override void DeActivate()
    {
    }
}

/// <summary>
/// Replaces the drop chance array that Puzzle hands to the callbacks with this skill's own array,
/// and restores a copy of the saved array when Puzzle calls the deactivate callback.
/// </summary>
public class IncreaseChanceOfDrop2ElementPS : PartySkill
{
    private int[] _dropChance;
    /// <summary>
    /// Holds one saved copy, so each activate callback overwrites the previous one and the restore
    /// returns the most recent array.
    /// </summary>
    int[] oriDropArray;

    ChangeDropChanceObject changeDropChanceObject = null;
    
    public IncreaseChanceOfDrop2ElementPS(int[] dropChance)
    {
        _dropChance = dropChance;

    }
    protected override void _Activate()
    {
        // The returned object is kept so that DeActivate can pass the same registration back to
        // Puzzle.
        changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChangeDropChance,
            DeactivateChangeDropChance, 999999);
    }
    public override void DeActivate()
    {
        Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);

    }

    /// <summary>
    /// The col argument is not read by either callback.
    /// </summary>
    private void ActivateChangeDropChance(ref int[] dropChance, int col)
    {
        oriDropArray = (int[])dropChance.Clone();
        // The caller's reference now points at _dropChance itself, not a copy, so any write the
        // caller makes lands in this skill's array.
        dropChance = _dropChance;
    }

    private void DeactivateChangeDropChance(ref int[] dropChance, int col)
    {
        // This needs a prior activate callback; if oriDropArray is still null, Clone throws.
        dropChance = (int[])oriDropArray.Clone();
    }
}

/// <summary>
/// Counts combo events during a round and, when the player attacks, multiplies the aim power of
/// each attacking monster by a factor that grows with combos over the threshold. For example, min
/// 3, base 1.2, step 0.1 and cap 1.5: 5 combos give 1.4, and 8 combos give 1.7, which is capped to
/// 1.5.
/// </summary>
public class comboAddDamagePercentPS : PartySkill
{
    OBDEZA.MIntParam _e_minCombo = new OBDEZA.MIntParam();
    OBDEZA.MFloatParam _e_minDamagePercent = new OBDEZA.MFloatParam();
    OBDEZA.MFloatParam _e_maxDamagePercent = new OBDEZA.MFloatParam();
    OBDEZA.MFloatParam _e_perComboVal = new OBDEZA.MFloatParam();

    /// <summary>
    /// The count is stored as a float and compared against the int threshold.
    /// </summary>
    OBDEZA.MFloatParam _e_comboCount = new OBDEZA.MFloatParam();

    public comboAddDamagePercentPS(
        int minCombo,
        float minDamagePercent,
        float maxDamagePercent,
        float perComboVal)
    {
        _minCombo = minCombo;
        _minDamagePercent = minDamagePercent;
        _maxDamagePercent = maxDamagePercent;
        _perComboVal = perComboVal;
    }

    int _minCombo { get { return _e_minCombo.Value; } set { _e_minCombo.Value = value; } }
    float _minDamagePercent { get { return _e_minDamagePercent.Value; } set { _e_minDamagePercent.Value = value; } }
    float _maxDamagePercent { get { return _e_maxDamagePercent.Value; } set { _e_maxDamagePercent.Value = value; } }
    float _perComboVal { get { return _e_perComboVal.Value; } set { _e_perComboVal.Value = value; } }

    float _comboCount { get { return _e_comboCount.Value; } set { _e_comboCount.Value = value; } }

    protected override void _Activate()
    {
        // Activating twice without a DeActivate in between subscribes each handler twice, so
        // combos would be counted twice.
        SkillInstance.eatComboEvent += EatComboGem;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

    }

    public override void DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboGem;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    void PerformPlayerAttackFunc()
    {

        // Below the threshold the attack is left unchanged.
        if(_comboCount < _minCombo)
        {
            return;
        }


        float damagePercent = _minDamagePercent + (_comboCount - _minCombo) * _perComboVal;
        if(damagePercent > _maxDamagePercent)
        {
            damagePercent = _maxDamagePercent;
        }

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Monsters with aim power at or below 0.1 are skipped, so only monsters already
            // dealing damage get the factor and the digit jump.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * damagePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                // The flag is set once any monster is boosted.
                Labyrinth.delayPlayerAttack = true;
            }
        }


    }

    void EatComboGem(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        _comboCount ++;
    }

    void EndWholeRoundFunc()
    {
        // Resetting here makes the count apply per round.
        _comboCount = 0;
    }
}

/// <summary>
/// When exactly four gems are eaten in one combo and their positions fit a fixed pattern, this
/// forwards the combo to the team monster tied to each column that has not yet reached four eaten
/// gems.
/// </summary>
public class ActiveSkillIf2x2ComboPS : PartySkill
{
    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    bool _firstDetect = true;

    public ActiveSkillIf2x2ComboPS(int element)
    {
        _element = element;
    }
    int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }

    protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboGem;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
    }
    public override void DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboGem;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
    }

    void EatComboGem(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        if (numEaten == 4)
        {
            // minPos starts at 99 and drops to the smallest pos among the non-null gems.
            int minPos = 99;
            int posSum = 0;
            int presentGemCount = 0;
            var cols = new System.Collections.Generic.List<int>();            

            for(int i = 0; i < eatenGem.Length; i++)
            {
                if (eatenGem[i] != null)
                {
                    posSum += eatenGem[i].pos;
                    if(minPos > eatenGem[i].pos)
                    {
                        minPos = eatenGem[i].pos;
                    }
                    // Null entries are not counted, so a combo with missing gems fails the
                    // presentGemCount == numEaten test.
                    presentGemCount++;
                    if(cols.IndexOf(eatenGem[i].colIndex) == -1)
                    {
                        cols.Add(eatenGem[i].colIndex);
                    }
                }
            }

            // The offsets from the smallest position must sum to 14. For example, positions 8, 9,
            // 14 and 15 sum to 46, and 46 - 14 equals 8 * 4, so the test passes.
            if (presentGemCount == numEaten && posSum - 14 == minPos * 4)
            {                
                foreach (var col in cols)
                {
                    // Setting the column to 5 makes this test fail for that column on later calls
                    // until something else lowers the value.
                    if (Puzzle.instance.numEatenInCol[col] < 4)
                    {
                        foreach (var pm in Labyrinth.LevelPlayerMonster)
                        {
                            // The break stops the search at the first monster whose team positions
                            // include the column, so each column is forwarded at most once per
                            // event.
                            if (Array.IndexOf(pm.PositionsAtTeam(), col) != -1)
                            {
                                Puzzle.instance.numEatenInCol[col] = 5;
                                pm.FinishFirstDetectionFunc();
                                // The ref percent values are passed through, so changes the
                                // monster makes reach the caller's combo calculation.
                                pm.EatComboFunc(numEaten, numEatenLv2, element, pos, eatenGem, ref percent, ref additonalPercentToMagnitude);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    void FirstGemMoveDownFunc()
    {
        _firstDetect = false;
    }

    void EndWholeRoundFunc()
    {
        // The flag returns to true only if the player moved or an enemy-round reduction happened
        // this round.
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound == true)
        {
            _firstDetect = true;
        }
    }


}

public class ExtraAttack : PartySkill
{
    private GetPlayersObj _getPlayersObj;//取得要增加attack的player，如沒輸入則為全體
    private IntInterface _attackNum;//增加的額外attack數目
    private int _addedAttackNum;//紀錄增加了多少額外attack，供DeActive時計算用

    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();

    public ExtraAttack(int element, float damagePercent, GetPlayersObj getPlayersObj = null, IntInterface attackNum = null)
    {
        _element = element;
        _damagePercent = damagePercent;
        _getPlayersObj = getPlayersObj;
        _attackNum = attackNum;
    }
    int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
    float _damagePercent { get { return _e_damagePercent.Value; } set { _e_damagePercent.Value = value; } }

    protected override void _Activate()
    {
        // This six-slot array is always replaced by one of the two branches below.
        PlayerMonsterInstance[] validPMs = new PlayerMonsterInstance[6];
        if (_getPlayersObj != null)
        {
            validPMs = _getPlayersObj.Value;
        }
        else
        {
            validPMs = Labyrinth.LevelPlayerMonster.ToArray();
        }

        // Stored so that DeActivate undoes the same number of additions, even if _attackNum.Value
        // changes afterwards.
        _addedAttackNum = 1;
        if(_attackNum != null)
        {
            _addedAttackNum = _attackNum.Value;
        }

        for(int i = 0; i < _addedAttackNum; ++i)
        {
            for(int j = 0; j < validPMs.Length; ++j)
            {
                // SetTrue is called once per added attack, with this skill as the owner each time.
                validPMs[j].haveExtraAttack.SetTrue(this);
                // An element of -1 means each monster uses its own mData.mElement.
                validPMs[j].extraAttackElement.Add(new ExtraAttackData(
                    _element == -1 ? validPMs[j].mData.mElement : _element, _damagePercent, true, false, -1));
            }
        }
    }

    public override void DeActivate()
    {
        // The targets are looked up again rather than stored, so changes to the player list since
        // activation change which monsters are undone.
        PlayerMonsterInstance[] validPMs = new PlayerMonsterInstance[6];
        if (_getPlayersObj != null)
        {
            validPMs = _getPlayersObj.Value;
        }
        else
        {
            validPMs = Labyrinth.LevelPlayerMonster.ToArray();
        }

        for (int i = 0; i < _addedAttackNum; ++i)
        {
            for (int j = 0; j < validPMs.Length; ++j)
            {
                validPMs[j].haveExtraAttack.SetFalse(this);
                // A new ExtraAttackData is built with the same arguments, and the element is read
                // from the monster at this time, so the entry is removed only if that value
                // compares equal to the one added.
                validPMs[j].extraAttackElement.Remove(new ExtraAttackData(
                    _element == -1 ? validPMs[j].mData.mElement : _element, _damagePercent, true, false, -1));
            }
        }
    }
}
