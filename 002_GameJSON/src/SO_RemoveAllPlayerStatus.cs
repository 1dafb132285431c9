/*
 * Clears player statuses once on activation, only in the battle state and not during a restore. It
 * plays a removal effect and ends the player damage display. With no selector it clears all
 * statuses and all on/off active skills. With a selector it clears only statuses tied to the
 * selected monsters. Deactivation does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SO_RemoveAllPlayerStatus : SkillOutcome
{
    readonly GetPlayersObj _getPlayersObj;
    public SO_RemoveAllPlayerStatus(GetPlayersObj getPlayersObj = null)
    {
        this._getPlayersObj = getPlayersObj;
    }

    protected override void _Activate()
    {
        if (RestoreGameplay.isRestoring)
            return;

        // Outside battle the method returns before any status is removed.
        if (RestoreGameplay.gameState == RestoreGameplay.GameState.Battle)
        {
            // The effect is placed at the enemy's effect position converted to GUI camera space,
            // on the layer z for -14, and destroyed after 2 seconds.
            GameObject effect = UnityEngine.Object.Instantiate(Resources.Load("RemoveStatusEffect"), new Vector3(GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos).x, GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos).y, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
            UnityEngine.Object.Destroy(effect, 2.0f);
        }
        else
            return;

        Labyrinth.playerDamageDisplayHandler.EndAllDamage();

        if (_getPlayersObj == null)
        {
            Labyrinth.DeActivateAllStatus(true);

            OnOffActiveSkill.DeActivateAll();
        }
        else
        {
            PlayerMonsterInstance[] target = _getPlayersObj.Value;
            // Indices are gathered for all targets first, then each list is deactivated in one
            // call.
            List<int> statusEffectIndex = new List<int>();
            List<int> playerMonsterStatusIndex = new List<int>();
            for (int a = 0; a < target.Length; a++)
            {
                target[a].DeActivateSinglePlayerStatus();
                OnOffActiveSkill.DeActivateThis(target[a]);
                // Only the first statusCounter entries of Labyrinth.status are searched.
                // playerMonsterStatus is searched in full, with null slots skipped.
                for (int i = 0; i < Labyrinth.statusCounter; i++)
                {
                    if (Labyrinth.status[i]._playerMonsterInstance == target[a])
                    {
                        statusEffectIndex.Add(i);
                    }
                }
                for (int i = 0; i < Labyrinth.playerMonsterStatus.Length; i++)
                {
                    if (Labyrinth.playerMonsterStatus[i] != null && Labyrinth.playerMonsterStatus[i]._playerMonsterInstance == target[a])
                    {
                        playerMonsterStatusIndex.Add(i);
                    }
                }
            }
            Labyrinth.DeActivateStatus(statusEffectIndex.ToArray());
            Labyrinth.DeActivatePlayerMonsterStatus(playerMonsterStatusIndex.ToArray());
        }
    }
    protected override void _DeActivate()
    {
    }
}
