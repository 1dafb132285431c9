/*
 * Scales attack by how many gems the largest qualifying combo held. EatComboFunc keeps in _ateGem
 * the biggest single combo whose element is listed in _args. When that reaches _minGemNum,
 * PerformPlayerAttackFunc computes a multiplier that grows by _diffDamageAdd per gem above the
 * minimum, capped at _maxGemNum. It applies that multiplier to each attacking monster whose
 * element matches an _args entry. _ateGem is reset to zero once a monster is multiplied, and
 * Activate and DeActivate manage the two event subscriptions.
 */
using UnityEngine;

/// <summary>
/// 被動增加攻擊，每多吃一顆寶石增加傷害
/// </summary>
public class IncreaseAttackIfHighGemNumV2 : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    /// <summary>
    /// Element list used by both handlers; a -1 entry matches every monster when attacking, while
    /// combos need an exact element match.
    /// </summary>
    readonly int[] _args;

    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

  

    OBDEZA.MIntParam _e_minGemNum = new OBDEZA.MIntParam();
    int _minGemNum
    {
        get { return _e_minGemNum.Value; }
        set { _e_minGemNum.Value = value; }
    }

    OBDEZA.MIntParam _e_maxGemNum = new OBDEZA.MIntParam();
    int _maxGemNum
    {
        get { return _e_maxGemNum.Value; }
        set { _e_maxGemNum.Value = value; }
    }

    OBDEZA.MFloatParam _e_diffDamageAdd = new OBDEZA.MFloatParam();
    float _diffDamageAdd
    {
        get { return _e_diffDamageAdd.Value; }
        set { _e_diffDamageAdd.Value = value; }
    }

    OBDEZA.MFloatParam _e_addMoveGemTime = new OBDEZA.MFloatParam();
    float _addMoveGemTime
    {
        get { return _e_addMoveGemTime.Value; }
        set { _e_addMoveGemTime.Value = value; }
    }

    OBDEZA.MIntParam _e_maxDamage = new OBDEZA.MIntParam();
    int _maxDamage
    {
        get { return _e_maxDamage.Value; }
        set { _e_maxDamage.Value = value; }
    }

    /// <summary>
    /// Largest combo seen since the last reset, not a sum across combos.
    /// </summary>
    OBDEZA.MIntParam _e_ateGem = new OBDEZA.MIntParam();
    int _ateGem
    {
        get { return _e_ateGem.Value; }
        set { _e_ateGem.Value = value; }
    }

    OBDEZA.MFloatParam _e_basicDamagePercent = new OBDEZA.MFloatParam();
    float _basicDamagePercent
    {
        get { return _e_basicDamagePercent.Value; }
        set { _e_basicDamagePercent.Value = value; }
    }

    OBDEZA.MFloatParam _e_minDiffDamageAdd = new OBDEZA.MFloatParam();
    float _minDiffDamageAdd
    {
        get { return _e_minDiffDamageAdd.Value; }
        set { _e_minDiffDamageAdd.Value = value; }
    }

    public IncreaseAttackIfHighGemNumV2(int minGemNum, int maxGemNum, float minDiffDamageAdd, float diffDamageAdd, int[] args,  float basicDamagePercent = -1)
    {
        _minGemNum = minGemNum;
        _maxGemNum = maxGemNum;
        _diffDamageAdd = diffDamageAdd;
        _args = args;
        _minDiffDamageAdd = minDiffDamageAdd;
        _basicDamagePercent = basicDamagePercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
        _element = caster.mData.mElement;
        SkillInstance.eatComboEvent += EatComboFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
    }

    void EndWholeRoundFunc()
    {
        Puzzle.protectedData.timeBarCountDownTime++;
    }


    void PerformPlayerAttackFunc()
    {
        bool hasActiveSkill = false;
        if (_ateGem >= _minGemNum)
        {
            float damagePerElement = 1;
            // With min 5, max 10, minDiff 1.5 and diff 0.1: 8 gems give 3 × 0.1 + 1.5 = 1.8, 12
            // gems are capped at 5 × 0.1 + 1.5 = 2.0, and exactly 5 gems give 1.5.
            if (_ateGem > _maxGemNum)
                damagePerElement = ((_maxGemNum - _minGemNum) * _diffDamageAdd + _minDiffDamageAdd);
            else
                damagePerElement = (_ateGem - _minGemNum) * _diffDamageAdd + _minDiffDamageAdd;

            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    // A monster matching several _args entries is multiplied once per match, so
                    // with 1.8 a monster matching two entries goes from 100 to 324.
                    for (int j = 0; j < _args.Length; j++)
                    {
                        if (_args[j] == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_args[j]))
                        {
                            Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * damagePerElement;
                            Labyrinth.LevelPlayerMonster[i].JumpDigital();
                            hasActiveSkill = true;
                            // Reset only after a monster was multiplied; if none matched, _ateGem
                            // keeps its value into the next attack.
                            _ateGem = 0;
                        }
                    }
                }
            }
        }
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatemGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        for (int i = 0; i < _args.Length; i++)
        {
            // Keeps the maximum: combos of 4 and then 6 listed gems leave _ateGem at 6, and a
            // later 3 does not lower it.
            if (element == _args[i] && numEaten > _ateGem)
            {
                _ateGem = numEaten;
            }
        }
    }
}
