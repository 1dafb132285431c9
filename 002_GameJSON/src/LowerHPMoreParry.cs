/*
 * Passive skill that, on each HP change, recomputes a parry bonus that grows with the cube of the
 * missing-HP fraction. The new bonus replaces this skill's previous entry in the shared
 * parryManager.
 */
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;

public class LowerHPMoreParry : PassiveSkill2
{
    private MFloatParam _e_maxPercent = new MFloatParam();

    public LowerHPMoreParry(float maxPercent)
    {
        _maxPercent = maxPercent;
    }

    private float _maxPercent
    {
        get
        {
            return _e_maxPercent.Value;
        }

        set
        {
            _e_maxPercent.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPEvent;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPEvent;
    }

    void GetAlterPlayerHPEvent(float damage)
    {
        float hp = PlayerData.mCurrentHP + damage;
        if (hp < 0) hp = 0;
        // Example: max 100, HP after the change 50 and _maxPercent 0.4 give 0.5^3 * 0.4 = 0.05.
        float parryEffect = Mathf.Pow((PlayerData.mMaxHP - hp) / PlayerData.mMaxHP, 3) * _maxPercent;
        PlayerData.parryManager.Remove(this);
        // The old entry is removed first, so each skill keeps one entry. The bonus is scaled by
        // the share of parry not already covered by parryRate.
        PlayerData.parryManager.Add(parryEffect * (1 - PlayerData.parryRate), this);
    }
}
