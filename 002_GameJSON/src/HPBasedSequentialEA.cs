/*
 * Splits an enemy's HP into bands, each tied to its own enemy attribute, and keeps only the
 * current band's attribute active. When a hit would carry HP below the next threshold, the damage
 * is cut so HP stops exactly on it. Once that hit finishes, the enemy is marked survived: it takes
 * no damage for the rest of the round, its ready round is pushed back and the defence effect
 * shows. At the end of a round with a move, or when RestoreGameplay.reduceEnemyRound is set, the
 * mark clears and ActualActivate swaps to the new band's attribute.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class HPBasedSequentialEA : NewEnemyAttribute
{
    readonly OBDEZA.MFloatParam[] _hp;
    readonly EnemyAttribute[] _enemyAttribute;

    GameObject _defenceEffect;
    DefenceMagicCycle _defenceMC;

    OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_numRoundDelayAtChangeEA = new OBDEZA.MIntParam();
    OBDEZA.MFloatParam _e_surviveHPPercent = new OBDEZA.MFloatParam();
    OBDEZA.MIntParam _e_currentEAIndex = new OBDEZA.MIntParam();

    /// <summary>
    /// Set when a hit was cut to a threshold; FinishHurtEnemyFunc confirms or drops it, and it is
    /// not saved.
    /// </summary>
    bool _pendingSurvival;

    /// <summary>
    /// While true, all damage to this enemy is zeroed; cleared at the end of a round and carried by
    /// Save and Load.
    /// </summary>
    bool _survived;

    float _defenceMCScale = 0f;
    float _defenceMCFadeOutScale = 0f;

    public HPBasedSequentialEA(int id, float[] hp, EnemyAttribute[] enemyAttribute,
                               int numRoundDelayAtChangeEA = 1)
    {
        _id = id;
        _hp = ArrayLib.ToMHMFloatParamArray(hp);
        _enemyAttribute = enemyAttribute;

        _numRoundDelayAtChangeEA = numRoundDelayAtChangeEA;
    }

    int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }
    
    int _numRoundDelayAtChangeEA
    {
        get { return _e_numRoundDelayAtChangeEA.Value; }
        set { _e_numRoundDelayAtChangeEA.Value = value; }
    }

    float _surviveHPPercent
    {
        get { return _e_surviveHPPercent.Value; }
        set { _e_surviveHPPercent.Value = value; }
    }

    int _currentEAIndex
    {
        get { return _e_currentEAIndex.Value; }
        set { _e_currentEAIndex.Value = value; }
    }

    /// <summary>
    /// Requires at least two thresholds, one attribute per threshold and an enemy; otherwise
    /// nothing subscribes and no effect is created. During a restore the first ActualActivate is
    /// left to Load.
    /// </summary>
    protected override void _Activate()
    {
        if (_enemyAttribute != null &&
            _enemyAttribute.Length >= 2 &&
            _hp.Length >= 2 && _hp.Length == _enemyAttribute.Length &&
            _enemyInstance != null)
        {
            _enemyInstance.fadeInBossIcon = true;

            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
            SkillInstance.finishHurtEnemyEvent += FinishHurtEnemyFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

            // Both scales must be set before InitDefenceMC, which hands them to the
            // DefenceMagicCycle.
            _defenceMCScale = 2f;
            _defenceMCFadeOutScale = 10f;

            _defenceEffect = GameObject.Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
            _defenceMC = _defenceEffect.GetComponent<DefenceMagicCycle>();
            _defenceMC.transform.Translate(0f, 0f, -0.2f);
            _defenceMC.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f);
            InitDefenceMC();

            if (!RestoreGameplay.isRestoring)
                ActualActivate();
        }
    }

    protected override void _DeActivate()
    {
        if (_enemyAttribute != null)
        {
            // Every non-null attribute is deactivated, not only the current one; NewEnemyAttribute
            // types use their parameterless DeActivate, others the ref-bool overload with a
            // discarded flag.
            for (int i = 0; i < _enemyAttribute.Length; i++)
            {
                if (_enemyAttribute[i] != null)
                {
                    if (_enemyAttribute[i] is NewEnemyAttribute)
                        ((NewEnemyAttribute)(_enemyAttribute[i])).DeActivate();
                    else
                    {
                        bool dummy = false;
                        _enemyAttribute[i].DeActivate(ref dummy);
                    }
                }
            }
        }

        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.finishHurtEnemyEvent -= FinishHurtEnemyFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

        // The effect object is destroyed after a 1-second delay.
        Object.Destroy(_defenceEffect, 1f);
    }

    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage,
                                            int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
    {
        if (_enemyInstance == enemyInstance && !isTesting)
        {
            float hpPercent = GetHPPercent(_enemyInstance.mData.mCurrentHP);

            // Test calculations (isTesting) never reach this block, so they see the full damage.
            if (_survived)
            {
                damage = 0;
                oDamage = 0;
            }
            else if (hpPercent > _hp[_hp.Length - 1].Value)
            {
                // Picks the first threshold below the current HP. Example with thresholds 1.0 and
                // 0.5, max HP 1000 and HP 800: 0.8 is not above 1.0 but is above 0.5, so the floor
                // is 0.5. A 500 hit would leave 0.3, so damage becomes 800 - 500 = 300 and HP
                // lands on 500.
                for (int i = 0; i < _hp.Length; i++)
                {
                    if (hpPercent > _hp[i].Value)
                    {
                        _surviveHPPercent = _hp[i].Value;
                        break;
                    }
                }

                if (GetHPPercent(_enemyInstance.mData.mCurrentHP - damage) < _surviveHPPercent)
                {
                    damage = _enemyInstance.mData.mCurrentHP - _enemyInstance.mData.mMaxHP * _surviveHPPercent;

                    _pendingSurvival = true;
                }
            }
        }
    }

    void FinishHurtEnemyFunc(EnemyInstance ei)
    {
        if (ei == _enemyInstance)
        {
            if (_pendingSurvival)
            {
                // Survival counts only if HP actually ended at or below the floor once the hit
                // finished; _pendingSurvival clears either way.
                if (_enemyInstance.mData.mCurrentHP <= _enemyInstance.mData.mMaxHP * _surviveHPPercent)
                {
                    _survived = true;

                    // Adds _numRoundDelayAtChangeEA (1 by default) to mReadyRound and refreshes
                    // the display.
                    _enemyInstance.mData.mReadyRound += _numRoundDelayAtChangeEA;
                    _enemyInstance.UpdateRoundDisplay();

                    _defenceMC.Display(-1);
                }
            }

            _pendingSurvival = false;
        }
    }

    void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            _survived = false;

            ActualActivate();
        }
    }

    void ActualActivate()
    {
        int index = 0;

        // _survived is true here only when Load set it, since EndWholeRoundFunc clears it before
        // calling; the saved index is kept as it stands.
        if (_survived)
        {
            index = _currentEAIndex;
            _defenceMC.Display(-1);
        }
        else
        {
            float hpPercent = GetHPPercent(_enemyInstance.mData.mCurrentHP);

            // Takes the last threshold that HP is at or under: with thresholds 1.0 and 0.5, HP at
            // 0.7 gives index 0 and HP at 0.4 gives index 1.
            for (int i = 0; i < _hp.Length; i++)
            {
                if (hpPercent <= _hp[i].Value)
                {
                    index = i;
                }
            }

            // Changing band deactivates the old attribute, removes the boss icon and, after 0.5
            // seconds, the defence effect.
            if (index != _currentEAIndex && _enemyAttribute[_currentEAIndex] != null && _enemyAttribute[_currentEAIndex].GetIsActivated())
            {
                if (_enemyAttribute[_currentEAIndex] is NewEnemyAttribute)
                    ((NewEnemyAttribute)(_enemyAttribute[_currentEAIndex])).DeActivate();
                else
                {
                    bool dummy = false;
                    _enemyAttribute[_currentEAIndex].DeActivate(ref dummy);
                }
                
                _enemyInstance.DestroyBossIcon(_enemyInstance, true, true);
                CoroutineControl.instance.StartCoroutine(RemoveDefenceMC());
            }
        }

        // An attribute that is already active is not activated again, so repeated calls within one
        // band do nothing.
        if (_enemyAttribute[index] != null && !_enemyAttribute[index].GetIsActivated())
        {
            _enemyAttribute[index].Activate(_enemyInstance);
        }

        _currentEAIndex = index;
    }

    float GetHPPercent(float hp)
    {
        // Without an enemy every percent is 0.
        if (_enemyInstance == null)
            return 0;

        return hp / _enemyInstance.mData.mMaxHP;
    }

    void InitDefenceMC()
    {
        _defenceMC.Init((int)DefenceMagicCycle.State.ALONE, 0);
        _defenceMC.SetScale(_defenceMCScale);
        _defenceMC.SetFadeOutScale(_defenceMCFadeOutScale);
        _defenceMC.UseFadeOutScale(true);
    }

    IEnumerator RemoveDefenceMC()
    {
        yield return new WaitForSeconds(0.5f);
        _defenceMC.Remove(0);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        // Reserves a slot for the payload length, which is written last; here the length is 2.
        int save_i = saveArrayCounter++;

        saveArray[saveArrayCounter++] = (_survived ? 1 : 0);
        saveArray[saveArrayCounter++] = _currentEAIndex;

        saveArray[save_i] =  (saveArrayCounter - save_i - 1);
    }

    public override void Load(int[] saveArray) {
        if (saveArray != null) {

            int counter = 0;

            _survived = (saveArray[counter++] == 1 ? true : false);
            _currentEAIndex = saveArray[counter++];
        }

        // Runs even with no saved data, and takes the place of the ActualActivate that _Activate
        // skips while restoring.
        ActualActivate();
    }
}
