/*
 * A pre-emptive strike. On the battle-zone trigger it registers the enemy in preEmptiveStrikeEnemy
 * and runs EnemyAttack. EnemyAttack waits until the boss HP-bar kill effect finishes, spins an
 * element-coloured particle effect around its spawn point for CoroutineControl.wait1, and then
 * attacks once if the game is in battle. After half a second it clears the damage display. It
 * disables GUI buttons if all enemies are dead, then calls ReturnControlToPlayer, which also
 * removes the enemy from preEmptiveStrikeEnemy.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveStrikeEA : PreEmptive_EA
{
    private ParticleSystem effectPS;
    private Transform effectT;
    private Vector3 oriEffectPos;
    private readonly float _damage;
    private readonly float _settedDamage;
    private readonly bool _usePlayerHpPercentage;
    GameObject effect_prefab = Resources.Load("BossResources/PreemptiveStrikePS") as GameObject;

    /// <summary>
    /// A damage of exactly 1 selects the enemy's default attack, and settedDamage is then ignored
    /// unless player-HP mode is on.
    /// </summary>
    public PreEmptiveStrikeEA(float damage = 1, float settedDamage = 0, bool usePlayerHpPercentage = false)
    {
        _damage = damage;
        _settedDamage = settedDamage;
        _usePlayerHpPercentage = usePlayerHpPercentage;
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
        // Polls one frame at a time until the kill effect ends.
        while (Labyrinth.instance.KillBossHPBarEffectPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        effectPS = Object.Instantiate(effect_prefab).GetComponent<ParticleSystem>();
        effectPS.startColor = Element.ELEMENTCOLOR[_enemyInstance.mData.mElement];
        GUI3DLib.changeDepth(4.5f);
        effectT = GUI3DLib.addGO(_enemyInstance.centerX, _enemyInstance.centerY, effectPS.transform);
        oriEffectPos = effectT.position;
        // UpdateRotation runs only while the effect exists; it is unhooked right after the effect
        // is destroyed.
        UpdateControl.myEvent += UpdateRotation;
        yield return CoroutineControl.wait1;
        Object.Destroy(effectT.gameObject);
        UpdateControl.myEvent -= UpdateRotation;

        // Outside the OnBattle state no attack is made, but cleanup and ReturnControlToPlayer
        // still run. Example for the last branch: mAttack 200, damage 1.5 and settedDamage 50 give
        // 350.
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
        // Makes one full revolution per second around the spawn point, about the z axis.
        effectT.RotateAround(oriEffectPos, Vector3.forward, 360 * Time.deltaTime);
    }
    #endregion
}
