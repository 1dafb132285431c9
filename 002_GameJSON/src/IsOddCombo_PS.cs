/*
 * Passive skill that, on each player attack, checks the parity of the displayed combo count. It
 * multiplies the attack power of every team monster above 0.1 by the even-combo factor or the
 * odd-combo factor. Activate stores the caster and subscribes to the attack event, and DeActivate
 * removes that subscription. When any monster is boosted, a sound plays, delayPlayerAttack is set
 * and the caster's UsePassiveSkill runs.
 */
using OBDEZA;
public class IsOddCombo_PS : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    private MFloatParam _e_damagePercentEvenCombo = new MFloatParam();
    private MFloatParam _e_minusHPPercentForOddCombo = new MFloatParam();
    private MFloatParam _e_damagePercentForOddCombo = new MFloatParam();
    /// <summary>
    /// damagePercentForOddCombo defaults to 1, which leaves odd combos with no boost and no side
    /// effects.
    /// </summary>
    public IsOddCombo_PS(float damagePercentForEvenCombo, float minusHPPercentForOddCombo, float damagePercentForOddCombo = 1)
    {
        _damagePercentEvenCombo = damagePercentForEvenCombo;
        _minusHPPercentForOddCombo = minusHPPercentForOddCombo;
        _damagePercentForOddCombo = damagePercentForOddCombo;
    }

    private float _damagePercentEvenCombo
    {
        get
        {
            return _e_damagePercentEvenCombo.Value;
        }

        set
        {
            _e_damagePercentEvenCombo.Value = value;
        }
    }

    private float _minusHPPercentForOddCombo
    {
        get
        {
            return _e_minusHPPercentForOddCombo.Value;
        }

        set
        {
            _e_minusHPPercentForOddCombo.Value = value;
        }
    }

    private float _damagePercentForOddCombo
    {
        get
        {
            return _e_damagePercentForOddCombo.Value;
        }

        set
        {
            _e_damagePercentForOddCombo.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    /// <summary>
    /// Must remove the same handler that Activate added. Otherwise, if Activate runs again, the
    /// handler would be subscribed twice and the factor applied twice per attack.
    /// </summary>
    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        // Zero counts as even, so a combo count of 0 takes this branch and applies the even
        // factor.
        if (Puzzle.protectedData.comboTextDisplayNum % 2 == 0)
        {
            bool shouldActive = false;
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercentEvenCombo;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    shouldActive = true;
                }
            }
            if (shouldActive)
            {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
                Labyrinth.delayPlayerAttack = true;
                _caster.UsePassiveSkill();
            }
        }
        else
        {
            // A factor of exactly 1 skips the whole branch. An odd combo then triggers no sound,
            // no delay and no UsePassiveSkill call, instead of doing a no-op multiply.
            if (_damagePercentForOddCombo != 1)
            {
                bool shouldActive = false;
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                    {
                        Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercentForOddCombo;
                        Labyrinth.LevelPlayerMonster[i].JumpDigital();
                        shouldActive = true;
                    }
                }
                if (shouldActive)
                {
                    AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
                    Labyrinth.delayPlayerAttack = true;
                    _caster.UsePassiveSkill();
                }
            }
        }
    }
}
