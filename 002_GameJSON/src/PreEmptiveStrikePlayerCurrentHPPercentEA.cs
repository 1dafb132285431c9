/*
 * A pre-emptive strike whose damage always scales with the player's current HP. On the battle-zone
 * trigger it registers the enemy and runs EnemyAttack. EnemyAttack shows the spinning
 * element-coloured effect without waiting for the boss kill effect. In the OnBattle state it hits
 * once for current HP × damage + settedDamage. It then clears the damage display and returns
 * control.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveStrikePlayerCurrentHPPercentEA : PreEmptive_EA
{
    private ParticleSystem effectPS;
    private Transform effectT;
    private Vector3 oriEffectPos;
    private readonly float _damage;
    private readonly float _settedDamage;
    private GameObject effect_prefab = Resources.Load("BossResources/PreemptiveStrikePS") as GameObject;

    /// <summary>
    /// With the defaults, the hit equals the player's full current HP.
    /// </summary>
    public PreEmptiveStrikePlayerCurrentHPPercentEA(float damage = 1, float settedDamage = 0)
    {
        _damage = damage;
        _settedDamage = settedDamage;
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON084);
    }

    #region CoreFunction
    protected override void EnterBattleZoneFunction()
    {
        Labyrinth.instance.preEmptiveStrikeEnemy.Add(_enemyInstance);
        CoroutineControl.instance.StartCoroutine(EnemyAttack());
    }

    IEnumerator EnemyAttack()
    {
        effectPS = Object.Instantiate(effect_prefab).GetComponent<ParticleSystem>();
        effectPS.startColor = Element.ELEMENTCOLOR[_enemyInstance.mData.mElement];
        GUI3DLib.changeDepth(4.5f);
        effectT = GUI3DLib.addGO(_enemyInstance.centerX, _enemyInstance.centerY, effectPS.transform);
        oriEffectPos = effectT.position;
        UpdateControl.myEvent += UpdateRotation;
        yield return CoroutineControl.wait1;
        Object.Destroy(effectT.gameObject);
        UpdateControl.myEvent -= UpdateRotation;

        if (RestoreGameplay.gameState == GameData.GameStateAfterRestore.OnBattle)
        {
            // HP is read at hit time. Example: 800 current HP, damage 0.25 and settedDamage 10
            // give 210.
            Labyrinth.instance.EnemyStartAttack(_enemyInstance, PlayerData.mCurrentHP * _damage + _settedDamage);
        }

        yield return new WaitForSeconds(0.5f);
        Labyrinth.playerDamageDisplayHandler.EndAllDamage();

        if (Labyrinth.IsAllEnemyDead())
            GUILibObject.DisableGUIButton();

        ReturnControlToPlayer();
    }

    private void UpdateRotation()
    {
        // One revolution per second around the spawn point.
        effectT.RotateAround(oriEffectPos, Vector3.forward, 360 * Time.deltaTime);
    }
    #endregion
}
