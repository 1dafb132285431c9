/*
 * While active, heals the player by a fixed amount each time the finish-damage-enemy event fires,
 * and updates the heal display, the effect and the HP bar.
 */
using UnityEngine;

public class HealPlayerEveryTurnEA : NewEnemyAttribute
{
    bool _useAsWaveSkill;
    int _healAmount;

    public HealPlayerEveryTurnEA(int healAmount, bool useAsWaveSkill = false)
    {
        WaveSkillIconId = 1015;
        _useAsWaveSkill = useAsWaveSkill;
        _healAmount = healAmount;
    }

    public override void DeActivate(ref bool skipEnd)
    {
        // As a wave skill, the event handler is removed here directly, before the base
        // deactivation runs.
        if (_useAsWaveSkill) _DeActivate();
        base.DeActivate(ref skipEnd);
    }

    protected override void _Activate() 
    {
        SkillInstance.finishDamageEnemyEvent += _functionCalledEachTurn;
    }

    protected override void _DeActivate() 
    {
        SkillInstance.finishDamageEnemyEvent -= _functionCalledEachTurn;
    }

    void _functionCalledEachTurn(ref float delayTime)
    {
        Labyrinth.playerHealingDisplayHandler.GetHeal(_healAmount, false, true, false);
        Labyrinth.instance.ApplyEffectToPlayer(_healAmount);
        Labyrinth.instance.HpERcoverEffectPlay();
        Labyrinth.playerHealingDisplayHandler.EndDisplay(0.7f);
        // The bar never drops below 0.01 of full, so an HP ratio of 0 shows as 0.01.
        Labyrinth.newHPBar.ChangeTo(PlayerData.mCurrentHP / PlayerData.mMaxHP < 0.01f ? 0.01f : PlayerData.mCurrentHP / PlayerData.mMaxHP, 0.4f);
    }
}
