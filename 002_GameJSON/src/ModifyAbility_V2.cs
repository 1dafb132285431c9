/*
 * Replaces chosen player monsters' attack and recover, and can raise their HP, using the highest
 * base values found in another chosen group, scaled by percentages. Activate does work only when
 * isHaveSameGroupId(caster, this) is false or the caster is the leader, and only if the optional
 * SkillCondition passes after being activated with the caster. It resolves both groups through
 * GetPlayersObj and takes the maximum mOriAttack, mOriRecover and mOriHP across the source group.
 * It then registers modifiers, keyed by this instance, on each target's stat managers. DeActivate
 * removes those modifiers from the targets stored at activation.
 */
using UnityEngine;

public class ModifyAbility_V2 : PassiveSkill2
{
    private GetPlayersObj _toPlayers;
    private GetPlayersObj _fromPlayers;
    private PlayerMonsterInstance[] _availableToPlayerMonsterInstance;
    private PlayerMonsterInstance[] _availableFromPlayerMonsterInstance;
    private SkillCondition _skillCondition;

    private OBDEZA.MFloatParam _e_attackPercent = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_hpPercent = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_recoverPercent = new OBDEZA.MFloatParam();

    private float _attackPercent
    {
        get { return _e_attackPercent.Value;}
        set { _e_attackPercent.Value = value; }
    }

    private float _hpPercent
    {
        get { return _e_hpPercent.Value; }
        set { _e_hpPercent.Value = value; }
    }

    private float _recoverPercent
    {
        get { return _e_recoverPercent.Value; }
        set { _e_recoverPercent.Value = value; }
    }

    public ModifyAbility_V2(
        GetPlayersObj toPlayers,
        GetPlayersObj fromPlayers,
        float attackPercent,
        float recoverPercent = 0f,
        float hpPercent = 0,
        SkillCondition skillCondition = null,
        GroupId newGroupId = GroupId.Default)
    {
        _toPlayers = toPlayers;
        _fromPlayers = fromPlayers;
        _attackPercent = attackPercent;
        _hpPercent = hpPercent;
        _recoverPercent = recoverPercent;
        _skillCondition = skillCondition;
        groupId = newGroupId;
    }
    public override void Activate (PlayerMonsterInstance caster)
    {
        if (!isHaveSameGroupId(caster, this) || Labyrinth.playerLeader == caster)
        {
            if (_skillCondition != null)
            {
                _skillCondition.Activate(caster);
            }

            if (_skillCondition == null || _skillCondition.IsValid())
            {
                if (_toPlayers != null)
                {
                    _toPlayers.SetPlayerMonsterInstance(caster);
                    // Kept so DeActivate can remove the modifiers from the same monsters they were
                    // added to.
                    _availableToPlayerMonsterInstance = _toPlayers.Value;
                }
                else
                {
                    Debug.LogError("[ModifyAbility_V2] _fromPlayers must not be null");
                }

                if (_fromPlayers != null)
                {
                    _fromPlayers.SetPlayerMonsterInstance(caster);
                    _availableFromPlayerMonsterInstance = _fromPlayers.Value;
                }
                else
                {
                    Debug.LogError("[ModifyAbility_V2] _toPlayers must not be null");
                }

                // -1 marks a stat that was not looked up (percent 0 or no source); the targets then
                // keep that stat.
                float maxAttack = -1;
                float maxRecover = -1;
                float maxHP = -1;
                // Each maximum is taken independently, so attack and recover may come from
                // different source monsters.
                for (int i1 = 0; i1 < _availableFromPlayerMonsterInstance.Length; ++i1)
                {
                    if (_attackPercent > 0 && _availableFromPlayerMonsterInstance[i1].mData.mOriAttack > maxAttack)
                    {
                        maxAttack = _availableFromPlayerMonsterInstance[i1].mData.mOriAttack;
                    }

                    if (_recoverPercent > 0 && _availableFromPlayerMonsterInstance[i1].mData.mOriRecover > maxRecover)
                    {
                        maxRecover = _availableFromPlayerMonsterInstance[i1].mData.mOriRecover;
                    }

                    if (_hpPercent > 0 && _availableFromPlayerMonsterInstance[i1].mData.mOriHP > maxHP)
                    {
                        maxHP = _availableFromPlayerMonsterInstance[i1].mData.mOriHP;
                    }
                }

                for (int i1 = 0; i1 < _availableToPlayerMonsterInstance.Length; ++i1)
                {
                    if (_attackPercent > 0 && maxAttack >= 0)
                    {
                        // Adds the target's own base attack negated, then the scaled maximum,
                        // replacing the base: with base 500, source maximum 1200 and percent 0.5,
                        // the net change is -500 + 600 = +100, so attack becomes 600.
                        _availableToPlayerMonsterInstance[i1].mData.mAttackManager.Add(-_availableToPlayerMonsterInstance[i1].mData.mOriAttack, this);
                        _availableToPlayerMonsterInstance[i1].mData.mAttackManager.Add(maxAttack * _attackPercent, this);
                    }
                    if (_recoverPercent > 0 && maxRecover >= 0) {
                        _availableToPlayerMonsterInstance[i1].mData.mRecoverManager.Add(-_availableToPlayerMonsterInstance[i1].mData.mOriRecover, this);
                        _availableToPlayerMonsterInstance[i1].mData.mRecoverManager.Add(maxRecover * _recoverPercent, this);
                    }
                    if (_hpPercent > 0)
                    {
                        // HP uses a multiplier and only ever rises: source 3000 at 0.5 on a target
                        // with base 1000 gives a ratio of 1.5, so 0.5 is added. A ratio of 1 or
                        // less adds nothing, and so does a maxHP left at -1.
                        if (maxHP*_hpPercent/_availableToPlayerMonsterInstance[i1].mData.mOriHP > 1)
                        {
                            _availableToPlayerMonsterInstance[i1].mData.mHPMultiplierManager.Add(maxHP* _hpPercent/ _availableToPlayerMonsterInstance[i1].mData.mOriHP - 1f, this);
                        }
                    }
                }
            }
        }
    }

    public override void DeActivate (PlayerMonsterInstance caster)
    {
        // If Activate never resolved targets, there is nothing to remove.
        if (_availableToPlayerMonsterInstance == null)
        {
            return;
        }
        for (int i1 = 0; i1 < _availableToPlayerMonsterInstance.Length; ++i1)
        {
            // Remove takes this instance, the same key both Add calls used on that manager.
            if (_attackPercent > 0)
            {
                _availableToPlayerMonsterInstance[i1].mData.mAttackManager.Remove(this);
            }
            if (_recoverPercent > 0)
            {
                _availableToPlayerMonsterInstance[i1].mData.mRecoverManager.Remove(this);
            }
            if (_hpPercent > 0)
            {
                _availableToPlayerMonsterInstance[i1].mData.mHPMultiplierManager.Remove(this);
            }
        }
        for (int i1 = 0; i1 < _availableToPlayerMonsterInstance.Length; ++i1)
        {
            if (_attackPercent > 0)
            {
                _availableToPlayerMonsterInstance[i1].mData.mAttackManager.Remove(this);
            }
            if (_recoverPercent > 0)
            {
                _availableToPlayerMonsterInstance[i1].mData.mRecoverManager.Remove(this);
            }
            if (_hpPercent > 0)
            {
                _availableToPlayerMonsterInstance[i1].mData.mHPMultiplierManager.Remove(this);
            }
        }
    }
}
