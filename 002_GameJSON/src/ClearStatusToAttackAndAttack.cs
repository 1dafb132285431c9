/*
 * Implements an active skill that clears every status and then boosts the next attack of
 * same-element monsters by a multiplier that grows with how many statuses there were. CheckCanUse
 * counts the statuses into _count, Activate clears them and subscribes PerformPlayerAttackFunc to
 * SkillInstance.performPlayerAttackEvent, and that handler applies the capped multiplier once and
 * then unsubscribes itself. Because Activate wipes the statuses, the multiplier depends on the
 * _count left by the last CheckCanUse call. The OBDEZA param wrappers hold every numeric setting,
 * and the private properties read and write through them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearStatusToAttackAndAttack : ActiveSkill
{
    //● 請檢查界面所有的狀態欄，並把所有的狀態都解除，解除後對已擊上的同屬性敵人進行攻擊，傷害為（基礎傷害＝ X倍ATK + 每個狀態欄 ＋Y倍ATK）。


    private OBDEZA.MFloatParam _e_baseDamage = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_addDamage = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_maxDamage = new OBDEZA.MFloatParam();
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_count = new OBDEZA.MIntParam();
    private OBDEZA.MFloatParam _e_findalAttackRate = new OBDEZA.MFloatParam();

    /// <summary>
    /// Set by Activate and read by getIsCalled; nothing in this class resets it.
    /// </summary>
    private bool isCalled;
    private readonly bool _isConsiderDefence;
    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

    private float _baseDamage
    {
        get { return _e_baseDamage.Value; }
        set { _e_baseDamage.Value = value; }
    }

    private float _addDamage
    {
        get { return _e_addDamage.Value; }
        set { _e_addDamage.Value = value; }
    }

    private float _maxDamage
    {
        get { return _e_maxDamage.Value; }
        set { _e_maxDamage.Value = value; }
    }

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private int _count
    {
        get { return _e_count.Value; }
        set { _e_count.Value = value; }
    }

    private float _findalAttackRate
    {
        get { return _e_findalAttackRate.Value; }
        set { _e_findalAttackRate.Value = value; }
    }

    public ClearStatusToAttackAndAttack(float baseDamage, float addDamage, float maxDamage, int element, bool isConsiderDefence = true)
    {
        _baseDamage = baseDamage;
        _addDamage = addDamage;
        _maxDamage = maxDamage;
        _element = element;
        _isConsiderDefence = isConsiderDefence;
    }

    /// <summary>
    /// Recounts from zero on every call, so the result reflects the board at call time. Stored in
    /// _count, it feeds PerformPlayerAttackFunc.
    /// </summary>
    public override bool CheckCanUse()
    {
        _findalAttackRate = 0;
        _count = 0;
        // Collects the status ids already counted so that duplicates within one group add only
        // once.
        List<int> useCount = new List<int>(30);
        // Labyrinth.statusCounter is added directly, without the id de-duplication used below.
        _count += Labyrinth.statusCounter;
        useCount.Clear();

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            if (Labyrinth.LevelPlayerMonster[i].singlePlayerStatus != null)
                if ((useCount).IndexOf(Labyrinth.LevelPlayerMonster[i].singlePlayerStatus.id) == -1)
                {
                    _count++;
                    useCount.Add(Labyrinth.LevelPlayerMonster[i].singlePlayerStatus.id);
                }
        }

        // Clearing between groups means the same id on a player monster and on an enemy is counted
        // twice, once per group.
        useCount.Clear();

        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; ++i)
        {
            // Only the first myStatusCounter slots of each enemy's myStatus array are scanned;
            // null slots are skipped.
            for (int j = 0; j < Labyrinth.BattleZoneEnemy[i].myStatusCounter; ++j)
            {
                if (Labyrinth.BattleZoneEnemy[i].myStatus[j] != null)
                    if (useCount.IndexOf(Labyrinth.BattleZoneEnemy[i].myStatus[j].id) == -1)
                    {
                        _count++;
                        useCount.Add(Labyrinth.BattleZoneEnemy[i].myStatus[j].id);
                    }
            }
        }

        // Every currently activated on/off skill group adds one.
        _count += OnOffActiveSkill.activatedGroup.Count;

        // Usable as soon as any single status, player or enemy, or activated group exists.
        if (_count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs when the attack event fires after Activate. Example: base 1.5, add 0.5 and _count 3
    /// give 3.0, capped by max 2.5, so an mAimPower of 1000 becomes 2500.
    /// </summary>
    public void PerformPlayerAttackFunc()
    {
        if (_count > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                // Only monsters of the configured element with mAimPower above 0.1 are boosted, so
                // monsters that are not attacking keep zero power.
                if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    _findalAttackRate = _baseDamage + (_addDamage * _count);

                    if (_findalAttackRate > _maxDamage)
                    {
                        _findalAttackRate = _maxDamage;
                    }

                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _findalAttackRate;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    // Tells Labyrinth to delay the player attack, keeping the shown number change
                    // visible before damage lands.
                    Labyrinth.delayPlayerAttack = true;
                }
            }
        }
        // Unsubscribes whether or not anything was boosted, so the boost applies to one attack
        // only.
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    /// <summary>
    /// Uses the _count already computed by CheckCanUse; the clearing below does not recount it.
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        isCalled = true;
        Labyrinth.DeActivateAllStatus(false);
        OnOffActiveSkill.DeActivateAll();
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; ++i)
        {
            Labyrinth.BattleZoneEnemy[i].DeActivateAllStatusWithIcon();
        }

        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        // Persists the cleared state right away, so a restored game does not bring back the
        // removed statuses.
        RestoreGameplay.SaveGame();
    }

    public bool getIsCalled()
    {
        if (!isCalled)
            return false;
        else
            return true;
    }
}
