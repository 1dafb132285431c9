/*
 * A passive skill type whose constructor ignores its arguments and whose Activate, DeActivate and
 * helper methods all have empty bodies, so its own code changes no game state.
 */
using UnityEngine;

public class CriticalHitByCombo : PassiveSkill2
{
    public CriticalHitByCombo(float chance, float comboChance, float damagePercent, bool addLowBlood = false, float lowBlood = 0, float bonusChance = 0)
    {

    }

    public override void Activate(PlayerMonsterInstance caster)
    {

    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
    }

    void theFunction()
    {

    }

    void EnterBattleZoneFunc()
    {
    }

    void GetAlterPlayerHPFunc(float magnitude)
    {
    }

}
