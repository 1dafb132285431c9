/*
 * Lets the player survive a hit that would bring HP to zero or below by capping the damage so
 * exactly 1 HP remains. While active it listens to the player-damage alteration event and the
 * end-of-round event. The round event re-arms a first-damage flag, and the damage handler clears
 * that flag after each real hit. Survival is granted by mode: type 0 grants it only on the round's
 * first damage, and type -1 grants it when current HP is at least a fraction of max HP.
 */
using UnityEngine;

public class SO_CanSurviveWhenHPOver : SkillOutcome
{
    private readonly bool _updateKiller;
    private bool _firstDamage;
    private SkillCondition[] _skillConditions;

    /// <summary>
    /// Null conditions become an empty array, so the activate and deactivate loops need no null
    /// check.
    /// </summary>
    public SO_CanSurviveWhenHPOver(float overPercent, bool displayHint = false, bool updateKiller = false, int type = -1, SkillCondition[] skillConditions = null)
    {
        _overPercent = overPercent;
        _isDisplayPlayerFaceHint = displayHint;
        _updateKiller = updateKiller;
        _type = type;
        _skillConditions = skillConditions;
       
        if (_skillConditions == null)
        {
            _skillConditions = new SkillCondition[0];
        }
    }

    OBDEZA.MFloatParam _e_overPercent = new OBDEZA.MFloatParam();
    float _overPercent
    {
        get { return _e_overPercent.Value; }
        set { _e_overPercent.Value = value; }
    }
    OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();
    int _type
    {
        get { return _e_type.Value; }
        set { _e_type.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.alterToPlayerDamage3Event += this.AlterToPlayerDamage3Func;
        SkillInstance.endWholeRoundEvent += this.EndWholeRoundFunc;

        // Arms the flag on activation, so the next real hit counts as the round's first.
        this._firstDamage = true;

        if (_isDisplayPlayerFaceHint)
        {
            this.DisplayPlayerFaceHint();
        }
        if (_updateKiller)
        {
            Labyrinth.CalculateDisplayKiller();
        }
        for (int i = 0; i < _skillConditions.Length; i++)
        {
            if (_skillConditions[i] != null)
            {
                _skillConditions[i].Activate(_caster);
            }
        }
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToPlayerDamage3Event -= this.AlterToPlayerDamage3Func;
        SkillInstance.endWholeRoundEvent -= this.EndWholeRoundFunc;

        if (this._isDisplayPlayerFaceHint)
        {
            this.UnDisplayPlayerFaceHint();
        }
        if (_updateKiller)
        {
            Labyrinth.CalculateDisplayKiller();
        }
        for (int i = 0; i < _skillConditions.Length; i++)
        {
            if (_skillConditions[i] != null)
            {
                _skillConditions[i].DeActivate();
            }
        }
    }

    private void AlterToPlayerDamage3Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (_skillConditions != null && _skillConditions.Length > 0)
        {
            for (int i = 0; i < _skillConditions.Length; i++)
            {
                if (_skillConditions[i] == null)
                {
                    continue;
                }
                // One failing non-null condition ends the handler before the flag is cleared, so
                // that hit does not use up the first-damage chance.
                if (!_skillConditions[i].IsValid())
                {
                    return;
                }
            }
        }

        // Hits that ignore side effects are never capped, but a real one still ends first-damage
        // eligibility.
        if (ignoreSideEffect)
        {
            if (!isTesting)
            {
                this._firstDamage = false;
            }
            return;
        }

        // Damage is negative, so the hit is lethal when it removes at least the current HP.
        // Example: at HP 50, damage -50 is lethal and -49 is not.
        if (damage <= -PlayerData.mCurrentHP)
        {
            bool granted = false;
            
            // Only type 0 has a case, so any other non-negative type leaves granted false.
            if (_type > -1)
            {
                switch (_type)
                {
                    case 0: // firstDamage
                        {
                            granted = this._firstDamage;
                            break;
                        }
                }
            }
            else
            {
                // Example: current 600 of max 1000 gives 0.6, which passes an overPercent of 0.5
                // but fails 0.7.
                granted = PlayerData.mCurrentHP / PlayerData.mMaxHP >= _overPercent;
            }

            if (granted)
            {
                float oldDamage = damage;
                // Example: at HP 50, damage -80 becomes -49, and the handler is passed the
                // difference, +31.
                damage = -PlayerData.mCurrentHP + 1; // 1 because die at 0
                StaticData.CanSurviveHandler.SetDamage(damage - oldDamage);
                // Test passes only compute the capped value, so the passive-skill use is recorded
                // on real hits only.
                if (!isTesting && this._isPassiveSkill)
                {
                    this._caster.UsePassiveSkill();
                }
            }
        }
        // Also reached for non-lethal hits, so any real hit ends first-damage eligibility for the
        // round.
        if (!isTesting)
        {
            this._firstDamage = false;
        }
    }

    private void EndWholeRoundFunc()
    {
        this._firstDamage = true;
    }
}
