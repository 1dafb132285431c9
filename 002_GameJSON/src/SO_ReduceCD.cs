/*
 * Reduces the skill cooldown of a chosen set of player monsters by a fixed amount, or by one read
 * from an int or float interface at the moment it is applied. Activation starts the attached
 * conditions and picks when BeforeEndWholeRoundFunc runs: at once, just before each whole round
 * ends, on each battle-zone enemy death, or on entering a battle zone. Each application requires
 * every condition to be valid and, optionally, the puzzle to have moved. Deactivation removes the
 * subscriptions and conditions, and Save and Load carry the conditions' state when saveSC is set.
 */
using UnityEngine;
using System.Linq.Expressions;

public class SO_ReduceCD : SkillOutcome
{
    /// <summary>
    /// The amount applied. With an interface it is refreshed on each application and stays 0 before
    /// the first.
    /// </summary>
    int _numReduced;
    readonly IntInterface _numReducedInterface;
    private readonly int[] _arg;
    private readonly PlayerMonsterGetType _type;
    private readonly bool _isEndRoundAdd;

    private readonly bool _saveSC;
    private SkillCondition[] _skillCondition;
    private bool _checkPuzzleHaveMoved;
    private FloatInterface _numReducedFloatInterface;
    /// <summary>
    /// A value of None keeps the round-based timing, while AnyEnemyDie and EnterBattleZone replace
    /// it with event-driven timing.
    /// </summary>
    private SkillActiviateTime _overrideTiggerTime;

    // type defaults to SELF: the one form without a type (awakening skill 10017) reduces its owner's
    // CD, as the other awakening skills' SO_ReduceCD(.., SELF, ..) do. conditionsWhenGetReduceCDIndex
    // are the conditions the reduction is checked against; createAsConditionNeedSatisfy (leader skill
    // 1546, a column of 4 erased) checks them before every round end, the only time a round's erase
    // can have happened (at activation it never has).
    public SO_ReduceCD(int numReduced, PlayerMonsterGetType type = PlayerMonsterGetType.SELF, int[] arg = null, bool isEndRoundAdd = false, SkillCondition[] conditionForActivate = null, bool checkPuzzleHaveMoved=false, bool saveSC=false, 
        SkillActiviateTime activateTime=SkillActiviateTime.None, bool createAsConditionNeedSatisfy = false, SkillCondition[] conditionsWhenGetReduceCDIndex = null)
    {
        // When both condition arrays are given, conditionForActivate is kept and the other is
        // ignored.
        if (conditionForActivate == null)
            conditionForActivate = conditionsWhenGetReduceCDIndex;
        if (createAsConditionNeedSatisfy)
            isEndRoundAdd = true;
        _numReduced = numReduced;
        _type = type;
        _arg = arg;
        _isEndRoundAdd = isEndRoundAdd;
        _skillCondition = conditionForActivate;
        _checkPuzzleHaveMoved = checkPuzzleHaveMoved;
        _numReducedInterface = null;
        _saveSC = saveSC;
        _overrideTiggerTime = activateTime;
    }

    public SO_ReduceCD(IntInterface numReduced, PlayerMonsterGetType type, int[] arg, bool isEndRoundAdd = false, SkillCondition[] skillCondition = null, bool checkPuzzleHaveMoved = false, bool saveSC=false, 
        SkillActiviateTime overrideTiggerTime = SkillActiviateTime.None)
    {
        _numReducedInterface = numReduced;
        _type = type;
        _arg = arg;
        _isEndRoundAdd = isEndRoundAdd;
        _skillCondition = skillCondition;
        _checkPuzzleHaveMoved = checkPuzzleHaveMoved;
        _saveSC = saveSC;
        _overrideTiggerTime = overrideTiggerTime;
    }

    public SO_ReduceCD(FloatInterface numReduced, PlayerMonsterGetType type, int[] arg, bool isEndRoundAdd = false, SkillCondition[] skillCondition = null, bool checkPuzzleHaveMoved = false, bool saveSC=false, 
        SkillActiviateTime overrideTiggerTime = SkillActiviateTime.None)
    {
        _numReducedFloatInterface = numReduced;
        _type = type;
        _arg = arg;
        _isEndRoundAdd = isEndRoundAdd;
        _skillCondition = skillCondition;
        _checkPuzzleHaveMoved = checkPuzzleHaveMoved;
        _saveSC = saveSC;
        _overrideTiggerTime = overrideTiggerTime;
    }


    protected override void _Activate()
    {
        // When the base check fails, nothing is activated or subscribed.
        if (!_isValidDelegate())
        {
            return;
        }

        // Conditions are activated with the caster before any application, because
        // BeforeEndWholeRoundFunc may run right below and checks them.
        ActivateSkillCondition();
		
        if (_numReducedInterface != null)
        {
            _numReducedInterface.Activate();
        }
        else if (_numReducedFloatInterface != null)
        {
            _numReducedFloatInterface.Activate();
        }

        if (_overrideTiggerTime == SkillActiviateTime.None)
        {

            // Without end-round timing, the reduction is applied once, at activation.
            if (_isEndRoundAdd)
                SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
            else
                BeforeEndWholeRoundFunc();

        }
        else
        {
            // Any trigger value other than these two subscribes nothing, so no reduction is
            // applied.
            switch (_overrideTiggerTime)
            {
                // Hooks the enemies present now and re-hooks on each new battle zone, so enemies
                // that arrive later are covered.
                case SkillActiviateTime.AnyEnemyDie:
                    ReSetDieFunc();
                    SkillInstance.enterBattleZoneEvent += ReSetDieFunc;
                    break;
                case SkillActiviateTime.EnterBattleZone:
                    SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
                    break;
            }
        }

    }


    protected override void _DeActivate()
    {
        if (_isEndRoundAdd)
            SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;

        // Both handlers are removed whatever the trigger, because removing a handler that was
        // never added has no effect.
        SkillInstance.enterBattleZoneEvent -= ReSetDieFunc;
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;

        if (_skillCondition != null && _skillCondition.Length > 0)
        {
            for (int i = 0; i < _skillCondition.Length; ++i)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].DeActivate();
                }
            }
        }

        // Only enemies still in the battle-zone list are unhooked.
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            Labyrinth.BattleZoneEnemy[i].dieEvent -= DieFunc;
        }
    }

    public void ActivateSkillCondition()
    {
        if (_skillCondition != null && _skillCondition.Length > 0)
        {
            for (int i = 0; i < _skillCondition.Length; ++i)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Activate(_caster);
                }
            }
        }
    }

    public bool IsSkillConditionValid()
    {
        if (_skillCondition != null && _skillCondition.Length > 0)
        {
            for (int i = 0; i < _skillCondition.Length; ++i)
            {
                // Null entries are skipped, and a null or empty array counts as valid.
                if (_skillCondition[i] != null && !_skillCondition[i].IsValid())
                {
                    return false;
                }
            }
        }

        return true;
    }


    void ReSetDieFunc()
    {
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            // Removing first keeps an enemy from holding DieFunc twice when a battle zone is
            // entered again, so one death applies one reduction.
            Labyrinth.BattleZoneEnemy[i].dieEvent -= DieFunc;
            Labyrinth.BattleZoneEnemy[i].dieEvent += DieFunc;
        }
    }

    void EnterBattleZoneFunc()
    {
        // Skipped while RestoreGameplay.isRestoring is set.
        if (!RestoreGameplay.isRestoring)
        {
            BeforeEndWholeRoundFunc();
        }
    }

    void BeforeEndWholeRoundFunc()
    {
        if (IsSkillConditionValid())
        {
            if (!_checkPuzzleHaveMoved || Puzzle.protectedData.haveMoved)
            {
                

                if (_numReducedInterface != null)
                {
                    _numReduced = _numReducedInterface.Value;
                }
                else if (_numReducedFloatInterface != null)
                {
                    // The cast truncates toward zero, so 2.9 gives 2 and 0.7 gives 0, which
                    // applies nothing.
                    _numReduced = (int) _numReducedFloatInterface.Value;
                }


                // Zero or negative amounts skip the targets entirely, so UsePassiveSkill is not
                // called either.
                if (_numReduced > 0)
                {
                    // Targets are resolved again at each application from _type, _arg and the
                    // caster.
                    PlayerMonsterInstance[] allMonsters = SkillInstance.GetPlayerMonstersByType(_type, _arg, _caster);
                    for (int i = 0; i < allMonsters.Length; ++i)
                    {
                        allMonsters[i].UsePassiveSkill();
                        allMonsters[i].ReduceCD(_numReduced);
                    }
                }
            }
        }
        
    }

    void DieFunc(EnemyInstance enemyInstance)
    {
        if (enemyInstance != null)
        {
            // Unhooks the dying enemy so that it triggers only once. A null enemy still applies
            // the reduction.
            enemyInstance.dieEvent -= DieFunc;
        }

        BeforeEndWholeRoundFunc();
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes each condition's state in array order. Load must run with the same _saveSC and
        // condition array so that saveArrayCounter advances the same way.
        if (_saveSC && _skillCondition != null)
        {
            for (int i = 0; i < _skillCondition.Length; i++)
            {
                _skillCondition[i].Save(saveArray, ref saveArrayCounter);
            }
            
        }
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        if (_saveSC && _skillCondition != null)
        {
            for (int i = 0; i < _skillCondition.Length; i++)
            {
                _skillCondition[i].Load(saveArray, ref saveArrayCounter);
            }
        }
    }
}
