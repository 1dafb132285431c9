/*
 * Raises attack as the player's HP falls, and shows a face hint on the caster while HP sits at or
 * below the threshold. Activate subscribes the attack and HP-change hooks and starts
 * EnterBattleZoneFunc, which checks the hint once after one CoroutineControl.wait0. DeActivate
 * drops the two subscriptions. PerformPlayerAttackFunc derives a multiplier from the HP ratio and
 * applies it to each monster whose mAimPower is above 0.1.
 */
using System.Collections;

/// <summary>
/// 血量越少傷害越高的被動
/// </summary>
public class LessBloodMoreAttackLinear : PassiveSkill2
{
    /// <summary>
    /// Selects between one band from _maxHpPercent to full HP and a two-band split at half HP.
    /// </summary>
    readonly bool _isSingleCurve;

    PlayerMonsterInstance _caster;

    OBDEZA.MFloatParam _e_maxDamagePercent = new OBDEZA.MFloatParam();
    float _maxDamagePercent
    {
        get { return _e_maxDamagePercent.Value; }
        set { _e_maxDamagePercent.Value = value; }
    }

    OBDEZA.MFloatParam _e_maxHpPercent = new OBDEZA.MFloatParam();
    float _maxHpPercent
    {
        get { return _e_maxHpPercent.Value; }
        set { _e_maxHpPercent.Value = value; }
    }

    /// <summary>
    /// 當血量少於maxHpPersent時，會增加maxDamagePercent的倍傷
    /// </summary>
    /// <param name="maxDamagePercent">增加的倍傷</param>
    /// <param name="maxHpPercent">最大血量的百分比</param>
    /// <param name="isSingleCurve">是否使用單一線性曲線</param>
    public LessBloodMoreAttackLinear(float maxDamagePercent, float maxHpPercent = 0.2f, bool isSingleCurve = false)
    {
        _maxDamagePercent = maxDamagePercent;
        _maxHpPercent = maxHpPercent;
        _isSingleCurve = isSingleCurve;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPFunc;
        CoroutineControl.instance.StartCoroutine(EnterBattleZoneFunc());
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPFunc;
    }

    void PerformPlayerAttackFunc()
    {
        bool hasActiveSkill = false;
        float hpRate = PlayerData.mCurrentHP / PlayerData.mMaxHP;
        float percent = 1;
        if (!_isSingleCurve)
        {
            // Two bands: at or below _maxHpPercent the full _maxDamagePercent applies. Up to 0.5,
            // MathLib.GetValue gets the ends _maxHpPercent and 0.5 with values _maxDamagePercent
            // and 2; above 0.5, the ends 0.5 and 1 with values 2 and 1. With the 0.2 default, HP
            // at 10% gives _maxDamagePercent directly.
            if (hpRate <= _maxHpPercent)
                percent = _maxDamagePercent;
            else if (hpRate <= 0.5f)
                percent = MathLib.GetValue(_maxHpPercent, 0.5f, _maxDamagePercent, 2, hpRate);
            else
                percent = MathLib.GetValue(0.5f, 1f, 2, 1, hpRate);
        }
        else
        {
            // One band: MathLib.GetValue gets the ends _maxHpPercent and 1 with values
            // _maxDamagePercent and 1.
            if (hpRate <= _maxHpPercent)
                percent = _maxDamagePercent;
            else
                percent = MathLib.GetValue(_maxHpPercent, 1f, _maxDamagePercent, 1, hpRate);
        }
        // At full HP no monster is changed and the skill is not reported as used.
        if (PlayerData.mCurrentHP != PlayerData.mMaxHP)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * percent;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    hasActiveSkill = true;
                }
            }
            if (hasActiveSkill)
            {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), needBasicSettingTemp:true);
                Labyrinth.delayPlayerAttack = true;
                _caster.UsePassiveSkill();
            }
        }
    }

    IEnumerator EnterBattleZoneFunc()
    {
        yield return CoroutineControl.wait0;
        if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * _maxHpPercent && PlayerData.mCurrentHP > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
    }

    void GetAlterPlayerHPFunc(float magnitude)
    {
        // Judges the HP after the change by adding magnitude. A hit that brings HP down to the
        // threshold shows the hint, and one that drops HP to zero or below removes it.
        if (PlayerData.mCurrentHP + magnitude <= PlayerData.mMaxHP * _maxHpPercent && PlayerData.mCurrentHP + magnitude > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(_caster);
        }
    }
}
