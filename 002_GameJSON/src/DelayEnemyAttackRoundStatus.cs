/*
 * Delays one enemy's attack by adding _delayRound to its ready-round countdown when applied, then
 * runs in two phases. While active, each enemy round calls AddRoundNonRepeat(false) on that enemy,
 * and each end round counts turnLeft down. At zero it switches to a waiting phase and listens for
 * that enemy's next separate attack; the end round after that attack reports the status finished.
 * With _isUntilEnemyDie the end-round countdown is skipped entirely, so it never finishes that
 * way.
 */
using System.Collections;
using UnityEngine;

public class DelayEnemyAttackRoundStatus : EnemyStatus
{
    private EnemyInstance _enemyInstance;

    private bool enemyAttackedAfterPartialDeActivate;

    private int _delayRound;

    private FloatInterface _overrideDelayRoundInterface;

    private bool _useOverrideRate;

    private bool _isRestored;

    private IconIndex _iconIndex;

    private readonly bool _isUntilEnemyDie;

    /// <summary>
    /// Starts true and is cleared only when Activate applies a fresh delay. A restored status takes
    /// the saved value instead.
    /// </summary>
    private bool partialDeactivated = true;

    public DelayEnemyAttackRoundStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int delayRound, int id, IconIndex iconIndex, bool useOverrideRate = false, FloatInterface overrideDelayRoundInterface = null, bool isUntilEnemyDie = false)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _delayRound = delayRound;
        _iconIndex = iconIndex;
        _useOverrideRate = useOverrideRate;
        _overrideDelayRoundInterface = overrideDelayRoundInterface;
        _isUntilEnemyDie = isUntilEnemyDie;
    }

    public DelayEnemyAttackRoundStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        // Event subscriptions are not saved, so a status saved in its waiting phase re-hooks the
        // attack event here. The attack-seen flag is not saved and starts false.
        partialDeactivated = ((saveArray[saveArrayCounter++] != 0) ? true : false);
        if (partialDeactivated)
        {
            SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        }
        _delayRound = saveArray[saveArrayCounter++];
        // Marks the delay as already applied, so Activate does not add it to the enemy a second
        // time after a load.
        _isRestored = true;
        _iconIndex = (IconIndex)saveArray[saveArrayCounter++];
        _useOverrideRate = ((saveArray[saveArrayCounter++] != 0) ? true : false);
        _isUntilEnemyDie = ((saveArray[saveArrayCounter++] != 0) ? true : false);
        // The override interface is not saved. It is recovered from the skill definition for this
        // id, looked up inside a MultiActiveSkill or directly, and stays null if neither holds a
        // DelayEnemyAttackRound_AS.
        ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
        DelayEnemyAttackRound_AS delayEnemyAttackRound_AS = null;
        if (activeSkill.HaveType<MultiActiveSkill>())
        {
            MultiActiveSkill skillAs = activeSkill.GetSkillAs<MultiActiveSkill>();
            if (skillAs.HaveType<DelayEnemyAttackRound_AS>())
            {
                delayEnemyAttackRound_AS = skillAs.GetSkillAs<DelayEnemyAttackRound_AS>();
            }
        }
        else if (activeSkill.HaveType<DelayEnemyAttackRound_AS>())
        {
            delayEnemyAttackRound_AS = activeSkill.GetSkillAs<DelayEnemyAttackRound_AS>();
        }
        if (delayEnemyAttackRound_AS != null)
        {
            _overrideDelayRoundInterface = delayEnemyAttackRound_AS.GetOverrideDelayRoundInterface();
        }
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        // Grouping and the icon are set on every Activate, including after a load, which is why
        // grouping needs no save slot.
        grouping = new int[1] { 2 };
        _enemyInstance = enemyInstance;
        iconIndex = _iconIndex;
        if (!_isRestored)
        {
            if (_useOverrideRate)
            {
                _overrideDelayRoundInterface.SetPlayerMonsterInstance(_playerMonsterInstance);
                _overrideDelayRoundInterface.Activate(null);
                // The override value is truncated to whole rounds, so 2.7 gives a delay of 2.
                _delayRound = (int)_overrideDelayRoundInterface.Value;
            }
            if (_isUntilEnemyDie)
            {
                // The until-death variant also raises the enemy's total ready round, not just the
                // current countdown.
                _enemyInstance.mData.mReadyRound += _delayRound;
                _enemyInstance.mData.mTotalReadyRound += _delayRound;
            }
            else
            {
                _enemyInstance.mData.mReadyRound += _delayRound;
            }
            // Runs on the shared CoroutineControl instance. GUI buttons stay disabled for the half
            // second before the enemy's round display is refreshed.
            CoroutineControl.instance.StartCoroutine(_DisplayClock());
            partialDeactivated = false;
        }
    }

    private IEnumerator _DisplayClock()
    {
        GUILibObject.DisableGUIButton();
        yield return new WaitForSeconds(0.5f);
        _enemyInstance.UpdateRoundDisplay();
        GUILibObject.EnableGUIButton();
    }

    public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
    {
        if (_isUntilEnemyDie)
        {
            return false;
        }
        turnLeft--;
        // Checked before the expiry branch, so starting to wait and finishing never happen in the
        // same call. With turnLeft 2, the first end round leaves 1 and the second reaches 0 and
        // starts waiting. The first end round after the enemy attacks returns true.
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

    private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
    {
        // Only this status's own enemy counts, and the handler unhooks itself after the first
        // match.
        if (enemyInstance == _enemyInstance)
        {
            enemyAttackedAfterPartialDeActivate = true;
            SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
        }
    }

    public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
    {
        if (!partialDeactivated)
        {
            enemyInstance.AddRoundNonRepeat(false);
        }
    }

    public override void DeActivate()
    {
    }

    public override EnemyStatus New()
    {
        // The copy is not marked restored, so its Activate applies the delay again, starting from
        // the current turnLeft.
        return new DelayEnemyAttackRoundStatus(_playerMonsterInstance, turnLeft, _delayRound, id, _iconIndex, _useOverrideRate, _overrideDelayRoundInterface, _isUntilEnemyDie);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // 73 marks this status type, and the fields follow in the order the load constructor reads
        // them.
        saveArray[saveArrayCounter++] = 73;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (partialDeactivated ? 1 : 0);
        saveArray[saveArrayCounter++] = _delayRound;
        saveArray[saveArrayCounter++] = (int)_iconIndex;
        saveArray[saveArrayCounter++] = (_useOverrideRate ? 1 : 0);
        saveArray[saveArrayCounter++] = (_isUntilEnemyDie ? 1 : 0);
    }
}
