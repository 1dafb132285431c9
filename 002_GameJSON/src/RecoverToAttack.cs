/*
 * Converts recovery into attack for a chosen set of player monsters. On activation, the targets
 * come from SkillInstance.GetPlayerMonstersByType using the stored type and args. Each target's
 * current recover value is read, optionally taken off its recovery, and added to its attack times
 * the multiplier. Skill conditions are all activated first, and any invalid one stops the
 * conversion. Every change is registered with this instance as the key, so DeActivate removes each
 * change by that key.
 */
using System.Collections.Generic;
using OBDEZA;

public class RecoverToAttack : PassiveSkill2
{
    private MFloatParam _e_increaseMultiplier = new MFloatParam();
    private SkillCondition[] _skillCondition;

    PlayerMonsterInstance _caster;
    MBoolParam _e_deductRecover = new MBoolParam(false);
    private readonly PlayerMonsterGetType _type;
    private readonly int[] _args;


    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;


    /// <summary>
    /// skillCondition may be null or hold null entries; both are skipped.
    /// </summary>
    public RecoverToAttack(PlayerMonsterGetType type, int[] args, float increaseMultiplier, bool deductRecover = false, SkillCondition[] skillCondition = null)
    {
        _type = type;
        _args = args;
        _increaseMultiplier = increaseMultiplier;
        _deductRecover = deductRecover;
        _skillCondition = skillCondition;
        this.groupId = GroupId.RecoverToAttack;
    }

    private float _increaseMultiplier
    {
        get => _e_increaseMultiplier.Value;
        set => _e_increaseMultiplier.Value = value;
    }

    private bool _deductRecover
    {
        get => _e_deductRecover.Value;
        set => _e_deductRecover.Value = value;
    }

    protected void Set(PlayerMonsterInstance playerMonsterInstance)
    {
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
        
    }

    protected void SetOri(PlayerMonsterInstance playerMonsterInstance)
    {
        oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        _caster = playerMonster;
        // Both target arrays come from identical calls; the conversion below reads only
        // availablePlayerMonsterInstance.
        Set(_caster);
        SetOri(_caster);
        // All conditions are activated before any is checked, so each receives the caster even if
        // an earlier one is invalid.
        if (_skillCondition != null)
        {
            for (int i = 0, _skillConditionLength = _skillCondition.Length; i < _skillConditionLength; i++)
            {
                if (_skillCondition[i] != null)
                    _skillCondition[i].Activate(_caster);
            }
        }

        if (_skillCondition != null)
        {
            for (int i = 0, _skillConditionLength = _skillCondition.Length; i < _skillConditionLength; i++)
            {
                if (_skillCondition[i] != null && !_skillCondition[i].IsValid())
                {
                    return;
                }
            }
        }



        // Sized by the level's monster count but indexed by target position, so the number of
        // targets must not exceed Labyrinth.LevelPlayerMonster.Count.
        MFloatParam[] genFromRecoverElement = new MFloatParam[Labyrinth.LevelPlayerMonster.Count];


        for (int i = 0, availablePlayerMonsterInstanceLength = availablePlayerMonsterInstance.Length; i < availablePlayerMonsterInstanceLength; i++)
        {
            genFromRecoverElement[i] = new MFloatParam();
            // The bonus is fixed from the value read at this moment. Example: recover 200 with a
            // multiplier of 0.5 adds 100 attack, and with deductRecover set, recovery also drops
            // by 200.
            genFromRecoverElement[i].Value = availablePlayerMonsterInstance[i].mData.mRecoverManager.GetIgnoringAbsValKeyValue();
            if (_deductRecover)
            {
                // The negative entry is keyed by this instance, so DeActivate can remove it with
                // Remove(this).
                availablePlayerMonsterInstance[i].mData.mRecoverManager.Add(-genFromRecoverElement[i].Value, this);
            }
            availablePlayerMonsterInstance[i].mData.mAttackManager.Add(genFromRecoverElement[i].Value * _increaseMultiplier, this);
        }

    }

    public override void DeActivate(PlayerMonsterInstance playerMonster)
    {
        // Runs over the same target array filled in Activate, including when Activate returned
        // early before adding anything.
        for (int i = 0, availablePlayerMonsterInstanceLength = availablePlayerMonsterInstance.Length; i < availablePlayerMonsterInstanceLength; i++)
        {
            if (_deductRecover)
            {
                availablePlayerMonsterInstance[i].mData.mRecoverManager.Remove(this);
            }
            availablePlayerMonsterInstance[i].mData.mAttackManager.Remove(this);
        }
    }
}
