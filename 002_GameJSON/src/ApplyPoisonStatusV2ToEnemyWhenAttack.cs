/*
 * Puts a PoisonStatusV2 on each enemy the caster hits with attack type 4 and records those enemies
 * in AppliedEnemies, where other skills can read them. Activate creates the list, activates the
 * optional SkillCondition and subscribes to the pre-damage and end-of-round events; DeActivate
 * reverses this and replaces the list. A hit is skipped during test runs, when the condition is
 * not valid, while EnemyStatusActiveSkill.blockedEnemyStatusActiveSkill is above zero, or when
 * Status.CanIndividualEnemyUseThisEnemyStatus rejects the grouping. The list is cleared at round
 * end only when Puzzle.protectedData.haveMoved is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 攻擊時會讓敵人生成中毒
/// </summary>
public class ApplyPoisonStatusV2ToEnemyWhenAttack : PassiveSkill2
{
    protected protectedIntArray _grouping;

    PlayerMonsterInstance _caster;

    float damagePercent;

    GameObject posisoneffect;

    /// <summary>
    /// 敵人狀態必須要為某些條件才會發動，若為空不會有影響
    /// </summary>
    SkillCondition _skillCondition;

    /// <summary>
    /// Enemies poisoned by this skill since the last clear. The list is created only in Activate,
    /// so readers need the skill activated first; an enemy hit twice is added twice.
    /// </summary>
    public List<EnemyInstance> AppliedEnemies;

    OBDEZA.MIntParam _e_numOfTurn = new OBDEZA.MIntParam();
    protected int _numOfTurn
    {
        get { return _e_numOfTurn.Value; }
        set { _e_numOfTurn.Value = value; }
    }

    OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    protected int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }

    OBDEZA.MIntParam _e_lv = new OBDEZA.MIntParam();
    protected int _lv
    {
        get { return _e_lv.Value; }
        set { _e_lv.Value = value; }
    }

    /// <summary>
    /// Starts at -1 and is passed to the combine check together with the grouping and _lv.
    /// </summary>
    OBDEZA.MIntParam _e_canCombineNum = new OBDEZA.MIntParam(-1);
    public int _canCombineNum
    {
        get { return _e_canCombineNum.Value; }
        set { _e_canCombineNum.Value = value; }
    }

    /// <summary>
    /// 敵人狀態必須要為某些條件才會發動，若為空不會有影響
    /// </summary>
    public ApplyPoisonStatusV2ToEnemyWhenAttack(int totalRound, float damagePercent, int id, SkillCondition skillCondition = null)
    {
        _numOfTurn = totalRound;
        _id = id;
        _grouping = (protectedIntArray)new int[] { 319 };
        this.damagePercent = damagePercent;
        _skillCondition = skillCondition;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        AppliedEnemies = new List<EnemyInstance>();
        _caster = caster;
        if (_skillCondition != null)
            _skillCondition.Activate(caster);
        SkillInstance.alterToEnemyDamage0Event += AlterToEnemyDamage0Func;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        GameObject go = Resources.Load("DarkEffect_3") as GameObject;
    }

    void EndWholeRoundFunc()
    {
        if(Puzzle.protectedData.haveMoved)
            AppliedEnemies.Clear();
    }

    void AlterToEnemyDamage0Func(PlayerMonsterInstance attacker, float oriDamage, ref float damage, int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
    {
        if (isTesting)
            return;

        //怪物發動的狀態需要過濾
        if (_skillCondition != null && !_skillCondition.IsValid())
            return;

        //怪物發動狀態時不會發動狀態技能
        if (EnemyStatusActiveSkill.blockedEnemyStatusActiveSkill > 0)
        {
            return;
        }

        if (attackType != 4)
            return;

        //檢查狀態是否重複
        if (_grouping == null || _grouping.Length == 0 || (_grouping.Length == 1 && _grouping[0] == 0 || Status.CanIndividualEnemyUseThisEnemyStatus(enemyInstance, (int[])_grouping, _canCombineNum, _lv)))
            if (_caster == attacker)
            {
                // Every application uses the caster, damagePercent, _numOfTurn and _id given to
                // the constructor, so every poison from this skill is identical.
                AppliedEnemies.Add(enemyInstance);
                EnemyStatus.AddToSingle(enemyInstance, new PoisonStatusV2(_caster, damagePercent, _numOfTurn, _id), posisoneffect);
            }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if (_skillCondition != null)
            _skillCondition.DeActivate();

        AppliedEnemies = new List<EnemyInstance>();
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.alterToEnemyDamage0Event -= AlterToEnemyDamage0Func;
    }
}
