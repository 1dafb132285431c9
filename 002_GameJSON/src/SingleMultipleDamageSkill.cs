/*
 * Strikes one enemy at a time for _numHit hits, 0.15 s apart, inside a coroutine started by
 * Activate. Each hit takes its target from the player's locked selection or from the automatic
 * single-target chooser and counts how often the target switches. That count, set against the
 * enemies alive at the start, decides whether the target's death is checked right away or once at
 * the end. A special mode swaps the monster's effect property for the duration and restores it
 * afterwards. GUI buttons are disabled first and re-enabled 1.3 s after the last hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SingleMultipleDamageSkill : ActiveSkill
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


    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    float _damagePercent
    {
        set
        {
            _e_damagePercent.Value = value;
        }
        get
        {
            return _e_damagePercent.Value;
        }
    }
    /// <summary>
    /// Booleans are stored as 1 or 0 in an int param, and the getter treats only exactly 1 as true.
    /// </summary>
    OBDEZA.MIntParam _e_considerElement = new OBDEZA.MIntParam(defaultValue: 0);
    bool _considerElement
    {
        set
        {
            _e_considerElement.Value = value ? 1 : 0;
        }
        get
        {
            return _e_considerElement.Value == 1;
        }
    }

    OBDEZA.MIntParam _e_isSpecial = new OBDEZA.MIntParam(defaultValue: 0);
    bool _isSpecial
    {
        set
        {
            _e_isSpecial.Value = value ? 1 : 0;
        }
        get
        {
            return _e_isSpecial.Value == 1;
        }
    }

    OBDEZA.MFloatParam _e_overrideDamage = new OBDEZA.MFloatParam();
    float _overrideDamage
    {
        set
        {
            _e_overrideDamage.Value = value;
        }
        get
        {
            return _e_overrideDamage.Value;
        }
    }

    OBDEZA.MIntParam _e_considerDerfence = new OBDEZA.MIntParam(defaultValue: 0);
    bool _considerDerfence
    {
        set
        {
            _e_considerDerfence.Value = value ? 1 : 0;
        }
        get
        {
            return _e_considerDerfence.Value == 1;
        }
    }

    public SingleMultipleDamageSkill(int element, 
            int numHit, float damagePercent = 1.0f, 
            bool considerElement = true, bool considerDerfence = true, 
            float overrideDamage = 0,
            bool isSpecial = false)
    {
        isAttackSkill = true;
        _numHit = numHit;
        _damagePercent = damagePercent;
        _considerElement = considerElement;
        _isSpecial = isSpecial;
        this._overrideDamage = overrideDamage;
        this._considerDerfence = considerDerfence;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        CoroutineControl.instance.StartCoroutine(theFunction(playerMonsterInstance));
    }

    IEnumerator theFunction(PlayerMonsterInstance playerMonsterInstance)
    {

        GUILibObject.DisableGUIButton();

        int numOfOriginalTarget = Labyrinth.NumEnemyLeft();
        // Starts at -1 so that the first target found raises it to 0; after that it counts each
        // switch to a different enemy.
        int numChangeTarget = -1;
        EnemyInstance target = null;
        EnemyInstance lastTarget = null;
        bool skippedCheck = false;
        if (_isSpecial)
        {
            playerMonsterInstance.OverrideEffectProperty(20150401);
        }
        for (int i = 0; i < _numHit; i++)
        {
            if (Labyrinth.currentSelectedTarget != null)
            {
                target = Labyrinth.instance.GetLockedAttackTarget(Labyrinth.currentSelectedTarget,
                        playerMonsterInstance, playerMonsterInstance.mData.mAttack, 
                        playerMonsterInstance.mData.mElement, checkDie: false, explodeHPBar: false, decreaseBaseHurt: false, 8);
            }
            else
            {
                EnemyInstance tmpTarget = Labyrinth.instance.GetPlayerMonsterSingleAttackTagert(playerMonsterInstance,
                    playerMonsterInstance.mData.mAttack, playerMonsterInstance.mData.mElement, ignoreElement: false, checkFaint: true,
                    explodeHPBar: false, damageType: 8);
                // When the chooser finds nothing, target keeps the previous hit's enemy, so that
                // enemy is struck again; the hit is skipped only if no target has been found yet.
                if (tmpTarget != null)
                {
                    target = tmpTarget;
                }
            }
            if (target == null)
            {
                continue;
            }
            if (target != lastTarget)
            {
                numChangeTarget++;
            }
            lastTarget = target;
            // With no override, damage is mAttack × multiplyAttackRate × _damagePercent, e.g. 200
            // × 1.0 × 1.5 = 300; a non-zero _overrideDamage replaces it outright. When
            // _considerElement is false, the element is ignored and 0 is passed.
            Labyrinth.PlayerMonsterAttack(target, playerMonsterInstance,
                this._overrideDamage == 0 ? playerMonsterInstance.mData.mAttack * this.multiplyAttackRate * this._damagePercent :
                    this._overrideDamage,
                _considerDerfence, isCriticalHit: false, ignoreElement: !_considerElement,
                _considerElement ? playerMonsterInstance.mData.mElement : 0, 8);

            // Example with 3 enemies at the start: after 0 or 1 switches, 3 − 1 = 2 > 1, so the
            // death check runs 0.3 s after the hit. After a second switch, 3 − 2 = 1 and checks
            // are deferred to a single check on the final target. With one enemy, every check is
            // deferred.
            if (numOfOriginalTarget - numChangeTarget > 1)
            {
                CoroutineControl.instance.StartCoroutine(target.CheckDie(0.3f));
            }
            else
            {
                skippedCheck = true;
            }
            yield return new WaitForSeconds(0.15f);
        }

        // The effect override is kept until the attack effect's hit delay has passed after the
        // last hit, then reset to the monster's own id.
        if (_isSpecial)
        {
            yield return new WaitForSeconds(playerMonsterInstance.GetPlayerAttackEffect().GetHitDelayTime());
            playerMonsterInstance.OverrideEffectProperty(playerMonsterInstance.mData.id);
        }
        if (skippedCheck)
        {
            CoroutineControl.instance.StartCoroutine(target.CheckDie(1.3f));
        }
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1.3f));
    }

}
