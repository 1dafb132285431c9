/*
 * Multiplies attack when a combo of at least _gemNum gems was eaten since the previous attack,
 * with a fallback multiplier otherwise. EatComboFunc sets haveEatenEnoughGem for each qualifying
 * combo, optionally only for the caster's element and optionally ignoring element 6.
 * PerformPlayerAttackFunc then multiplies mAimPower of each attacking monster that passes the race
 * filter, and clears the flag. When no combo qualified and _basicDamagePercent is above zero, that
 * value is used instead. With addMoveGemTime, each call of the registered puzzle-time hook adds
 * one to the countdown.
 */
using UnityEngine;

/// <summary>
/// 吃寶石多於._gemNum, 增加傷害damagePercent倍
/// </summary>
public class IncreaseAttackIfHighGemNum : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    /// <summary>
    /// Set by EatComboFunc and cleared at the end of every PerformPlayerAttackFunc, so it covers
    /// the combos eaten between two attacks.
    /// </summary>
    bool haveEatenEnoughGem;

    readonly bool _isOnlySameElement;

    readonly bool _isCountHeart;

    readonly bool _addMoveGemTime;

    OBDEZA.MIntParam _e_gemNum = new OBDEZA.MIntParam();
    int _gemNum
    {
        get { return _e_gemNum.Value; }
        set { _e_gemNum.Value = value; }
    }

    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    /// <summary>
    /// 只有該種族才有該被動
    /// </summary>
    OBDEZA.MIntParam _e_race = new OBDEZA.MIntParam();
    int _race
    {
        get { return _e_race.Value; }
        set { _e_race.Value = value; }
    }

    /// <summary>
    /// 沒有吃到寶石時會擁有，若為-1則不會產生任何作用
    /// </summary>
    OBDEZA.MFloatParam _e_basicDamagePercent = new OBDEZA.MFloatParam();
    float _basicDamagePercent
    {
        get { return _e_basicDamagePercent.Value; }
        set { _e_basicDamagePercent.Value = value; }
    }

    /// <summary>
    /// 如果不是同一元素就會失效
    /// </summary>
    /// <param name="isOnlySameElement">如果不是同一口元素會失效，假設吃超過九顆火寶石才会發動，則吃到八顆火寶石送入藍寶石之後，则失效</param>
    public IncreaseAttackIfHighGemNum(int gemNum, float damagePercent, bool isOnlySameElement, bool isCountHeart = true, int race = -1, bool addMoveGemTime = false, float basicDamagePercent = -1)
    {
        _gemNum = gemNum;
        _damagePercent = damagePercent;
        _isOnlySameElement = isOnlySameElement;
        _isCountHeart = isCountHeart;
        _race = race;
        _addMoveGemTime = addMoveGemTime;
        _basicDamagePercent = basicDamagePercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
        // Read once at activation; later changes to the caster's element do not affect which
        // combos count.
        _element = caster.mData.mElement;
        SkillInstance.eatComboEvent += EatComboFunc;
        if (_addMoveGemTime)
            Puzzle.AddChangePuzzleTimeFunc(EndWholeRoundFunc, 4);
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        Puzzle.RemoveChangePuzzleTimeFunc(EndWholeRoundFunc);
    }

    void EndWholeRoundFunc()
    {
        // Adds exactly one unit to the countdown per call.
        Puzzle.protectedData.timeBarCountDownTime++;
    }

    void PerformPlayerAttackFunc()
    {
        bool hasActiveSkill = false;
        if (haveEatenEnoughGem)
        {
            if (_isOnlySameElement)
            {
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    // A multiplier approximately equal to 1 changes nothing, so it is skipped and
                    // does not count as an activation; no sound or UsePassiveSkill follows.
                    if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && !(Mathf.Approximately(_damagePercent, 1)))
                    {
                        // A _race of -1 applies to every race.
                        if (_race == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
                        {
                            Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                            Labyrinth.LevelPlayerMonster[i].JumpDigital();
                            hasActiveSkill = true;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && !(Mathf.Approximately(_damagePercent, 1)))
                    {
                        if (_race == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
                        {
                            Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                            Labyrinth.LevelPlayerMonster[i].JumpDigital();
                            hasActiveSkill = true;
                        }
                    }
                }
            }
        }
        else if (_basicDamagePercent > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && !(Mathf.Approximately(_basicDamagePercent, 1)))
                {
                    if (_race == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
                    {
                        Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _basicDamagePercent;
                        Labyrinth.LevelPlayerMonster[i].JumpDigital();
                        hasActiveSkill = true;
                    }
                }
            }
        }

        if (hasActiveSkill)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), needBasicSettingTemp: true);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
        // Cleared even when nothing was multiplied, so a qualifying combo never carries over past
        // this attack.
        haveEatenEnoughGem = false;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatemGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // With _isCountHeart false, combos of element 6 never set the flag, whatever their size.
        if (!_isCountHeart && element == 6)
            return;
        // With _gemNum 9, a combo of 9 or more sets the flag, and with _isOnlySameElement it must
        // also be the caster's element. Once set, the flag stays true until the next attack, since
        // no combo here clears it.
        if (numEaten >= _gemNum)
        {
            if (_isOnlySameElement)
            {
                if (element == _element)
                    haveEatenEnoughGem = true;
            }
            else
                haveEatenEnoughGem = true;
        }
    }
}
