/*
 * Lengthens every battle-zone enemy's mReadyRound by a fixed amount behind a short clock
 * animation. Activate only starts _DisplayClock, which blocks GUI buttons, shows the clock,
 * applies the change, saves and then unblocks the buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AddEnemyCDNoStatus : ActiveSkill
{
    public int _addRound;

    /// <summary>
    /// notUsed and id are accepted but never read; only addRound is kept.
    /// </summary>
    public AddEnemyCDNoStatus(int notUsed, int id, int addRound = 3)
    {
        extraSkillIcon = (int)IconIndex.ADD_ENEMY_CD;
        _addRound = addRound;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        ActiveSkillControl.instance.StartCoroutine(_DisplayClock());
    }

    private IEnumerator _DisplayClock()
    {
        GUILibObject.DisableGUIButton();

        yield return new WaitForSeconds(0.1f);

        GUILibObject.currentGUILayer = -10;
        GameObject clock = GameObject.Instantiate(Resources.Load("Clock"), BriviriaParticleBank.instance.EffectPos_T.position, BriviriaParticleBank.instance.EffectPos_T.rotation) as GameObject;
        clock.transform.Translate(0, 2, 0);
        GameObject.Destroy(clock, 1.3f);

        yield return new WaitForSeconds(0.4f);

        // This runs 0.4 s after the clock appears, while the clock is still shown, since it lives
        // 1.3 s.
        foreach (EnemyInstance enemyInstance in Labyrinth.BattleZoneEnemy)
        {
            enemyInstance.mData.mReadyRound += _addRound;
            enemyInstance.UpdateRoundDisplay();
        }

        RestoreGameplay.SaveGame();
        GUILibObject.EnableGUIButton();
    }
}
