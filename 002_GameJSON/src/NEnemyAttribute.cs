/*
 * Defines enemy attributes that subscribe to static SkillInstance events when activated and
 * unsubscribe when deactivated. Two damage modifiers record, per element, whether a combo eaten
 * this round held level-2 gems, then scale or cap normal-attack damage to their own enemy from
 * that record until the whole round ends. A retaliation attribute adds up the normal-attack damage
 * its enemy takes in a round and, when enemies attack, starts a coroutine that strikes back one or
 * more times. A bomb attribute hides bombs under random gems on the first gem move of a round and
 * empties the time bar when the dragged gem enters a bomb cell. It uncovers, removes or rebuilds
 * those bombs on finger up, combo eating and the start of the player round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Normal attacks on this enemy from an element whose combo this round ate at least one Lv2 gem are
/// weakened: multiplied by the multiplier (default 0.25), or, in full-immune mode, capped at 1
/// after defence. Other elements hit normally.
/// </summary>
public class ChangeDamageWithLv2Gem : NewEnemyAttribute
{
    /// <summary>
    /// One flag per element, indexed by element number, for elements 0 to 6. It is replaced with a
    /// fresh array at whole-round end, so flags last exactly one whole round.
    /// </summary>
    OBDEZA.MBoolArray _blockThisElementDamage = new OBDEZA.MBoolArray(7);

    /// <summary>
    /// Both settings live in OBDEZA param wrappers and are read and written only through the
    /// private properties below.
    /// </summary>
    readonly OBDEZA.MBoolParam _e_isFullImmune = new OBDEZA.MBoolParam(false);
    readonly OBDEZA.MFloatParam _e_damageMultiplier = new OBDEZA.MFloatParam();

    public ChangeDamageWithLv2Gem(bool isFullImmune, float damageMultiplier = 0.25f)
    {
        _isFullImmune = isFullImmune;
        _damageMultiplier = damageMultiplier;
    }

    bool _isFullImmune { get { return _e_isFullImmune.Value; } set { _e_isFullImmune.Value = value; } }
    float _damageMultiplier { get { return _e_damageMultiplier.Value; } set { _e_damageMultiplier.Value = value; } }

    protected override void _Activate()
    {

        // The icon shows which of the two modes is active.
        if (_isFullImmune) _enemyInstance.DisplayBossIcon(IconIndex.ICON125);
        else _enemyInstance.DisplayBossIcon(IconIndex.ICON126);

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        // Only one damage hook is attached, chosen by the mode at activation time; the two hooks
        // act at different stages, before and after defence.
        if (_isFullImmune)
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        else
            SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        // Both damage hooks are detached whatever the mode, because removing a delegate that was
        // never added leaves a C# event unchanged.
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
    }


    void EndWholeRoundFunc()
    {
        _blockThisElementDamage = new OBDEZA.MBoolArray(7);
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // The flag is only ever set here; once true, later combos of the same element cannot clear
        // it before the round ends.
        if (numEatenLv2 != 0)
        {
            _blockThisElementDamage[element] = true;
        }
    }

    /// <summary>
    /// This runs for every enemy's damage, so the instance check limits the effect to the enemy
    /// owning this attribute.
    /// </summary>
    void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1)
    {
        if (enemyInstance == _enemyInstance)
        {
            // Test calculations return untouched damage, so previews show the unscaled value.
            if (isTesting) return;
            if (attackType != AttackType.normalAttack) return;

            // Example: a flagged element dealing 400 with the default multiplier becomes 400 *
            // 0.25 = 100; unflagged elements keep 400.
            if (_blockThisElementDamage[element])
                damage = damage * _damageMultiplier;
        }
    }

    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if (enemyInstance == _enemyInstance)
        {
            if (isTesting) return;
            if (attackType != AttackType.normalAttack) return;

            // Capping only lowers values: 350 becomes 1, while 0.5 stays 0.5.
            if (_blockThisElementDamage[element])
                if (damage > 1) damage = 1;
        }
    }
}

/// <summary>
/// Mirror of ChangeDamageWithLv2Gem: here attacks from elements that did not eat any Lv2 gem this
/// round are reduced or capped. Elements whose combos ate Lv2 gems hit at full damage.
/// </summary>
public class ChangeDamageWithLv1Gem : NewEnemyAttribute
{
    /// <summary>
    /// Per-element flags, set true by a Lv2-gem combo and rebuilt empty at whole-round end.
    /// </summary>
    OBDEZA.MBoolArray _blockThisElementDamage = new OBDEZA.MBoolArray(7);

    readonly OBDEZA.MBoolParam _e_isFullImmune = new OBDEZA.MBoolParam(false);
    readonly OBDEZA.MFloatParam _e_damageMultiplier = new OBDEZA.MFloatParam();

    public ChangeDamageWithLv1Gem(bool isFullImmune, float damageMultiplier = 0.25f)
    {
        _isFullImmune = isFullImmune;
        _damageMultiplier = damageMultiplier;
    }

    bool _isFullImmune { get { return _e_isFullImmune.Value; } set { _e_isFullImmune.Value = value; } }
    float _damageMultiplier { get { return _e_damageMultiplier.Value; } set { _e_damageMultiplier.Value = value; } }

    protected override void _Activate()
    {
        if (_isFullImmune) _enemyInstance.DisplayBossIcon(IconIndex.ICON125);
        else _enemyInstance.DisplayBossIcon(IconIndex.ICON126);

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        if (_isFullImmune)
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        else
            SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
    }

    void EndWholeRoundFunc()
    {
        _blockThisElementDamage = new OBDEZA.MBoolArray(7);
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Only a positive Lv2 count marks the element.
        if (numEatenLv2 > 0) _blockThisElementDamage[element] = true;
    }

    void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1)
    {
        if (enemyInstance == _enemyInstance)
        {
            if (isTesting) return;
            if (attackType != AttackType.normalAttack)  return;

            // Note the negation: an element with no Lv2 combo this round dealing 400 becomes 400 *
            // 0.25 = 100.
            if (!_blockThisElementDamage[element])
                damage = damage * _damageMultiplier;
        }
    }

    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if (enemyInstance == _enemyInstance)
        {
            if (isTesting) return;
            if (attackType != AttackType.normalAttack)
                return;
            // An unmarked element's hit of 350 after defence drops to 1; a marked element keeps
            // 350.
            if (!_blockThisElementDamage[element])
                if (damage > 1) damage = 1;
        }
    }
}


/// <summary>
/// Adds up normal-attack damage this enemy takes during a whole round and strikes the player back
/// when enemies attack. The counter resets at whole-round end.
/// </summary>
public class RetributeEA_V2 : NewEnemyAttribute
{
    /// <summary>
    /// Running total for the current whole round. The coroutine reads it but never clears it; only
    /// EndWholeRoundFunction resets it.
    /// </summary>
    float accumulatedDamage = 0;

    readonly float _damagePercent;
    readonly int _numTimeAttack;
    readonly bool _onlyCountLv1GemAttack;
    readonly bool _useEnemyAttackValue;
    /// <summary>
    /// When zero or more, each strike deals this fraction of PlayerData.mMaxHP instead of a share
    /// of the collected damage.
    /// </summary>
    readonly float _isDamagePlayerPercent;

    /// <summary>
    /// Filled by EnemyAttribute.HaveBlockedThisType for the retribute type; each entry is applied
    /// below as a percentage.
    /// </summary>
    int[] entendValue;

    readonly OBDEZA.MIntParam _e_attackTime = new OBDEZA.MIntParam();

    public RetributeEA_V2(float damagePercent, int numTimeAttack = 1, bool onlyCountLv1GemAttack = false, bool useEnemyAttackValue = false, float isDamagePlayerPercent = -1, int attackTime = 0)
    {
        _damagePercent = damagePercent;
        _numTimeAttack = numTimeAttack;
        _onlyCountLv1GemAttack = onlyCountLv1GemAttack;
        _useEnemyAttackValue = useEnemyAttackValue;
        _isDamagePlayerPercent = isDamagePlayerPercent;
        _attackTime = attackTime;
    }

    int _attackTime
    {
        get { return _e_attackTime.Value; }
        set { _e_attackTime.Value = value; }
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON023);
        // Selects where damage is counted. 0 uses getHurtDamageEvent, 1 uses the after-defence
        // damage hook, and any other value attaches neither, so nothing is collected.
        switch (_attackTime)
        {
            case 0:
                SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
                break;
            case 1:
                SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
                break;
        }
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunction;
        SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunction;

    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunction;
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunction;
    }

    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element,
        EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        // AttackType.IsAttackType restricts counting to normal attacks on this enemy.
        if (enemyInstance == _enemyInstance && AttackType.IsAttackType(AttackType.normalAttack, attackType))
        {
            if (_onlyCountLv1GemAttack)
            {
                // With the Lv1-only option, damage of an element that erased Lv2 gems this round,
                // per Puzzle.haveErasedLv2EachRound, is ignored.
                if (!Puzzle.haveErasedLv2EachRound[element]) accumulatedDamage += damage;
            }
            else accumulatedDamage += damage;
        }
    }

    void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
    {
        if (enemyInstance == _enemyInstance && AttackType.IsAttackType(AttackType.normalAttack, attackType))
        {
            if (_onlyCountLv1GemAttack)
            {
                // Same counting rule as the after-defence hook, used when _attackTime is 0.
                if (!Puzzle.haveErasedLv2EachRound[element]) accumulatedDamage += damage;
            }
            else accumulatedDamage += damage;
        }
    }

    void PerformEnemyAttackFunction()
    {
        // The coroutine runs on CoroutineControl.instance, so the event call returns at once while
        // the strikes play out over time.
        CoroutineControl.instance.StartCoroutine(PerformEnemyAttackFunction2());
    }

    IEnumerator PerformEnemyAttackFunction2()
    {
        // No strike happens when nothing was collected or the enemy is dead, about to die or
        // hidden.
        if (accumulatedDamage > 0 && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
        {
            int tmpNumTimeAttack = _numTimeAttack;
            // If multiple attacks are blocked, the attribute strikes only once, whatever
            // _numTimeAttack says.
            if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack))
            {
                tmpNumTimeAttack = 1;
            }
            // EndWholeRoundFunction sets this to -1, so the first retaliation in a round reserves
            // 0.2 s per strike plus 0.2 s; for example 3 strikes give 0.8. Values of 0.4 or more
            // are left as they are.
            if (Labyrinth.waitToPerformEnemyAttackTime < 0.4f)
            {
                Labyrinth.waitToPerformEnemyAttackTime = 0.2f * (tmpNumTimeAttack) + 0.2f;
            }
            // Percent mode: each strike subscribes SetAbsoluteDamage once, so the next
            // player-damage pass is forced to the same max-HP-based value.
            if (_isDamagePlayerPercent >= 0)
            {
                for (int i = 0; i < tmpNumTimeAttack; i++)
                {
                    SkillInstance.alterToPlayerDamage3Event += SetAbsoluteDamage;
                    Labyrinth.instance.EnemyStartAttack(_enemyInstance, -_isDamagePlayerPercent * PlayerData.mMaxHP);

                    // Strikes are spaced by the attack effect's hit delay plus 0.2 s, or by 0.2 s
                    // when the enemy has no attack effect.
                    yield return new WaitForSeconds(_enemyInstance.GetEnemyAttackEffect() == null ? 0.2f : _enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f);
                }
            }
            else
            {
                float damage = 0;
                // Example: 1200 collected with _damagePercent 0.5 gives 600; with
                // _useEnemyAttackValue the enemy's mAttack replaces the 1200.
                if (_useEnemyAttackValue) damage = _enemyInstance.mData.mAttack * _damagePercent;
                else damage = accumulatedDamage * _damagePercent;

                // Each blocking value scales the damage as a percent in turn; an entry of 50 turns
                // 600 into 300, and a second entry of 50 would give 150.
                if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.retribute, ref entendValue))
                {
                    for (int a = 0; a < entendValue.Length; a++)
                    {
                        damage = damage * entendValue[a] / 100;
                    }
                }

                for (int i = 0; i < tmpNumTimeAttack; i++)
                {
                    Labyrinth.instance.EnemyStartAttack(_enemyInstance, damage);
                    yield return new WaitForSeconds(_enemyInstance.GetEnemyAttackEffect() == null ? 0.2f : _enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f);
                }
            }
        }
    }
    /// <summary>
    /// Overwrites the player damage with _isDamagePlayerPercent * mMaxHP, negated; for example 0.1
    /// with 5000 max HP sets -500.
    /// </summary>
    void SetAbsoluteDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        damage = -_isDamagePlayerPercent * PlayerData.mMaxHP;
        // The handler removes itself after one real use, but stays attached through test passes so
        // the real hit still gets the value.
        if (!isTesting) SkillInstance.alterToPlayerDamage3Event -= SetAbsoluteDamage;
    }




    /// <summary>
    /// Also resets the shared wait time so the next round's first retaliation sets it again.
    /// </summary>
    void EndWholeRoundFunction()
    {
        accumulatedDamage = 0;
        Labyrinth.waitToPerformEnemyAttackTime = -1;
    }



}

/// <summary>
/// Hides bombs under random gems when the first gem is moved in a round. Dragging onto a bomb cell
/// triggers the touched outcome and ends the time bar. Bombs are uncovered on finger up, when
/// eaten, or, with a not-erased outcome, at the next player round start, which also rebuilds them.
/// </summary>
public class InvisibleBombGemEA : BombGemParent
{
    /// <summary>
    /// When set, bomb gems show a sleeping icon loaded in Activate, and the bomb picture stays
    /// hidden.
    /// </summary>
    bool _useSleepingIcon;

    /// <summary>
    /// Cell of the latest finger-down; DisplayBomb keeps bombs out of its row and column.
    /// </summary>
    OBDEZA.MIntParam _e_fingerDownXIndex = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_fingerDownYIndex = new OBDEZA.MIntParam();
    int _fingerDownXIndex { get { return _e_fingerDownXIndex.Value; } set { _e_fingerDownXIndex.Value = value; } }
    int _fingerDownYIndex { get { return _e_fingerDownYIndex.Value; } set { _e_fingerDownYIndex.Value = value; } }



    Material _mat = null;
    OBDEZA.MIntParam _e_nOfBomb = new OBDEZA.MIntParam();
    public int _nOfBomb
    {
        get { return _e_nOfBomb.Value; }
        set { _e_nOfBomb.Value = value; }
    }

    /// <summary>
    /// When not null, the bomb count is re-read from this value, cast to int, each time bombs are
    /// built; 2.7 becomes 2.
    /// </summary>
    FloatInterface _overrideNOfBomb;

    /// <summary>
    /// _bombXIndices, _bombYIndices and _bombGemList are parallel lists, one entry per placed bomb.
    /// The Transform, GameObject and Renderer lists hold the bomb pictures made by CreateBomb.
    /// </summary>
    List<OBDEZA.MIntParam> _bombXIndices = new List<OBDEZA.MIntParam>();
    List<OBDEZA.MIntParam> _bombYIndices = new List<OBDEZA.MIntParam>();
    List<PuzzleGem> _bombGemList = new List<PuzzleGem>();
    List<GameObject> _bombGOList = new List<GameObject>();
    List<Renderer> _bombRList = new List<Renderer>();
    List<Transform> _bombTList = new List<Transform>();

    /// <summary>
    /// True until the first gem move of a round; that move places the bombs and sets it false, and
    /// whole-round end sets it true again.
    /// </summary>
    OBDEZA.MBoolParam _e_notMovingGem = new OBDEZA.MBoolParam(false);
    bool _notMovingGem { get { return _e_notMovingGem.Value; } set { _e_notMovingGem.Value = value; } }

    public InvisibleBombGemEA(int nOfBomb, SkillOutcome skillOutcomeWhenBombTouched = null, bool useSleepingIcon = false, SkillOutcome skillOutComeWhenAnyBombNotErased = null)
    {
        _useSleepingIcon = useSleepingIcon;
        _nOfBomb = nOfBomb;
        _skillOutcomeWhenBombTouched = skillOutcomeWhenBombTouched;
        _skillOutComeWhenAnyBombNotErased = skillOutComeWhenAnyBombNotErased;
        _overrideNOfBomb = null;
    }

    public InvisibleBombGemEA(FloatInterface overrideNOfBomb, SkillOutcome skillOutcomeWhenBombTouched = null, bool useSleepingIcon = false, SkillOutcome skillOutComeWhenAnyBombNotErased = null)
    {
        _useSleepingIcon = useSleepingIcon;
        _nOfBomb = 0;
        _skillOutcomeWhenBombTouched = skillOutcomeWhenBombTouched;
        _skillOutComeWhenAnyBombNotErased = skillOutComeWhenAnyBombNotErased;
        _overrideNOfBomb = overrideNOfBomb;
    }

    /// <summary>
    /// Builds the hidden bomb pictures at once, but bombs are placed only on the first gem move,
    /// since _notMovingGem is set true here.
    /// </summary>
    public override void Activate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON151);
        _enemyInstance = enemyInstance;
        _enemyInstance.dieEvent += DeActivate;
        SkillInstance.exitGameplayEvent += DeActivate;

        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.endWholeRoundForExtraMoveGemEvent += EndWholeRoundFunc;
        SkillInstance.movingGemEvent += MovingGemFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;

        CreateBomb();
        _notMovingGem = true;
        bombEffect = GameplayResourcesLoader.LoadPrefab(GameplayResourcesLoader.PrefabID.Death02_BombGemBossEffect);

        SkillInstance.gameOverEvent += GameOverFunc;
        SkillInstance.fingerDownEvent += FingerDownFunc;
        if (_useSleepingIcon)
        {
            _mat = Resources.Load("BossResources/sleepBombGemMat") as Material;
        }
    }

    public void DeActivate(EnemyInstance enemyInstance = null)
    {
        // While the enemy has an evolution and no merge is under way, deactivation does nothing:
        // every handler and bomb picture stays in place.
        if (_enemyInstance.mData.haveEvolution && RestoreGameplay.isMergingMonster == false)
        {
            return;
        }
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.endWholeRoundForExtraMoveGemEvent -= EndWholeRoundFunc;
        SkillInstance.movingGemEvent -= MovingGemFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.gameOverEvent -= GameOverFunc;
        SkillInstance.fingerDownEvent -= FingerDownFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        // GameObjects are destroyed before their lists are cleared, since DestoryAllBomb walks
        // _bombGOList.
        DestoryAllBomb();


        _bombXIndices = new List<OBDEZA.MIntParam>();
        _bombYIndices = new List<OBDEZA.MIntParam>();
        _bombGemList.Clear();
        _bombGOList.Clear();
        _bombRList.Clear();
        _bombTList.Clear();
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Walks the first numEaten entries of eatenGem, so that array must hold at least that many
        // gems. Each eaten cell removes at most one matching bomb.
        for (int a = 0; a < numEaten; a++)
        {
            if (_bombGemList != null && _bombGemList.Count > 0)
            {
                int removeListIndex = -1;
                for (int i = 0; i < _bombGemList.Count; i++)
                {
                    if (_bombGemList[i] != null && _bombGemList[i].colIndex == eatenGem[a].colIndex && _bombGemList[i].rowIndex == eatenGem[a].rowIndex)
                    {
                        // BombEaten needs the index while the gem is still in _bombGemList, so the
                        // removal comes after it.
                        BombEaten(i);
                        removeListIndex = i;
                        break;
                    }
                }
                if(removeListIndex >= 0)
                {
                    _bombGemList.RemoveAt(removeListIndex);
                }
            }
        }



    }
    /// <summary>
    /// Must run before _bombGemList.RemoveAt, because the gem is read by bombIndex. The X and Y
    /// index lists are trimmed here, and the entries of _bombRList, _bombTList and _bombGOList are
    /// moved to the end so those lists keep their length.
    /// </summary>
    void BombEaten(int bombIndex)
    {
        _bombRList[bombIndex].enabled = false;
        _bombGemList[bombIndex].myR.enabled = true;
        if (_useSleepingIcon)
        {
            _bombGemList[bombIndex].DestroyAppendIcon(_enemyInstance.fakeEnemyIndex);
        }
        _bombGemList[bombIndex].RemoveBlock();
        _bombXIndices.RemoveAt(bombIndex);
        _bombYIndices.RemoveAt(bombIndex);
        _bombRList[bombIndex].enabled = false;
        _bombGemList[bombIndex].myR.enabled = true;
        if (_useSleepingIcon)
        {
            // With the sleeping icon, the gem's own renderer is also hidden once its icon is gone.
            _bombRList[bombIndex].enabled = false;
            _bombGemList[bombIndex].myR.enabled = false;
        }
        else
        {
            _bombRList[bombIndex].enabled = false;
        }
        // Each picture entry is re-added at the end and then removed from its old place, so the
        // list keeps its length.
        _bombRList.Add(_bombRList[bombIndex]);
        _bombRList.RemoveAt(bombIndex);
        _bombTList.Add(_bombTList[bombIndex]);
        _bombTList.RemoveAt(bombIndex);
        _bombGOList.Add(_bombGOList[bombIndex]);
        _bombGOList.RemoveAt(bombIndex);
    }

    /// <summary>
    /// Every non-null bomb is uncovered here.
    /// </summary>
    void StartProcessPlayerRoundFunc()
    {
        if (_bombGemList.Count > 0)
        {
            for (int i = 0; i < _bombGemList.Count; i++)
            {
                if (_bombGemList[i] != null)
                {
                    _bombRList[i].enabled = false;
                    _bombGemList[i].myR.enabled = true;
                    if (_useSleepingIcon)
                    {
                        _bombGemList[i].DestroyAppendIcon(_enemyInstance.fakeEnemyIndex);
                    }
                    _bombGemList[i].RemoveBlock();
                }


            }
        }

        // With a not-erased outcome, any bomb left at round start fires that outcome. Pictures and
        // lists are then thrown away, and CreateBomb rebuilds them because _bombGOList is now
        // empty.
        if (_skillOutComeWhenAnyBombNotErased != null && _bombGemList.Count > 0)
        {
            _skillOutComeWhenAnyBombNotErased.Activate();
            DestoryAllBomb();
            _bombXIndices = new List<OBDEZA.MIntParam>();
            _bombYIndices = new List<OBDEZA.MIntParam>();
            _bombGemList = new List<PuzzleGem>();

            _bombGOList = new List<GameObject>();
            _bombRList = new List<Renderer>();
            _bombTList = new List<Transform>();
            CreateBomb();
        }
    }

    /// <summary>
    /// Destroys the bomb GameObjects but leaves the lists unchanged; each caller clears or replaces
    /// them itself.
    /// </summary>
    void DestoryAllBomb()
    {
        if (_bombGOList != null)
        {
            for (int i = 0; i < _bombGOList.Count; i++)
            {
                Object.Destroy(_bombGOList[i]);
            }
        }
    }

    void FingerDownFunc(int xIndex, int yIndex)
    {
        _fingerDownXIndex = xIndex;
        _fingerDownYIndex = yIndex;
    }

    /// <summary>
    /// The first move of a round places the bombs away from the current cell's row and column.
    /// Later moves compare the cell with each bomb and trigger only the first match; instantStop is
    /// left unchanged.
    /// </summary>
    void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
    {
        if (_notMovingGem)
        {
            _notMovingGem = false;
            DisplayBomb(xIndex, yIndex);
        }
        else
        {
            for (int i = 0; i < _bombXIndices.Count && i < _bombYIndices.Count; i++)
            {
                if (xIndex == _bombXIndices[i].Value && yIndex == _bombYIndices[i].Value)
                {
                    BombTouched(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// During a puzzle round, game over raises the block counter once and lowers it at the next
    /// whole-round end through a handler that removes itself.
    /// </summary>
    void GameOverFunc()
    {
        if (Puzzle.duringPuzzleRound)
        {
            Puzzle.blockGameOverAniCounter++;
            SkillInstance.endWholeRoundEvent += RemoveBlockGameOverCounter;
        }
    }

    void RemoveBlockGameOverCounter()
    {
        Puzzle.blockGameOverAniCounter--;
        SkillInstance.endWholeRoundEvent -= RemoveBlockGameOverCounter;
    }

    void FingerUpFunc()
    {
        // Only without a not-erased outcome do bombs last just for one drag: lifting the finger
        // uncovers every bomb and empties the placement lists. The picture lists are kept for
        // reuse.
        if (_bombGemList != null && _skillOutComeWhenAnyBombNotErased == null)
        {
            for (int i = 0; i < _bombGemList.Count; i++)
            {
                if (_bombGemList[i] != null)
                {
                    _bombRList[i].enabled = false;
                    _bombGemList[i].myR.enabled = true;
                    if (_useSleepingIcon)
                    {
                        _bombGemList[i].DestroyAppendIcon(_enemyInstance.fakeEnemyIndex);
                    }
                    _bombGemList[i].RemoveBlock();
                }
            }
            _bombGemList.Clear();
            _bombXIndices.Clear();
            _bombYIndices.Clear();
        }
    }

    /// <summary>
    /// Ends the touched outcome and re-arms placement for the next round's first move.
    /// </summary>
    void EndWholeRoundFunc()
    {
        if (_skillOutcomeWhenBombTouched != null) _skillOutcomeWhenBombTouched.DeActivate();
        _notMovingGem = true;

    }

    void BombTouched(int index)
    {
        if (_skillOutcomeWhenBombTouched != null) _skillOutcomeWhenBombTouched.Activate(enemyInstance: _enemyInstance);
        // Setting timeLeft to -1 ends the current move time.
        Puzzle.timeBar.timeLeft = -1;
        // The effect is placed one unit nearer on z than the bomb picture.
        Object.Instantiate(bombEffect, _bombTList[index].position + (new Vector3(0, 0, -1)), Quaternion.identity);
    }

    void CreateBomb()
    {
        // Pictures are built only when none exist, so repeated calls after an eaten bomb reuse the
        // existing ones.
        if (_bombGOList.Count <= 0)
        {
            if (_overrideNOfBomb != null)
            {
                _nOfBomb = (int)_overrideNOfBomb.Value;
            }

            for (int i = 0; i < _nOfBomb; i++)
            {
                // Each picture is 1/6 of the width. The returned Transform is paired with the
                // GameObject and Renderer held in GUILibObject.tmpGO and CreateRect.tmpR right
                // after the call, so the three lists grow together.
                _bombTList.Add(GUILib.addPicRelateToWidth(0, 0, (1f / 6f), MaterialLib.puzzleMat, MaterialLib.lv1GemUV[8]));
                _bombGOList.Add(GUILibObject.tmpGO);
                _bombRList.Add(CreateRect.tmpR);
                _bombRList[i].enabled = false;
            }
        }
    }

    void DisplayBomb(int exceptIndexX, int exceptIndexY)
    {
        // With an overridden count, the bomb visuals are rebuilt each time so that the count is
        // re-read from _overrideNOfBomb. The old GameObjects are destroyed and the lists are
        // cleared.
        if (_overrideNOfBomb != null)
        {
            DestoryAllBomb();
            _bombTList.Clear();
            _bombGOList.Clear();
            _bombRList.Clear();
            CreateBomb();
        }


        // Candidate cells for bombs, kept as parallel x and y lists.
        List<int> xIndices = new List<int>();
        List<int> yIndices = new List<int>();

        // Scans the last 30 gem indices on a board 6 columns wide; with 30 gems, i = 0 gives index
        // 29, that is x 5, y 4.
        for (int i = 0; i < 30; i++)
        {
            int gemIndex = Puzzle.protectedInstance.puzzleGems.Length - 1 - i;
            int xIndex = gemIndex % 6;
            int yIndex = gemIndex / 6;


            // Whole rows and columns are excluded, not only cells. A move at (2,3) and finger-down
            // at (2,4) on a 30-gem board leave columns 0,1,3,4,5 and rows 0 to 2, so 15
            // candidates.
            if (xIndex != exceptIndexX && yIndex != exceptIndexY)
            {

                if (xIndex != _fingerDownXIndex && yIndex != _fingerDownYIndex)
                {
                    xIndices.Add(xIndex);
                    yIndices.Add(yIndex);
                }
            }
        }

        // Each bomb takes a random candidate, which is then removed, so no two bombs share a cell.
        // Entries are read back by i, so the placement lists are expected to be empty when this
        // loop starts.
        for (int i = 0; i < _nOfBomb; i++)
        {
            if (xIndices.Count > 0 && yIndices.Count > 0 && _bombGemList.Count < _nOfBomb)
            {
                int randomIndex = RandLib.Range(0, xIndices.Count);
                _bombXIndices.Add(new OBDEZA.MIntParam(xIndices[randomIndex]));
                _bombYIndices.Add(new OBDEZA.MIntParam(yIndices[randomIndex]));

                int gemIndex = _bombXIndices[i].Value + (_bombYIndices[i].Value * 6);

                _bombRList[i].enabled = true;
                _bombTList[i].position = Puzzle.protectedInstance.puzzleGems[gemIndex].myT.position + (new Vector3(0, 0, 0));


                // The placement particle is destroyed after one second.
                Object.Destroy(Object.Instantiate(AssetBank.changeElementParticleGO, _bombTList[i].position + (new Vector3(0, 0, -1)), Quaternion.identity) as GameObject, 1f);

                _bombGemList.Add(Puzzle.protectedInstance.puzzleGems[gemIndex]);
                // The gem itself is hidden so the bomb picture shows in its place; in
                // sleeping-icon mode the gem stays visible with the icon instead.
                _bombGemList[i].myR.enabled = false;
                if (_useSleepingIcon)
                {

                    var pos = new Vector3(0, 0, -1f);
                    var rot = new Vector3(0, 0, 329.6303f);
                    var size = Vector3.one;
                    Puzzle.protectedInstance.puzzleGems[gemIndex].AppendIcon(_mat, _enemyInstance.fakeEnemyIndex, pos, rot, size);
                    _bombRList[i].enabled = false;
                    _bombGemList[i].myR.enabled = true;
                }
                else
                {
                    _bombRList[i].enabled = true;
                }
                // On boards that allow free movement within the time limit, the bomb gem is
                // blocked; RemoveBlock undoes this when it is uncovered.
                if (Puzzle.protectedData.isFreeToMoveWithinTime) _bombGemList[i].AddBlock();

                xIndices.RemoveAt(randomIndex);
                yIndices.RemoveAt(randomIndex);
            }
            else
            {
                // One error is logged for each bomb that finds no free candidate cell.
                Debug.LogError("[InvisibleBombGemEA] Num of Bomb is greater than available num");
            }
        }
    }

}
