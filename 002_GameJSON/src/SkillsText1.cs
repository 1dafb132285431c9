/*
 * Status effects and active skills for battles in the labyrinth, each working by adding or
 * removing handlers on the static events of SkillInstance. TurnEnemyStatus cancels an enemy's
 * attack on the player and sends a magic ball at another enemy instead. After its turns run out,
 * it waits for that enemy to make one more attack before FunctionCalledEachEndRound returns true.
 * The active skills first check grouping rules through CheckCanUse, then hand a new status to
 * SkillInstance.lab.AddStatus. RecoverWhenAttackedStatus heals the player by a share of each hit.
 * Burning applies a BurningStatus to all enemies from a coroutine. Each Save writes a skill ID
 * followed by fields that the matching save-array constructor reads back in the same order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurnEnemyStatus : EnemyStatus
{
    /// <summary>
    /// The enemy this status is attached to, set in Activate; both attack handlers ignore events
    /// for any other enemy.
    /// </summary>
    private EnemyInstance _enemyInstance;
    /// <summary>
    /// Stored as 1 or 0 in an MIntParam and read back through the bool property; it is true once
    /// the turns have run out and the redirect handler is gone.
    /// </summary>
    OBDEZA.MIntParam _epartialDeactivated = new OBDEZA.MIntParam(0);
    private bool partialDeactivated
    {
        get
        {
            return _epartialDeactivated.Value == 1;
        }
        set
        {
            _epartialDeactivated.Value = value ? 1 : 0;
        }
    }

    /// <summary>
    /// Set only when a status is restored from a save that was already partially deactivated, so
    /// that Activate does not subscribe the redirect handler again.
    /// </summary>
    OBDEZA.MIntParam _eskipActivate2 = new OBDEZA.MIntParam(0);
    private bool skipActivate2
    {
        get
        {
            return _eskipActivate2.Value == 1;
        }
        set
        {
            _eskipActivate2.Value = value ? 1 : 0;
        }
    }

    /// <summary>
    /// Not saved; it becomes true when the enemy's first attack event comes after partial
    /// deactivation.
    /// </summary>
    private bool enemyAttackedAfterPartialDeActivate;

    public TurnEnemyStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
    }

    /// <summary>
    /// Reads the four values that Save writes after the skill ID, in the same order; a restored
    /// partially deactivated status subscribes the watcher again right away.
    /// </summary>
    public TurnEnemyStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        partialDeactivated = saveArray[saveArrayCounter++] != 0;
        if (partialDeactivated)
        {
            SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
            skipActivate2 = true;
        }
    }

    /// <summary>
    /// With numOfTurn 2: round one leaves turnLeft at 1 and returns false; round two reaches 0,
    /// removes the redirect, subscribes the watcher and returns false; after the enemy attacks,
    /// round three returns true.
    /// </summary>
    public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
    {
        turnLeft--;

        if (partialDeactivated && enemyAttackedAfterPartialDeActivate)
        {
            return true;
        }
        if (turnLeft <= 0 && !partialDeactivated)
        {
            DeActivate();
            partialDeactivated = true;
            SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        }
        return false;
    }

    /// <summary>
    /// Unsubscribes itself on the first attack event from its own enemy, so it fires at most once
    /// per subscription.
    /// </summary>
    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
    {
        if (enemyInstance == _enemyInstance)
        {
            SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
            enemyAttackedAfterPartialDeActivate = true;
        }
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        grouping = new int[] { 2 };
        _enemyInstance = enemyInstance;
        iconIndex = IconIndex.ICON007;
        if (!skipActivate2)
        {
            SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackEvent;
        }
    }

    /// <summary>
    /// Removes only the redirect handler; the watcher added at end of round is removed by
    /// SeparateEnemyAttackFunc itself.
    /// </summary>
    public override void DeActivate()
    {
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackEvent;
    }
    /// <summary>
    /// Handles only this status's enemy, and only if no other handler has already cancelled the
    /// attack. It cancels the normal attack, adds 0.1 seconds of separation time and fires at a
    /// chosen enemy.
    /// </summary>
    void SeparateEnemyAttackEvent(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime,
                                        ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (enemyInstance != _enemyInstance)
            return;
        if (!enemyStillPerformAttack) return;
        enemyStillPerformAttack = false;
        additionalSeparateTime = 0.1f;

        // If the random pick is the attacker, the last enemy in the list is used instead, which is
        // the attacker again when it sits last.
        int index = RandLib.Range(0, Labyrinth.BattleZoneEnemy.Count - 1, 4);
        if (Labyrinth.BattleZoneEnemy[index] == enemyInstance)
            index = Labyrinth.BattleZoneEnemy.Count - 1;

        // A dead pick is replaced by the first living enemy other than the attacker, found scanning
        // forward from it and then wrapping from the start; if none is, the dead target is kept.
        if (Labyrinth.BattleZoneEnemy[index].mData.mCurrentHP <= 0)
        {
            bool found = false;
            for (int i = index; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0 && Labyrinth.BattleZoneEnemy[i] != enemyInstance)
                {
                    index = i;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                for (int i = 0; i < index; i++)
                {
                    if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0 && Labyrinth.BattleZoneEnemy[i] != enemyInstance)
                    {
                        index = i;
                        break;
                    }
                }
            }
        }
        // The target is only chosen here; the damage is dealt by the MagicBall that AttackEnemy
        // starts.
        CoroutineControl.instance.StartCoroutine(AttackEnemy(Labyrinth.BattleZoneEnemy[index]));
    }


    /// <summary>
    /// Uses the attacker's own attack and element as the damage and element of the ball, and
    /// converts both effect positions to GUI camera space. It raises blockEndWholeRoundCounter,
    /// then schedules the target's death check 0.6 seconds later.
    /// </summary>
    IEnumerator AttackEnemy(EnemyInstance target)
    {
        float damage = _enemyInstance.mData.mAttack;
        int element = _enemyInstance.mData.mElement;
        Labyrinth.blockEndWholeRoundCounter++;
        MagicBall m = BriviriaParticleBank.instance.GetMagicBall(_enemyInstance.mData.mElement).GetComponent<MagicBall>();
        m.InitEnemyAttackEnemy(GUILib.cameraPosToGUICameraPos(target.effectPos), GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos), damage, element, target);
        CoroutineControl.instance.StartCoroutine(target.CheckDie(0.6f));
        yield break;
    }

    /// <summary>
    /// The copy takes the player monster, the remaining turns and the id, but not the
    /// partial-deactivation state.
    /// </summary>
    public override EnemyStatus New()
    {
        return new TurnEnemyStatus(_playerMonsterInstance, turnLeft, id);
    }

    /// <summary>
    /// Writes five ints: the skill ID, the player monster's array index, the turns left, the id,
    /// and the partial flag as 1 or 0.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)SkillInstance.SkillID.TurnEnemy;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (partialDeactivated) ? 1 : 0;
    }
}

/// <summary>
/// A grouping whose first value is 173 is changed to 4 around the grouping check and around
/// building the status, then set back to 173.
/// </summary>
public class RecoverWhenAttack : PlayerStatusActiveSkill
{
    SkillOutcome[] _skillOutcomes;

    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    private float _damagePercent
    {
        get
        {
            return _e_damagePercent.Value;
        }
        set
        {
            _e_damagePercent.Value = value;
        }
    }

    /// <summary>
    /// With no grouping given, the default is the single group 4.
    /// </summary>
    public RecoverWhenAttack(int numOfTurn, float damagePercent, int id, int[] grouping = null, SkillOutcome[] skillOutcomes = null)
    {
        _skillOutcomes = skillOutcomes;
        if (grouping == null)
            _grouping = new int[] { 04 };
        else
            _grouping = grouping;
        _numOfTurn = numOfTurn;

        _id = id;
        _damagePercent = damagePercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        if (CheckCanUse())
        {
            int originalFirstGrouping = 0;
            // The same array is changed in place and restored after AddStatus, so the status is
            // built while the first value is 4.
            if (_grouping[0] == 173)
            {
                originalFirstGrouping = 173;
                _grouping[0] = 04;
            }
            SkillInstance.lab.AddStatus(
                new RecoverWhenAttackStatus(playerMonster, _numOfTurn, _damagePercent, _id, _grouping, _skillOutcomes)
                    , true);
            if (originalFirstGrouping != 0)
                _grouping[0] = originalFirstGrouping;
        }
    }

    public override bool CheckCanUse()
    {
        int originalFirstGrouping = 0;
        if (_grouping[0] == 173)
        {
            originalFirstGrouping = 173;
            _grouping[0] = 04;
        }
        bool canUse = false;

        // An empty grouping or a single 0 means no restriction. When 173 was swapped, the value is
        // 4, so this early return is only reached when no swap took place.
        if (_grouping == null || _grouping.Length == 0 || (_grouping.Length == 1 && _grouping[0] == 0))
            return true;
        else
        {
            canUse = Status.CanUseThisPlayerStatus(_grouping, _canCombineNum);
        }
        
        if (originalFirstGrouping != 0)
            _grouping[0] = originalFirstGrouping;
        return canUse;
    }
}

public class RecoverWhenAttackedActiveSkill : PlayerStatusActiveSkill
{
    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    private float _damagePercent
    {
        get
        {
            return _e_damagePercent.Value;
        }
        set
        {
            _e_damagePercent.Value = value;
        }
    }

    /// <summary>
    /// With no grouping given, the default is the single group 281.
    /// </summary>
    public RecoverWhenAttackedActiveSkill(int numOfTurn, float damagePercent, int id, int[] grouping = null)
    {
        if (grouping == null)
            _grouping = new int[] { 281 };
        else
            _grouping = grouping;
        _numOfTurn = numOfTurn;

        _id = id;
        _damagePercent = damagePercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        if (CheckCanUse())
        {
            SkillInstance.lab.AddStatus(
                new RecoverWhenAttackedStatus(playerMonster, _numOfTurn, _damagePercent, _id, _grouping)
                    , true);
        }
    }

    public override bool CheckCanUse()
    {
        bool canUse = false;

        if (_grouping == null || _grouping.Length == 0 || (_grouping.Length == 1 && _grouping[0] == 0))
            return true;
        else
        {
            canUse = Status.CanUseThisPlayerStatus(_grouping, _canCombineNum);
        }
        return canUse;
    }
}

public class RecoverWhenAttackedStatus : PlayerStatus
{
    OBDEZA.MFloatParam _e_recoverPercent = new OBDEZA.MFloatParam();
    private float _recoverPercent
    {
        get
        {
            return _e_recoverPercent.Value;
        }
        set
        {
            _e_recoverPercent.Value = value;
        }
    }
    /// <summary>
    /// The damagePercent argument becomes the share of each hit that is given back as healing.
    /// </summary>
    public RecoverWhenAttackedStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float damagePercent, int id, int[] grouping)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        _recoverPercent = damagePercent;

        this.id = id;
        this.grouping = grouping;
    }

    /// <summary>
    /// The percent was saved as a whole number times 100. For example, 0.25 is saved as 25 and read
    /// back as 0.25, while 0.255 is truncated to 25 on saving.
    /// </summary>
    public RecoverWhenAttackedStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        _recoverPercent = (float)saveArray[saveArrayCounter++] / 100;
        id = saveArray[saveArrayCounter++];
        grouping = new int[saveArray[saveArrayCounter++]];
        for (int i = 0; i < grouping.Length; i++)
        {
            grouping[i] = saveArray[saveArrayCounter++];
        }
    }

    public override void Activate()
    {
        iconIndex = IconIndex.ICON017;
        SkillInstance.alterToPlayerDamage2Event += _functionCalledWhenDamagePlayer;
    }

    public override void DeActivate()
    {
        SkillInstance.alterToPlayerDamage2Event -= _functionCalledWhenDamagePlayer;
    }

    /// <summary>
    /// Skips test calculations and hits flagged to ignore side effects. During a puzzle round it
    /// holds the end of the round; otherwise it disables the GUI buttons. The coroutine releases
    /// whichever one was taken. It captures the damage value and the player's HP as they are when
    /// the event runs.
    /// </summary>
    void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (!isTesting && !ignoreSideEffect)
        {

            if (Puzzle.duringPuzzleRound)
                Labyrinth.blockEndWholeRoundCounter++;
            else
                GUILibObject.DisableGUIButton();
            CoroutineControl.instance.StartCoroutine(WaitUntilDamageFinish(damage, PlayerData.mCurrentHP));
        }
    }
        
    IEnumerator WaitUntilDamageFinish(float damage, float lastCurrentHP)
    {
        // A zero-second wait still yields, so the heal runs on a later frame, after this event has
        // returned.
        yield return new WaitForSeconds(0f);
        // The heal is capped at the HP the player had. With damage -300, HP 200 and a percent of
        // 0.5, min(300, 200) = 200, so the heal is 100.
        float healValue = ((-damage < lastCurrentHP) ? -damage : lastCurrentHP) * _recoverPercent * 1;
        Labyrinth.playerHealingDisplayHandler.GetHeal(healValue, _damageRecoverVFX: true);
        Labyrinth.instance.ApplyEffectToPlayer(healValue);
        Labyrinth.playerHealingDisplayHandler.EndDisplay(0.5f);
        // The game is saved after every heal, before the round block or the GUI buttons are
        // released.
        RestoreGameplay.SaveGame(false);
        if (Puzzle.duringPuzzleRound)
            Labyrinth.blockEndWholeRoundCounter--;
        else
            GUILibObject.EnableGUIButton();
    }

    /// <summary>
    /// Writes six ints followed by one int per grouping entry; the grouping length comes before the
    /// entries so the loader can size its array.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)SkillInstance.SkillID.RecoverWhenAttacked;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = (int)(_recoverPercent * 100);
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = grouping.Length;
        for (int i = 0; i < grouping.Length; i++)
        {
            saveArray[saveArrayCounter++] = grouping[i];
        }
    }
}

/// <summary>
/// With no grouping given, the default is the single group 283. The source elements are kept in an
/// MIntArray and turned back into a plain int array each time a status is built.
/// </summary>
public class ChangeElementWhenAttackedActiveSkill : PlayerStatusActiveSkill
{
    OBDEZA.MIntArray _fromElement;
    OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam(0);
    private int _toElement
    {
        get
        {
            return _e_toElement.Value;
        }
        set
        {
            _e_toElement.Value = value;
        }
    }

    OBDEZA.MBoolParam _e_changeToLv2 = new OBDEZA.MBoolParam(false);
    private bool _changeToLv2
    {
        get
        {
            return _e_changeToLv2.Value;
        }
        set
        {
            _e_changeToLv2.Value = value;
        }
    }

    public ChangeElementWhenAttackedActiveSkill(int numOfTurn, int[] fromElement, int toElement, bool changeToLv2, int id, int[] grouping = null)
    {
        if (grouping == null)
            _grouping = new int[] { 283 };
        else
            _grouping = grouping;
        _numOfTurn = numOfTurn;

        _id = id;
        _fromElement = new OBDEZA.MIntArray(fromElement);
        _toElement = toElement;
        _changeToLv2 = changeToLv2;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        if (CheckCanUse())
            SkillInstance.lab.AddStatus(
                new ChangeElementWhenAttackedStatus(playerMonster, _numOfTurn, _fromElement.ToIntArray(), _toElement, _changeToLv2, _id, _grouping), true);
    }

    public override bool CheckCanUse()
    {
        bool canUse = false;

        if (_grouping == null || _grouping.Length == 0 || (_grouping.Length == 1 && _grouping[0] == 0))
            return true;
        else
        {
            canUse = Status.CanUseThisPlayerStatus(_grouping, _canCombineNum);
        }
        return canUse;
    }
}

public class Burning : EnemyStatusActiveSkill
{
    /// <summary>
    /// Public and passed to every BurningStatus the skill creates, together with the _canRepeatSO
    /// flag.
    /// </summary>
    public SkillOutcome _skillOutcome;
    bool _canRepeatSO;

    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    private float _damagePercent
    {
        get
        {
            return _e_damagePercent.Value;
        }
        set
        {
            _e_damagePercent.Value = value;
        }
    }

    public Burning(int numOfTurn, float damagePercent, int id, SkillOutcome skillOutcome = null, bool canRepeatSO = true)
    {
        _skillOutcome = skillOutcome;
        // The grouping is always 2, and CheckCanUse is not called before applying.
        _grouping = new int[] { 02 };

        _damagePercent = damagePercent;
        _numOfTurn = numOfTurn;
        _id = id;
        _canRepeatSO = canRepeatSO;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        ActiveSkillControl.instance.StartCoroutine(_DisplayClock(playerMonster));
    }

    /// <summary>
    /// Disables the GUI, waits 0.1 seconds, sets the GUI layer to -10 and starts AddToAll with a
    /// 0.25 interval. The buttons are enabled again right after AddToAll is started, without
    /// waiting for it to finish.
    /// </summary>
    IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster)
    {
        GUILibObject.DisableGUIButton();
        yield return new WaitForSeconds(0.1f);
        GUILibObject.currentGUILayer = -10;
        ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f, new BurningStatus(_numOfTurn, _damagePercent, _id, playerMonster, _skillOutcome, _canRepeatSO), null));
        GUILibObject.EnableGUIButton();
    }
}
