/*
 * Removes player statuses and on/off active skills when this enemy's pre-emptive attribute fires,
 * either at once on activation or in a timed sequence on entering the battle zone. With no
 * GetPlayersObj everything is cleared; otherwise only the statuses owned by the selected player
 * monsters are found and removed. The effect plays only in the RANDOMMONSTERBATTLEZONE state, and
 * every exit of the instant path and of the coroutine ends with ReturnControlToPlayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RemoveAllPlayerStatusEA : PreEmptive_EA
{
    readonly bool _castInstantly;
    readonly GetPlayersObj _getPlayersObj;
    public RemoveAllPlayerStatusEA(GetPlayersObj getPlayersObj = null, bool castInstantly = false)
    {
        _castInstantly = castInstantly;
        _getPlayersObj = getPlayersObj;
    }

    protected override void CastOnActivateFunction()
    {
        // When not instant, this method does nothing; EnterBattleZoneFunction runs the coroutine
        // instead.
        if (_castInstantly)
        {
            // During a restore, the effect and the removal are skipped and control is handed back
            // directly.
            if (RestoreGameplay.isRestoring)
            {
                ReturnControlToPlayer();
                return;
            }
            if (RestoreGameplay.gameState == RestoreGameplay.GameState.RANDOMMONSTERBATTLEZONE)
            {
                // The effect is placed at the enemy's effect point converted to GUI camera space,
                // at the depth GUILib gives for -14, and is destroyed after 2 s.
                GameObject RSEEprfab = Instantiate(Resources.Load("RemoveStatusEffect"), new Vector3(GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos).x, GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos).y, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
                Destroy(RSEEprfab, 2);
            }
            else
            {
                ReturnControlToPlayer();
                return;
            }

            Labyrinth.playerDamageDisplayHandler.EndAllDamage();
            // A null selector clears every status and every on/off active skill.
            if (_getPlayersObj == null)
            {
                Labyrinth.DeActivateAllStatus(true);
                OnOffActiveSkill.DeActivateAll();
            }
            else
            {
                PlayerMonsterInstance[] _playerMonsterInstances = _getPlayersObj.Value;
                List<int> statusList = new List<int>();
                List<int> playerMonsterList = new List<int>();
                for (int i = 0; i < _playerMonsterInstances.Length; i++)
                {
                    _playerMonsterInstances[i].DeActivateSinglePlayerStatus();
                    OnOffActiveSkill.DeActivateThis(_playerMonsterInstances[i]);
                    // Only the first statusCounter entries of Labyrinth.status are scanned;
                    // playerMonsterStatus is scanned in full, skipping null slots.
                    for (int j = 0; j < Labyrinth.statusCounter; j++)
                    {
                        if (Labyrinth.status[j]._playerMonsterInstance == _playerMonsterInstances[i])
                        {
                            statusList.Add(j);
                        }
                    }
                    for (int j = 0; j < Labyrinth.playerMonsterStatus.Length; j++)
                    {
                        if (Labyrinth.playerMonsterStatus[j] != null && Labyrinth.playerMonsterStatus[j]._playerMonsterInstance == _playerMonsterInstances[i])
                        {
                            playerMonsterList.Add(j);
                        }
                    }
                }
                // Indices are collected across all selected monsters first and then removed with
                // one call per list after the loop.
                Labyrinth.DeActivateStatus(statusList.ToArray());
                Labyrinth.DeActivatePlayerMonsterStatus(playerMonsterList.ToArray());
            }
            ReturnControlToPlayer();
        }
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON186);
    }

    protected override void EnterBattleZoneFunction()
    {
        if (!_castInstantly)
        {
            CoroutineControl.instance.StartCoroutine(EnterBattleZoneFunction2());
        }
    }

    IEnumerator EnterBattleZoneFunction2()
    {
        // The coroutine first yields CoroutineControl.wait0 and then checks the game state.
        yield return CoroutineControl.wait0;
        if (RestoreGameplay.gameState == RestoreGameplay.GameState.RANDOMMONSTERBATTLEZONE)
        {
            GameObject RSEEprfab = Instantiate(Resources.Load("RemoveStatusEffect"), new Vector3(GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos).x, GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos).y, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
            Destroy(RSEEprfab, 2);
        }
        else
        {
            ReturnControlToPlayer();
            yield break;
        }
        // Statuses are removed 0.8 s after the effect spawns, and control returns 0.2 s after
        // that.
        yield return new WaitForSeconds(0.8f);
        Labyrinth.playerDamageDisplayHandler.EndAllDamage();
        if (_getPlayersObj == null)
        {
            Labyrinth.DeActivateAllStatus(true);
            OnOffActiveSkill.DeActivateAll();
        }
        else
        {
            // This is the same per-monster gathering as the instant path: each selected monster's
            // own status and on/off skill are switched off, then its indices in both status arrays
            // are removed in batch.
            PlayerMonsterInstance[] _playerMonsterInstances = _getPlayersObj.Value;
            List<int> statusList = new List<int>();
            List<int> playerMonsterList = new List<int>();
            for (int i = 0; i < _playerMonsterInstances.Length; i++)
            {
                _playerMonsterInstances[i].DeActivateSinglePlayerStatus();
                OnOffActiveSkill.DeActivateThis(_playerMonsterInstances[i]);
                for (int j = 0; j < Labyrinth.statusCounter; j++)
                {
                    if (Labyrinth.status[j]._playerMonsterInstance == _playerMonsterInstances[i])
                    {
                        statusList.Add(j);
                    }
                }
                for (int j = 0; j < Labyrinth.playerMonsterStatus.Length; j++)
                {
                    if (Labyrinth.playerMonsterStatus[j] != null && Labyrinth.playerMonsterStatus[j]._playerMonsterInstance == _playerMonsterInstances[i])
                    {
                        playerMonsterList.Add(j);
                    }
                }
            }
            Labyrinth.DeActivateStatus(statusList.ToArray());
            Labyrinth.DeActivatePlayerMonsterStatus(playerMonsterList.ToArray());
        }
        yield return new WaitForSeconds(0.2f);
        ReturnControlToPlayer();
    }
}
