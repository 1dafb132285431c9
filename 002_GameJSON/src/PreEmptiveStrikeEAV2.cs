/*
 * A variant of the pre-emptive strike whose _type picks how the attack starts. Type 0 uses the
 * base class's event-driven activation, then registers the enemy and disables GUI buttons before
 * attacking. Type 1 attacks as soon as it is activated, unless a restore is in progress, and never
 * joins preEmptiveStrikeEnemy. Both types share EnemyAttack: it waits for the boss kill effect,
 * shows the spinning element-coloured effect, attacks in the OnBattle state, then clears the
 * damage display and returns control.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveStrikeEAV2 : PreEmptive_EA
{
    private ParticleSystem effectPS;
    private Transform effectT;
    private Vector3 oriEffectPos;
    private readonly float _damage;
    private readonly float _settedDamage;
    private readonly bool _usePlayerHpPercentage;
    /// <summary>
    /// 0 selects the event-driven path and 1 the immediate attack.
    /// </summary>
    private int _type;
    GameObject effect_prefab = Resources.Load("BossResources/PreemptiveStrikePS") as GameObject;

    public PreEmptiveStrikeEAV2(float damage = 1, float settedDamage = 0, bool usePlayerHpPercentage = false, int type = 0)
    {
        _damage = damage;
        _settedDamage = settedDamage;
        _usePlayerHpPercentage = usePlayerHpPercentage;
        _type = type;
    }

    /// <summary>
    /// For type 1 this override replaces the base activation: no events are hooked and no blocker is
    /// added, so SecondActivate and the event-driven path never run for it.
    /// </summary>
    protected override void _Activate()
    {
        if (_type == 1)
        {
            // While restoring, type 1 does nothing at activation.
            if (!RestoreGameplay.isRestoring)
            {
                GUILibObject.DisableGUIButton();
                CoroutineControl.instance.StartCoroutine(EnemyAttack());
            }
        }
        else
        {
            base._Activate();
        }
    }


    protected override void EnterBattleZoneFunction()
    {
        // Reached through the base activation, which the override above keeps for type 0.
        if (_type == 0)
        {
            Labyrinth.instance.preEmptiveStrikeEnemy.Add(_enemyInstance);
            GUILibObject.DisableGUIButton();
            CoroutineControl.instance.StartCoroutine(EnemyAttack());
        }
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON084);
    }

    #region CoreFunction
    IEnumerator EnemyAttack()
    {
        while (Labyrinth.instance.KillBossHPBarEffectPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        effectPS = Object.Instantiate(effect_prefab).GetComponent<ParticleSystem>();
        effectPS.startColor = Element.ELEMENTCOLOR[_enemyInstance.mData.mElement];
        GUI3DLib.changeDepth(4.5f);
        effectT = GUI3DLib.addGO(_enemyInstance.centerX, _enemyInstance.centerY, effectPS.transform);
        oriEffectPos = effectT.position;
        UpdateControl.myEvent += UpdateRotation;
        yield return CoroutineControl.wait1;
        Object.Destroy(effectT.gameObject);
        UpdateControl.myEvent -= UpdateRotation;

        // Damage modes: in player-HP mode, current HP × damage + settedDamage; a damage of exactly
        // 1 uses the default attack; otherwise mAttack × damage + settedDamage.
        if (RestoreGameplay.gameState == GameData.GameStateAfterRestore.OnBattle)
        {
            if (_usePlayerHpPercentage)
            {
                Labyrinth.instance.EnemyStartAttack(_enemyInstance, PlayerData.mCurrentHP * _damage + _settedDamage);
            }
            else if (_damage == 1)
            {
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
            }
            else
            {
                Labyrinth.instance.EnemyStartAttack(_enemyInstance, _enemyInstance.mData.mAttack * _damage + _settedDamage);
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
