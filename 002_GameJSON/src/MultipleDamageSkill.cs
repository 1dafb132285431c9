/*
 * Runs a multi-hit attack on every enemy inside a coroutine. Activate hands the work to
 * CoroutineControl, which calls PlayerMonsterFullAttack _numHit times, 0.15 s apart, with the
 * monster's attack scaled by multiplyAttackRate. It then schedules a death check for each enemy
 * and re-enables the GUI, both after 1.3 s. The buttons stay disabled for the whole sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultipleDamageSkill : ActiveSkill
{


    OBDEZA.MIntParam _e_numHit = new OBDEZA.MIntParam();
    int _numHit
    {
        set
        {
            _e_numHit.Value = value;
        }
        get
        {
            return _e_numHit.Value;
        }
    }
    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    int _element
    {
        set
        {
            _e_element.Value = value;
        }
        get
        {
            return _e_element.Value;
        }
    }
    /// <summary>
    /// Defaults to 1.0, so an unset rate leaves mAttack unchanged; e.g. mAttack 200 with a rate of
    /// 1.5 gives 300 per hit.
    /// </summary>
    OBDEZA.MFloatParam _e_multiplyAttackRate = new OBDEZA.MFloatParam(defaultValue: 1.0f);
    public float multiplyAttackRate
    {
        set
        {
            _e_multiplyAttackRate.Value = value;
        }
        get
        {
            return _e_multiplyAttackRate.Value;
        }
    }

    public MultipleDamageSkill(int element, int numHit)
    {
        isAttackSkill = true;
        _numHit = numHit;
        _element = element;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        CoroutineControl.instance.StartCoroutine(theFunction(playerMonsterInstance));
    }

    IEnumerator theFunction(PlayerMonsterInstance playerMonsterInstance)
    {

        GUILibObject.DisableGUIButton();


        // With _numHit 3 the loop waits 0.45 s in total; a _numHit of 0 or less skips straight to
        // the death checks.
        for (int i = 0; i < _numHit; i++)
        {

            Labyrinth.PlayerMonsterFullAttack(playerMonsterInstance, 8, _element, true,
                playerMonsterInstance.mData.mAttack * multiplyAttackRate);
            yield return new WaitForSeconds(0.15f);
        }

        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[i].CheckDie(1.3f));
        }
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1.3f));
    }

}
