/*
 * These are passive skills for a gem-eating puzzle battle, built on the PassiveSkill2 lifecycle.
 * Activate subscribes handlers to static SkillInstance events, DeActivate removes them, and
 * Save/Load write and read ints in a shared array while advancing a shared counter. GenericPS
 * pairs conditions with outcomes by index, or guards one wrapped PassiveSkill2 with a single
 * condition. The five other classes act on the player attack event: they multiply mAimPower on
 * player monsters whose power is above 0.1, call JumpDigital on each, then set
 * Labyrinth.delayPlayerAttack, play a sound and call UsePassiveSkill on the caster. Activate must
 * run before the events fire, because it stores the caster the handlers use, and Save and Load
 * must visit members in the same order.
 */
using UnityEngine;
using System;
using OBDEZA;

/// <summary>
/// Holds parallel arrays in which _skillCondition[i] gates _skillOutcomes[i], or forwards to
/// _passiveSkill behind one condition when that field is set.
/// </summary>
public class GenericPS : PassiveSkill2
{
    /// <summary>
    /// Save, Load, Activate and DeActivate all loop to this array's length and index
    /// _skillCondition with the same i, so the condition array must be at least as long.
    /// </summary>
    public SkillOutcome[] _skillOutcomes;
    public SkillCondition[] _skillCondition;
    /// <summary>
    /// Set only by the two constructors that take it. When it is null, every outcome is subject to
    /// the group check in Activate. When it is set, its length must equal _skillOutcomes.Length,
    /// and a true entry lets that outcome stack past the group check.
    /// </summary>
    public readonly bool[] _isSkillOutcomesSuperimpose;
    /// <summary>
    /// When non-null, Activate ignores the outcome arrays and activates this skill instead,
    /// provided the single condition is valid.
    /// </summary>
    public PassiveSkill2 _passiveSkill;
    /// <summary>
    /// The flag lives inside an MBoolParam and is read and written through the property below.
    /// </summary>
    MBoolParam _e_checkSkillConditionOutsideSkillOutcome = new MBoolParam(false);
    /// <summary>
    /// False hands each condition to its outcome's Activate. True makes GenericPS activate and test
    /// the condition itself, then pass null to the outcome.
    /// </summary>
    bool _checkSkillConditionOutsideSkillOutcome { get { return _e_checkSkillConditionOutsideSkillOutcome.Value; } set { _e_checkSkillConditionOutsideSkillOutcome.Value = value; } }

    /// <summary>
    /// Checked against setRuntimeInfoTypeArray in Activate and GetRuntimeInfo, and compared with
    /// 1494 for a special display case.
    /// </summary>
    int _id;
    /// <summary>
    /// Only ids listed here switch the runtime info type in Activate and get a multiplier string
    /// from GetRuntimeInfo. Every other id gets an empty string.
    /// </summary>
    int[] setRuntimeInfoTypeArray = new int[] {1435,10002,1494,1522};

    #region ctor
    /// <summary>
    /// The outcome-only overloads allocate a condition array of matching length and leave it filled
    /// with null, which the other methods read as no condition.
    /// </summary>
    public GenericPS(SkillOutcome skillOutcome, Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        // A one-slot array of null keeps _skillCondition[0] indexable in Save, Load and Activate
        // without a separate null check on the array.
        _skillCondition = new SkillCondition[1];
        _skillOutcomes = new SkillOutcome[1];
        _skillOutcomes[0] = skillOutcome;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }
    public GenericPS(SkillOutcome skillOutcome, SkillOutcome skillOutcome2, Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        _skillCondition = new SkillCondition[2];
        _skillOutcomes = new SkillOutcome[2];
        _skillOutcomes[0] = skillOutcome;
        _skillOutcomes[1] = skillOutcome2;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    public GenericPS(SkillOutcome skillOutcome, SkillOutcome skillOutcome2, SkillOutcome skillOutcome3,
        Type setType = Type.Default, GroupId groupId = GroupId.Default, bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        _skillCondition = new SkillCondition[3];
        _skillOutcomes = new SkillOutcome[3];
        _skillOutcomes[0] = skillOutcome;
        _skillOutcomes[1] = skillOutcome2;
        _skillOutcomes[2] = skillOutcome3;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    public GenericPS(SkillOutcome skillOutcome, SkillOutcome skillOutcome2, SkillOutcome skillOutcome3,
        SkillOutcome skillOutcome4,
        Type setType = Type.Default, GroupId groupId = GroupId.Default, bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        _skillCondition = new SkillCondition[4];
        _skillOutcomes = new SkillOutcome[4];
        _skillOutcomes[0] = skillOutcome;
        _skillOutcomes[1] = skillOutcome2;
        _skillOutcomes[2] = skillOutcome3;
        _skillOutcomes[3] = skillOutcome4;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    // data1: the per-outcome bool flags (isSkillOutcomesSuperimpose, one per outcome) under another name.
    public GenericPS(SkillCondition skillCondition, SkillOutcome skillOutcome
        , Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool[] isSkillOutcomesSuperimpose = null, bool checkSkillConditionOutsideSkillOutcome = false
        , int id = 0, bool[] data1 = null)
    {
        // The named parameter wins. data1 is used only when isSkillOutcomesSuperimpose is null,
        // and if both are null the field stays null.
        if (isSkillOutcomesSuperimpose == null)
            isSkillOutcomesSuperimpose = data1;
        type = setType;
        _skillCondition = new SkillCondition[1];
        _skillCondition[0] = skillCondition;
        _skillOutcomes = new SkillOutcome[1];
        _skillOutcomes[0] = skillOutcome;
        this.groupId = groupId;
        _isSkillOutcomesSuperimpose = isSkillOutcomesSuperimpose;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    public GenericPS(SkillCondition skillCondition, SkillOutcome skillOutcome, SkillCondition skillCondition2, SkillOutcome skillOutcome2
        , Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        _skillCondition = new SkillCondition[2];
        _skillCondition[0] = skillCondition;
        _skillCondition[1] = skillCondition2;
        _skillOutcomes = new SkillOutcome[2];
        _skillOutcomes[0] = skillOutcome;
        _skillOutcomes[1] = skillOutcome2;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    public GenericPS(SkillCondition skillCondition, SkillOutcome skillOutcome, SkillCondition skillCondition2, SkillOutcome skillOutcome2, SkillCondition skillCondition3, SkillOutcome skillOutcome3
        , Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        // The initializer fills the three slots in the same order as the outcomes, so condition k
        // pairs with outcome k.
        _skillCondition = new SkillCondition[3] { skillCondition, skillCondition2, skillCondition3 };
        _skillOutcomes = new SkillOutcome[3];
        _skillOutcomes[0] = skillOutcome;
        _skillOutcomes[1] = skillOutcome2;
        _skillOutcomes[2] = skillOutcome3;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    public GenericPS(SkillCondition skillCondition, SkillOutcome skillOutcome, SkillCondition skillCondition2, SkillOutcome skillOutcome2, SkillCondition skillCondition3, SkillOutcome skillOutcome3,
        SkillCondition skillCondition4, SkillOutcome skillOutcome4
        , Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        _skillCondition = new SkillCondition[4] { skillCondition, skillCondition2, skillCondition3, skillCondition4 };
        _skillOutcomes = new SkillOutcome[4];
        _skillOutcomes[0] = skillOutcome;
        _skillOutcomes[1] = skillOutcome2;
        _skillOutcomes[2] = skillOutcome3;
        _skillOutcomes[3] = skillOutcome4;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    /// <summary>
    /// Wrapper overload. An empty outcome array makes the Save, Load and DeActivate loops do
    /// nothing for outcomes, and Activate takes the _passiveSkill branch.
    /// </summary>
    public GenericPS(SkillCondition skillCondition, PassiveSkill2 passiveSkill
        , Type setType = Type.Default, GroupId groupId = GroupId.Default, bool checkSkillConditionOutsideSkillOutcome = false
        , int id = 0)
    {
        type = setType;
        _skillCondition = new SkillCondition[1];
        _skillCondition[0] = skillCondition;
        _skillOutcomes = new SkillOutcome[0];
        _passiveSkill = passiveSkill;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    /// <summary>
    /// The conditions are sized from skillOutcomes.Length and left null, so every outcome is
    /// unconditional. A null skillOutcomes throws on .Length.
    /// </summary>
    public GenericPS(SkillOutcome[] skillOutcomes, Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        _skillCondition = new SkillCondition[skillOutcomes.Length];
        _skillOutcomes = skillOutcomes;
        this.groupId = groupId;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }

    /// <summary>
    /// Both arrays are stored as passed, without copying, so the caller must give a condition array
    /// at least as long as skillOutcomes.
    /// </summary>
    public GenericPS(SkillCondition[] skillCondition, SkillOutcome[] skillOutcomes
        , Type setType = Type.Default, GroupId groupId = GroupId.Default
        , bool[] isSkillOutcomesSuperimpose = null
        , bool checkSkillConditionOutsideSkillOutcome = false, int id = 0)
    {
        type = setType;
        _skillCondition = skillCondition;
        _skillOutcomes = skillOutcomes;
        this.groupId = groupId;
        _isSkillOutcomesSuperimpose = isSkillOutcomesSuperimpose;
        _checkSkillConditionOutsideSkillOutcome = checkSkillConditionOutsideSkillOutcome;
        _id = id;
    }
    #endregion

    /// <summary>
    /// Walks index by index and writes each non-null condition's state before its outcome's state.
    /// Load reads in exactly this order, so the counter stays aligned.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                // A null slot writes nothing. The layout therefore depends on which slots hold
                // conditions, and Load has to run on an instance built with the same shape.
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Save(saveArray, ref saveArrayCounter);
                }
                _skillOutcomes[i].Save(saveArray, ref saveArrayCounter);
            }
        }
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Load(saveArray, ref saveArrayCounter);
                }
                _skillOutcomes[i].Load(saveArray, ref saveArrayCounter);
            }

        }
    }

    /// <summary>
    /// Returns a two-decimal multiplier string for listed ids, for example a value of 1.5 gives
    /// "1.50". The fallback "1.0" is used when no matching outcome or valid condition is found.
    /// Unlisted ids get an empty string.
    /// </summary>
    public override string GetRuntimeInfo()
    {
        if (Array.IndexOf(setRuntimeInfoTypeArray, _id) != -1)
        {
            // Id 1494 reads the third outcome, so that instance needs at least three outcomes for
            // the index to exist.
            if (_id == 1494 && _skillOutcomes != null && _skillOutcomes[2] is SO_IncreaseAbilityBaseOnEnemyAttackCount)
            {
                var tmp = (SO_IncreaseAbilityBaseOnEnemyAttackCount)_skillOutcomes[2];
                return tmp.displayAttackRate.ToString("0.00");
            }
            else if (_skillOutcomes != null && _skillOutcomes.Length > 0 && _skillOutcomes[0] != null && _skillOutcomes[0] is SO_IncreaseAbility)
            {
                // The first outcome's value is shown only when the first condition is null or
                // valid. An empty condition array fails Length > 0 and falls through to "1.0".
                if (_skillCondition == null
                    || _skillCondition != null && _skillCondition.Length > 0 && (_skillCondition[0] == null || _skillCondition[0].IsValid()))
                {
                    var tmp = (SO_IncreaseAbility)_skillOutcomes[0];
                    // With no float interface attached there is no live value to show, so the
                    // neutral "1.0" is returned.
                    if (tmp._floatInterfaceAttack != null)
                    {
                        return tmp._floatInterfaceAttack.Value.ToString("0.00");
                    }
                    else
                    {
                        return "1.0";
                    }
                }
                else
                {
                    return "1.0";
                }
            }
            else
            {
                return "1.0";
            }
       }
        else
        {
            return string.Empty;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        // The runtime info type is set before any outcome activates, so display code sees
        // CURRENT_MULTIPLIER from the start.
        if (Array.IndexOf(setRuntimeInfoTypeArray, _id) != -1)
        {
            SetRuntimeInfoType(SkillInstance.RuntimeInfoType.CURRENT_MULTIPLIER);
        }

        // There are two modes. With no wrapped skill, each outcome is activated per index. With a
        // wrapped skill, only its single condition is consulted.
        if (_passiveSkill == null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                // Without stacking flags, AlreadyHaveThisGroupID(true) is called once for each
                // index i, and a true result skips that outcome.
                if (_isSkillOutcomesSuperimpose == null)
                {
                    if (!AlreadyHaveThisGroupID(true))
                    {
                        if (!_checkSkillConditionOutsideSkillOutcome)
                        {
                            // The outcome receives its condition and evaluates it itself. The slot
                            // may be null for unconditional outcomes.
                            _skillOutcomes[i].Activate(_skillCondition[i], caster, true);
                        }
                        else
                        {
                            if (_skillCondition != null && _skillCondition[i] != null)
                            {
                                // The condition is activated with the caster before IsValid is
                                // read, so validity reflects that activation.
                                _skillCondition[i].Activate(caster);
                            }
                            // A null condition counts as satisfied. The outcome gets null because
                            // the condition has already been checked here.
                            if (_skillCondition == null || _skillCondition[i] == null || _skillCondition[i].IsValid())
                            {
                                _skillOutcomes[i].Activate(null, caster, true);
                            }
                        }
                    }
                }
                else
                {
                    // The check sits inside the loop, so a mismatch logs once per outcome and
                    // activates none of them.
                    if (_skillOutcomes.Length != _isSkillOutcomesSuperimpose.Length)
                    {
                        Debug.LogError("mismatch between lengths of _skillOutcomes and _isSkillOutcomesSuperimpose");
                    }
                    else
                    {
                        // Short-circuit: a stacking outcome skips the AlreadyHaveThisGroupID call
                        // entirely for that index.
                        if (_isSkillOutcomesSuperimpose[i] || !AlreadyHaveThisGroupID(true))
                        {
                            if (!_checkSkillConditionOutsideSkillOutcome)
                            {
                                _skillOutcomes[i].Activate(_skillCondition[i], caster, true);
                            }
                            else
                            {
                                if (_skillCondition != null && _skillCondition[i] != null)
                                {
                                    _skillCondition[i].Activate(caster);
                                }
                                if (_skillCondition == null || _skillCondition[i] == null || _skillCondition[i].IsValid())
                                {
                                    _skillOutcomes[i].Activate(null, caster, true);
                                }
                            }
                        }
                    }
                }

            }
        }
        else
        {
            // The wrapped skill activates only with exactly one non-null condition that is valid
            // at activation time. Unlike the outcome branch, the condition's own Activate is not
            // called here.
            if (_skillCondition != null && _skillCondition.Length == 1 && _skillCondition[0] != null && _skillCondition[0].IsValid())
            {
                // The CriticalHitByAteElementGem group bypasses the group check, so several such
                // skills can all activate.
                if (groupId == GroupId.CriticalHitByAteElementGem || !AlreadyHaveThisGroupID(true))
                {
                    _passiveSkill.Activate(caster);
                }
            }
        }
    }

    /// <summary>
    /// Every outcome is deactivated whether or not Activate actually started it, and then the
    /// wrapped skill is deactivated.
    /// </summary>
    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i].DeActivate();
            }
        }
        if (_passiveSkill != null)
        {
            _passiveSkill.DeActivate(caster);
        }
    }

    /// <summary>
    /// Only the wrapped skill is reinitialized. Outcomes receive no ReInit call from this class.
    /// </summary>
    public override void ReInit()
    {
        if (_passiveSkill != null)
        {
            _passiveSkill.ReInit();
        }
    }
}




/// <summary>
/// Multiplies attack by a rate that changes linearly with RestoreGameplay.eatGemRound and is
/// floored at _minAttack.
/// </summary>
public class AlterAttackEachRound : PassiveSkill2
{
    private readonly float _initAttack;
    private readonly float _alterAttackEachRound;
    private readonly float _minAttack;
    private PlayerMonsterInstance _caster;

    public AlterAttackEachRound(float initAttack, float alterAttackEachRound, float minAttack)
    {
        _initAttack = initAttack;
        _alterAttackEachRound = alterAttackEachRound;
        _minAttack = minAttack;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        // The delegate is multicast, so a second Activate without a DeActivate would add the
        // handler twice and apply the multiplier twice per attack.
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        // Example: init 2.0, alter -0.25, round 3 gives 2.0 - 0.75 = 1.25. With _minAttack 1.5
        // that is clamped to 1.5 below.
        var tmpAttack = _initAttack + (_alterAttackEachRound * RestoreGameplay.eatGemRound);
        if (tmpAttack <= _minAttack)
        {
            // With a floor of exactly 1, reaching the floor removes this handler, so later attacks
            // no longer run it until Activate subscribes it again.
            if (_minAttack == 1)
            {
                SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
                return;
            }

            tmpAttack = _minAttack;
        }

        bool usePassiveSkill = false;

        for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
        {
            // Only monsters with mAimPower above 0.1 are scaled and bounced. The rest are left
            // untouched and do not count as using the skill.
            if (Labyrinth.LevelPlayerMonster[j].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[j].mData.mAimPower *= (tmpAttack);
                Labyrinth.LevelPlayerMonster[j].JumpDigital();
                usePassiveSkill = true;
            }
        }

        // Delay, sound and UsePassiveSkill happen once per attack, and only if at least one
        // monster was scaled.
        if (usePassiveSkill)
        {
            Labyrinth.delayPlayerAttack = true;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            _caster.UsePassiveSkill();
        }
    }
}

/// <summary>
/// Attack bonus that starts at _maxAttackRate and drops by _reduceRate for every
/// _reduceRateEveryNMove gem moves counted by SV_NumMoveGem.
/// </summary>
public class MoveGemMinusAttack_PS : PassiveSkill2
{
    private readonly float _maxAttackRate;
    private readonly float _reduceRate;
    private readonly int _reduceRateEveryNMove;
    private PlayerMonsterInstance _caster;

    private SkillValue sv_NumMoveGem;

    public MoveGemMinusAttack_PS(float maxAttackRate, float reduceRate, int reduceRateEveyNMove)
    {
        _maxAttackRate = maxAttackRate;
        _reduceRate = reduceRate;
        _reduceRateEveryNMove = reduceRateEveyNMove;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        // A fresh counter is created and activated on each Activate. DeActivate relies on it, so
        // DeActivate must follow an Activate.
        sv_NumMoveGem = new SV_NumMoveGem();
        sv_NumMoveGem.Activate();

        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        sv_NumMoveGem.DeActivate();

        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        // Example: max 3, reduce 0.5, every 2 moves, count 4 gives 3 - (4 / 2) * 0.5 = 2.0.
        var tmpAttack = _maxAttackRate - (sv_NumMoveGem.GetValue() / _reduceRateEveryNMove) * _reduceRate;
        // There is no floor. Once the rate is at or below 1 the attack is left unchanged and no
        // passive use is reported.
        if (tmpAttack <= 1f)
        {
            return;
        }

        bool usePassiveSkill = false;

        for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
        {
            if (Labyrinth.LevelPlayerMonster[j].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[j].mData.mAimPower *= tmpAttack;
                Labyrinth.LevelPlayerMonster[j].JumpDigital();
                usePassiveSkill = true;
            }
        }

        if (usePassiveSkill)
        {
            Labyrinth.delayPlayerAttack = true;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            _caster.UsePassiveSkill();
        }
    }
}

/// <summary>
/// Multiplier for monsters of one element that grows each attack round in which that element was
/// erased, and resets to 1 otherwise.
/// </summary>
public class AddElementAttackEachTurn_PS : PassiveSkill2
{
    private PlayerMonsterInstance _caster;

    readonly float _maxAttackRate;
    readonly float _attackRateIncreasedPerRound;
    readonly int _element;
    private float currentAttackRate;

    public AddElementAttackEachTurn_PS(int element, float maxAttackRate, float attackRateIncreasedPerRound)
    {
        _element = element;
        _maxAttackRate = maxAttackRate;
        _attackRateIncreasedPerRound = attackRateIncreasedPerRound;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        // The rate starts at 1 on each Activate. A later Load can overwrite it with the saved
        // value.
        currentAttackRate = 1;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        bool usePassiveSkill = false;

        // Example: step 0.2, max 1.5: three erasing rounds give 1.2, 1.4, then 1.5 after capping.
        // A round without erasing returns to 1.0.
        if (Puzzle.haveErasedEachRound[_element])
        {
            currentAttackRate += _attackRateIncreasedPerRound;
            if (currentAttackRate >= _maxAttackRate)
            {
                currentAttackRate = _maxAttackRate;
            }

        }
        else
        {
            currentAttackRate = 1f;
        }
        // At exactly 1 nothing is multiplied, so the first round after a reset has no effect.
        if (currentAttackRate > 1)
        {
            for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
            {
                if (Labyrinth.LevelPlayerMonster[j].mData.mElement == _element
                && Labyrinth.LevelPlayerMonster[j].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[j].mData.mAimPower *= (currentAttackRate);
                    Labyrinth.LevelPlayerMonster[j].JumpDigital();
                    usePassiveSkill = true;
                }
            }

            if (usePassiveSkill)
            {
                Labyrinth.delayPlayerAttack = true;
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
                _caster.UsePassiveSkill();
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Stored in hundredths and truncated toward zero by the int cast, for example 1.25 is
        // stored as 125.
        saveArray[saveArrayCounter++] = (int)(currentAttackRate * 100);
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        // Reverses Save: 125 becomes 1.25.
        currentAttackRate = saveArray[saveArrayCounter++] / 100f;
    }
}

/// <summary>
/// Multiplier for one element that grows with matching gems eaten across rounds, capped per round
/// and in total, and reset after rounds with too few matches.
/// </summary>
public class AddElementAttackBaseOnNumGemAte_PS : PassiveSkill2
{
    private PlayerMonsterInstance _caster;

    /// <summary>
    /// Total gem count at which the bonus stops growing. Reaching it shows the caster's face hint.
    /// </summary>
    public int _numEatenUntilMax;
    private readonly float _attackRateIncreasedPerGemAte;
    public readonly int _element;
    /// <summary>
    /// Reset threshold used only when isCheckAlternativeRound is false: a moved round with fewer
    /// capped matches than this clears the total.
    /// </summary>
    public int _resetAttackRateIfBelowThisEatGem;
    /// <summary>
    /// Incremented by EatComboFunc, capped in PerformPlayerAttackFunc, and cleared in
    /// EndWholeRoundFunc.
    /// </summary>
    public int numRightGemAteThisRound;
    /// <summary>
    /// Consecutive counted rounds with zero matching gems. It is saved and loaded with the total.
    /// </summary>
    public int numRoundWithoutEaten;
    private int _maxGemCountForAttackIncreasePerRound;
    public int totalNumGemAte;
    /// <summary>
    /// Snapshot of isCheckAlternativeRound taken in BeforeEndWholeRoundFunc for the end-of-round
    /// reset.
    /// </summary>
    bool tmpisCheckAlternativeRound;
    /// <summary>
    /// True selects the two-empty-rounds reset rule. False selects the per-round threshold rule.
    /// </summary>
    public bool isCheckAlternativeRound = true;
    public AddElementAttackBaseOnNumGemAte_PS(int element, int numEatenUntilMax, float attackRateIncreasedPerGemAte, int maxGemCountForAttackIncreasePerRound = 5, int resetAttackRateIfBelowThisEatGem = 1)
    {
        _element = element;
        _numEatenUntilMax = numEatenUntilMax;
        _attackRateIncreasedPerGemAte = attackRateIncreasedPerGemAte;
        _maxGemCountForAttackIncreasePerRound = maxGemCountForAttackIncreasePerRound;
        type = Type.AddElementAttackBaseOnNumGemAte_PS;
        groupId = GroupId.AddElementAttackBaseOnNumGemAte_PS; //all caelum on ps are in the same group.
        _resetAttackRateIfBelowThisEatGem = resetAttackRateIfBelowThisEatGem;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // The before-end handler is subscribed only if reduceEnemyRound is set at activation, and
        // EndWholeRoundFunc removes it after it has run once.
        if (RestoreGameplay.reduceEnemyRound)
        {
            SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        // Removing a handler that was never added is a no-op for delegates, so the unconditional
        // removal is harmless.
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
    }

    void PerformPlayerAttackFunc()
    {
        // Only rounds in which the player moved update the counters. Other attack events do
        // nothing.
        if (Puzzle.protectedData.haveMoved)
        {
            if (numRightGemAteThisRound == 0)
            {
                numRoundWithoutEaten++;
            }
            else
            {
                numRoundWithoutEaten = 0;
            }

            bool usePassiveSkill = false;
            float tmpAttackRate = 1f;

            // Example: cap 5, 0.1 per gem, max total 12. Eating 7 counts 5 (rate 1.5). The next
            // round's 8 counts 5 (total 10, rate 2.0). A round with 3 gives 13, clamped to 12
            // (rate 2.2).
            if (numRightGemAteThisRound >= _maxGemCountForAttackIncreasePerRound)
            {
                numRightGemAteThisRound = _maxGemCountForAttackIncreasePerRound;
            }
            totalNumGemAte += numRightGemAteThisRound;
            if (totalNumGemAte >= _numEatenUntilMax)
            {
                // The hint is shown on every counted round spent at the maximum, not only the
                // first time it is reached.
                SkillInstance.DisplayPlayerFaceHint(_caster, null);
                totalNumGemAte = _numEatenUntilMax;
            }

            tmpAttackRate += (totalNumGemAte * _attackRateIncreasedPerGemAte);

            // Resets happen after the total was added, so the round that triggers one gets no
            // bonus. With the default threshold of 1, the non-alternative rule resets on any moved
            // round with no matches.
            if (isCheckAlternativeRound)
            {
                if (numRoundWithoutEaten >= 2)
                {
                    SkillInstance.UnDisplayPlayerFaceHint(_caster, null);
                    totalNumGemAte = 0;
                    tmpAttackRate = 1f;
                }
            }
            else if (numRightGemAteThisRound < _resetAttackRateIfBelowThisEatGem)
            {
                SkillInstance.UnDisplayPlayerFaceHint(_caster, null);
                totalNumGemAte = 0;
                tmpAttackRate = 1f;
            }


            if (tmpAttackRate > 1f)
            {
                for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
                {
                    if (Labyrinth.LevelPlayerMonster[j].mData.mElement == _element
                        && Labyrinth.LevelPlayerMonster[j].mData.mAimPower > 0.1f)
                    {
                        Labyrinth.LevelPlayerMonster[j].mData.mAimPower *= (tmpAttackRate);
                        Labyrinth.LevelPlayerMonster[j].JumpDigital();
                        usePassiveSkill = true;
                    }
                }

                if (usePassiveSkill)
                {
                    Labyrinth.delayPlayerAttack = true;
                    AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
                    _caster.UsePassiveSkill();
                }
            }
        }
    }

    /// <summary>
    /// Captures the mode before the round ends, so EndWholeRoundFunc uses the value in force at
    /// that moment.
    /// </summary>
    void BeforeEndWholeRoundFunc()
    {
        tmpisCheckAlternativeRound = isCheckAlternativeRound;
    }

    /// <summary>
    /// On reduceEnemyRound it repeats the empty-round and reset bookkeeping without attacking, then
    /// always clears the per-round count.
    /// </summary>
    void EndWholeRoundFunc()
    {
        if (RestoreGameplay.reduceEnemyRound)
        {
            if (numRightGemAteThisRound == 0)
            {
                numRoundWithoutEaten++;
            }
            else
            {
                numRoundWithoutEaten = 0;
            }
            if (tmpisCheckAlternativeRound)
            {
                if (numRoundWithoutEaten >= 2)
                {
                    SkillInstance.UnDisplayPlayerFaceHint(_caster, null);
                    totalNumGemAte = 0;
                }
            }
            else if (numRightGemAteThisRound < _resetAttackRateIfBelowThisEatGem)
            {
                SkillInstance.UnDisplayPlayerFaceHint(_caster, null);
                totalNumGemAte = 0;
            }
            SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
        }

        // Clearing here means the next attack sees only gems eaten since the last whole round
        // ended.
        numRightGemAteThisRound = 0;
    }

    /// <summary>
    /// Counts matching entries among the first numEaten elements of eatenGem. The ref percentages
    /// are left unchanged.
    /// </summary>
    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
    ref float percent, ref float additonalPercentToMagnitude)
    {
        for (int i = 0; i < numEaten; i++)
        {
            if (eatenGem[i].element == _element)
            {
                numRightGemAteThisRound++;
            }
        }
    }

    /// <summary>
    /// Two ints per instance, total first, read back in the same order by Load.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = totalNumGemAte;
        saveArray[saveArrayCounter++] = numRoundWithoutEaten;
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        totalNumGemAte = saveArray[saveArrayCounter++];
        numRoundWithoutEaten = saveArray[saveArrayCounter++];

        // Load re-applies the cap and re-shows the hint, because no attack event has run yet to do
        // it.
        if (totalNumGemAte >= _numEatenUntilMax)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster, null);
            totalNumGemAte = _numEatenUntilMax;
        }
    }
}

/// <summary>
/// Shrinks the puzzle countdown by _timePercent through a registered time function and multiplies
/// every active monster's attack by _damagePercent.
/// </summary>
public class DecreaseTimeAddAttackV2 : PassiveSkill2
{
    private float _timePercent;
    private float _damagePercent;
    private float _decreasedTime;
    private float _minTime;
    private PlayerMonsterInstance _caster;
    private bool alreadyHaveThisSkill;
    public DecreaseTimeAddAttackV2(float timePercent, float damagePercent, float minTime)
    {
        _timePercent = timePercent;
        _damagePercent = damagePercent;
        _minTime = minTime;
        groupId = GroupId.SunMoonWolfV2;
    }
    /// <summary>
    /// When the group is already present the skill does nothing: no caster is stored and no
    /// handlers are subscribed.
    /// </summary>
    public override void Activate(PlayerMonsterInstance caster)
    {
        if (AlreadyHaveThisGroupID(true))
            return;

        _caster = caster;

        // The second argument is derived from _minTime, for example 2.5 gives 5 + 250 = 255.
        Puzzle.AddChangePuzzleTimeFunc(DecreaseTime, 5 + (int)(_minTime * 100));
        SkillInstance.performPlayerAttackEvent += PlayerAttack;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        Puzzle.protectedData.timeBarCountDownTime += _decreasedTime;
        Puzzle.RemoveChangePuzzleTimeFunc(DecreaseTime);
        SkillInstance.performPlayerAttackEvent -= PlayerAttack;
        // Called with false after the handlers are removed, the reverse of the true call used in
        // Activate.
        AlreadyHaveThisGroupID(false);
    }

    void DecreaseTime()
    {
        // Example: a 10 second countdown with _timePercent 0.8 becomes 8 seconds.
        Puzzle.protectedData.timeBarCountDownTime *= _timePercent;
        if (alreadyHaveThisSkill && Puzzle.protectedData.timeBarCountDownTime < _minTime)
        {
            Puzzle.protectedData.timeBarCountDownTime = _minTime;
        }
    }

    /// <summary>
    /// Applies _damagePercent to each monster with mAimPower above 0.1, for example 100 becomes 130
    /// at 1.3. Unlike the classes above, no rate threshold stops it.
    /// </summary>
    void PlayerAttack()
    {
        bool usePassiveSkill = false;

        for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
        {
            if (Labyrinth.LevelPlayerMonster[j].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[j].mData.mAimPower =
                    Labyrinth.LevelPlayerMonster[j].mData.mAimPower
                    * _damagePercent;
                Labyrinth.LevelPlayerMonster[j].JumpDigital();
                usePassiveSkill = true;
            }
        }
        if (usePassiveSkill)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
