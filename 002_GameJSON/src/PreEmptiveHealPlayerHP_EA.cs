/*
 * A pre-emptive attribute that heals the player when its battle-zone trigger fires. The HealPlayer
 * coroutine spawns a growing heal effect under the enemy and shows the heal in three display
 * ticks. It then applies the full amount in one call, closes the display and removes the effect.
 * While the effect exists, UpdateEffectScale is hooked to UpdateControl.myEvent, and it is
 * unhooked right after the effect is destroyed.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveHealPlayerHP_EA : PreEmptive_EA
{
    private float _amount;
    private Transform effectT;
    private bool _overHeal;
    private GameObject healEffect = Resources.Load("BossResources/HealHP_EA_Effect") as GameObject;

    public PreEmptiveHealPlayerHP_EA(float amount, bool overHeal = true)
    {
        _amount = amount;
        _overHeal = overHeal;
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON098);
    }

    #region CoreFunction
    protected override void EnterBattleZoneFunction()
    {
        CoroutineControl.instance.StartCoroutine(HealPlayer());
    }
    
    private IEnumerator HealPlayer()
    {
        if (_amount > PlayerData.mMaxHP)
        {
            // Only amounts above max HP are changed, and the change is written back to _amount.
            // Example: max 1000, current 600, amount 1500 gives 1000 with overHeal, or 400 without
            // it.
            _amount = _overHeal ? PlayerData.mMaxHP : PlayerData.mMaxHP - PlayerData.mCurrentHP;
        }

        effectT = Object.Instantiate(healEffect, _enemyInstance.effectPos + new Vector3(0, -_enemyInstance.height / 2, 0), Quaternion.identity).transform;
        UpdateControl.myEvent += UpdateEffectScale;

        yield return new WaitForSeconds(0.6f);
        // Each tick only displays a third of the amount; the real heal is the single
        // ApplyEffectToPlayer call below.
        Labyrinth.playerHealingDisplayHandler.GetHeal(_amount / 3);
        yield return new WaitForSeconds(0.3f);
        Labyrinth.playerHealingDisplayHandler.GetHeal(_amount / 3);
        yield return new WaitForSeconds(0.3f);
        Labyrinth.playerHealingDisplayHandler.GetHeal(_amount / 3);
        yield return new WaitForSeconds(0.6f);
        Labyrinth.instance.ApplyEffectToPlayer(_amount, true, false);
        alreadyAttacked = 1;
        yield return new WaitForSeconds(0.1f);

        Labyrinth.playerHealingDisplayHandler.EndDisplay();

        Object.Destroy(effectT.gameObject);
        UpdateControl.myEvent -= UpdateEffectScale;
        ReturnControlToPlayer();
    }

    private void UpdateEffectScale()
    {
        // The scale compounds every frame. With widthPortion 3 the factor is 1 + 0.5·dt per frame,
        // which is about ×1.65 over one second.
        effectT.localScale *= 1 + _enemyInstance.mData.widthPortion * (1f / 6f) * Time.deltaTime;
    }
    #endregion
}
