/*
 * A pre-emptive strike that hits _hitNum times. On the battle-zone trigger it registers the enemy
 * and runs EnemyAttack. Unlike the single strike, it does not wait for the boss HP-bar kill effect
 * before showing the spinning element-coloured effect. In the OnBattle state it attacks once per
 * hit, with a 0.2 s pause before each one. It then clears the damage display, disables GUI buttons
 * if all enemies are dead, and returns control.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveStrikeMultiAttackEA : PreEmptive_EA
{
    private ParticleSystem effectPS;
    private Transform effectT;
    private Vector3 oriEffectPos;
    private readonly float _damage;
    private readonly float _settedDamage;
    /// <summary>
    /// Zero or a negative value gives no hits, but the effect and the cleanup still run.
    /// </summary>
    private readonly int _hitNum;
    GameObject effect_prefab = Resources.Load("BossResources/PreemptiveStrikePS") as GameObject;

    public PreEmptiveStrikeMultiAttackEA(float damage = 1, float settedDamage = 0, int hitNum = 1)
    {
        _damage = damage;
        _settedDamage = settedDamage;
        _hitNum = hitNum;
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
            // Example: hitNum 3 gives three attacks spaced 0.2 s apart, about 0.6 s in total
            // before the final 0.5 s pause.
            for (int i = 0; i < _hitNum; i++)
            {
                yield return new WaitForSeconds(0.2f);

                // A damage of exactly 1 uses the default attack and ignores settedDamage;
                // otherwise the damage is mAttack × damage + settedDamage.
                if (_damage == 1)
                {
                    Labyrinth.instance.EnemyStartAttack(_enemyInstance);
                }
                else
                {
                    Labyrinth.instance.EnemyStartAttack(_enemyInstance, _enemyInstance.mData.mAttack * _damage + _settedDamage);
                }
            }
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
