/*
 * Gives the selected player monsters extra-attack entries in their extraAttackElement lists and
 * sets each monster's haveExtraAttack flag with this outcome as owner. In fixed mode, entries are
 * added once at activation. They use percent, or percent2 when a change count is set, and once the
 * attack counter reaches that count the percent2 entries are swapped for percent ones. In random
 * mode, enabled by a min count, a max count and a chance, an extra-attack count is rolled on every
 * attack and that many entries are added. Round-end removal of those entries happens only after a
 * move. attackCount and the monster list are saved, and Load rebuilds the entries from them. A
 * face hint on the caster is shown while the switch is still ahead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SO_ImmediateExtraAttack : PlayerMonsterSkillOutcome
{
    const bool considerDefence = false;
    const bool _ignoreElement = true;

    private int _overrideRandMinCount;
    private int _overrideRandMaxCount;
    private float _overrideRandChance;

    /// <summary>
    /// A change count of 99999 means no switch, so entries use percent.
    /// </summary>
    public SO_ImmediateExtraAttack(PlayerMonsterGetType type, int[] args, int numExtraAttack, float percent, float percent2 = 0, int changeAttackCount = 99999, int overrideElement = -1, int overrideRandMinCount = -1, int overrideRandMaxCount = -1, float overrideRandChance = 0f)
        : base(type, args)
    {
        _overrideRandMinCount = overrideRandMinCount;
        _overrideRandMaxCount = overrideRandMaxCount;
        _overrideRandChance = overrideRandChance;

        // Starts at -1, so the first counted attack brings it to 0. With a change count of 3, the
        // swap happens on the fourth counted attack.
        attackCount = -1;
        _numExtraAttack = numExtraAttack;
        _percent = percent;
        _percent2 = percent2;
        _changeAttackCount = changeAttackCount;

        _overrideElement = overrideElement;
    }

    /// <summary>
    /// Each of the following values is stored in an OBDEZA parameter field and is read and written
    /// only through the property after it.
    /// </summary>
    OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();
    float _percent
    {
        get { return _e_percent.Value; }
        set { _e_percent.Value = value; }
    }
    OBDEZA.MIntParam _e_numExtraAttack = new OBDEZA.MIntParam();
    int _numExtraAttack
    {
        get { return _e_numExtraAttack.Value; }
        set { _e_numExtraAttack.Value = value; }
    }
    OBDEZA.MIntParam _e_changeAttackCount = new OBDEZA.MIntParam();
    int _changeAttackCount
    {
        get { return _e_changeAttackCount.Value; }
        set { _e_changeAttackCount.Value = value; }
    }

    OBDEZA.MFloatParam _e_percent2 = new OBDEZA.MFloatParam();
    float _percent2
    {
        get { return _e_percent2.Value; }
        set { _e_percent2.Value = value; }
    }
    OBDEZA.MIntParam _enumExtraAttackThisRound = new OBDEZA.MIntParam();
    int numExtraAttackThisRound
    {
        get { return _enumExtraAttackThisRound.Value; }
        set { _enumExtraAttackThisRound.Value = value; }
    }
    OBDEZA.MIntParam _eattackCount = new OBDEZA.MIntParam();
    int attackCount
    {
        get { return _eattackCount.Value; }
        set { _eattackCount.Value = value; }
    }

    OBDEZA.MIntParam _e_overrideElement = new OBDEZA.MIntParam();
    int _overrideElement
    {
        get { return _e_overrideElement.Value; }
        set { _e_overrideElement.Value = value; }
    }

    protected override void _Activate()
    {
        Set(_caster);
        SetOri(_caster);

        // Subscribed before the restore check, so attack counting also runs in a restored game.
        SkillInstance.performPlayerAttack3Event += this.PerformPlayerAttack3Func;

        // During a restore, Load rebuilds the flags and entries from saved data instead.
        if (RestoreGameplay.isRestoring)
        {
            return;
        }
        // Random mode needs all three override arguments; if any one is at its default, fixed mode
        // is used.
        if (_overrideRandMinCount != -1 && _overrideRandMaxCount != -1 && _overrideRandChance != 0f)
        {
            for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
            {
                availablePlayerMonsterInstance[i].haveExtraAttack.SetTrue(this);
            }

            SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Func2;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc2;
        }
        else
        {
            for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
            {
                availablePlayerMonsterInstance[i].haveExtraAttack.SetTrue(this);

                for (int j = 0; j < _numExtraAttack; j++)
                {
                    // Adds one entry per extra attack per monster, using the override element or
                    // the monster's own element. Example: 2 extra attacks and 3 monsters add 6
                    // entries.
                    availablePlayerMonsterInstance[i].extraAttackElement.Add(new ExtraAttackData(_overrideElement == -1 ? availablePlayerMonsterInstance[i].mData.mElement : _overrideElement, _changeAttackCount == 99999 ? _percent : _percent2, true, false, -1));
                }
            }
        }

        // While monsters are merging, the face-hint setup waits for the merge-animation end event.
        if (RestoreGameplay.isMergingMonster)
        {
            SkillInstance.mixMonsterAnimationEndEvent += this.MixMonsterAnimationEndFunc;
        }
    }

    private void EndWholeRoundFunc2()
    {
        // Entries are removed only in rounds where a move happened. The removal count is the
        // current _numExtraAttack, which holds the latest roll.
        if (Puzzle.protectedData.haveMoved)
        {
            for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
            {
                for (int j = 0; j < _numExtraAttack; j++)
                {
                    // List.Remove finds each entry through Equals on a newly built ExtraAttackData
                    // with the same arguments.
                    availablePlayerMonsterInstance[i].extraAttackElement.Remove(new ExtraAttackData(_overrideElement == -1 ? availablePlayerMonsterInstance[i].mData.mElement : _overrideElement, _changeAttackCount != 99999 && attackCount < _changeAttackCount ? _percent2 : _percent, true, false, -1));
                }
            }
        }
    }

    private void PerformPlayerAttack3Func2()
    {
        // The roll starts at the min count and adds one for each of (max - min) trials that pass
        // the chance. Example: min 1, max 3 and chance 0.5 give 1, 2 or 3 attacks.
        _numExtraAttack = _overrideRandMinCount;
        for (int i = 0; i < _overrideRandMaxCount - _overrideRandMinCount; i++)
        {
            if (UnityEngine.Random.value <= _overrideRandChance)
            {
                _numExtraAttack++;
            }
        }

        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            for (int j = 0; j < _numExtraAttack; j++)
            {
                availablePlayerMonsterInstance[i].extraAttackElement.Add(new ExtraAttackData(_overrideElement == -1 ? availablePlayerMonsterInstance[i].mData.mElement : _overrideElement, _changeAttackCount == 99999 ? _percent : _percent2, true, false, -1));
            }
        }
    }

    private void PerformPlayerAttack3Func()
    {
        // Without percent2 there is nothing to switch to, so attacks are not counted.
        if (_percent2 == 0f)
        {
            return;
        }
        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            // The attack counts once per event if any monster has aim power above 0.1, however
            // many do.
            if (availablePlayerMonsterInstance[i].mData.mAimPower > 0.1f)
            {
                attackCount++;
                break;
            }
        }

        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            // On reaching the switch count, each monster's percent2 entries are swapped for percent
            // entries.
            if (attackCount == _changeAttackCount)
            {
                for (int j = 0; j < _numExtraAttack; j++)
                {
                    availablePlayerMonsterInstance[i].extraAttackElement.Remove(new ExtraAttackData(_overrideElement == -1 ? availablePlayerMonsterInstance[i].mData.mElement : _overrideElement, _percent2, true, false, -1));
                    availablePlayerMonsterInstance[i].extraAttackElement.Add(new ExtraAttackData(_overrideElement == -1 ? availablePlayerMonsterInstance[i].mData.mElement : _overrideElement, _percent, true, false, -1));
                }
            }
        }

        // After the swap the handler unsubscribes itself, so attackCount stays at the change
        // count.
        if (attackCount == _changeAttackCount)
        {
            SkillInstance.performPlayerAttack3Event -= this.PerformPlayerAttack3Func;
        }
    }
    protected override void _DeActivate()
    {
        // Removing a handler that was never added does nothing on a C# event, so all three are
        // removed in either mode.
        SkillInstance.performPlayerAttack3Event -= this.PerformPlayerAttack3Func;
        SkillInstance.performPlayerAttack3Event -= PerformPlayerAttack3Func2;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc2;

        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            availablePlayerMonsterInstance[i].haveExtraAttack.SetFalse(this);
            // In fixed mode, the percent is chosen by the same test Load uses: percent2 before the
            // switch and percent after it.
            if (_overrideRandMinCount == -1 || _overrideRandMaxCount == -1 || _overrideRandChance == 0f)
            {
                for (int j = 0; j < _numExtraAttack; j++)
                {
                    availablePlayerMonsterInstance[i].extraAttackElement.Remove(new ExtraAttackData(_overrideElement == -1 ? availablePlayerMonsterInstance[i].mData.mElement : _overrideElement, _changeAttackCount != 99999 && attackCount < _changeAttackCount ? _percent2 : _percent, true, false, -1));
                }
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Order: attackCount, the monster count, then each monster's index in
        // Labyrinth.LevelPlayerMonster. Example: attackCount 2 and monsters at indices 0 and 3
        // write 2, 2, 0, 3.
        saveArray[saveArrayCounter++] = this.attackCount;

        saveArray[saveArrayCounter++] = availablePlayerMonsterInstance.Length;
        foreach (var item in availablePlayerMonsterInstance)
        {
            saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster.IndexOf(item);
        }
    }
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        attackCount = saveArray[saveArrayCounter++];
        // Monsters are resolved from saved indices, so LevelPlayerMonster must be in the order it
        // had when saved.
        availablePlayerMonsterInstance = new PlayerMonsterInstance[saveArray[saveArrayCounter++]];
        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            availablePlayerMonsterInstance[i] = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        }

        if (_overrideRandMinCount != -1 && _overrideRandMaxCount != -1 && _overrideRandChance != 0f)
        {
            for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
            {
                availablePlayerMonsterInstance[i].haveExtraAttack.SetTrue(this);
            }
            SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Func2;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc2;
        }
        else
        {
            for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
            {
                for (int j = 0; j < _numExtraAttack; j++)
                {
                    availablePlayerMonsterInstance[i].haveExtraAttack.SetTrue(this);
                    // Load uses the same condition as DeActivate, so the restored entry matches
                    // the one currently held.
                    availablePlayerMonsterInstance[i].extraAttackElement.Add(new ExtraAttackData(_overrideElement == -1 ? availablePlayerMonsterInstance[i].mData.mElement : _overrideElement, _changeAttackCount != 99999 && attackCount < _changeAttackCount ? _percent2 : _percent, true, false, -1));
                }
            }
        }

        // _Activate subscribed the counter even during a restore. Once the switch has been reached
        // the counter is removed here; otherwise the face-hint events are set up.
        if (attackCount >= _changeAttackCount)
        {
            SkillInstance.performPlayerAttack3Event -= this.PerformPlayerAttack3Func;
        }
        else
        {
            this.InitFaceHintEvent();
        }
    }
    private void InitFaceHintEvent()
    {
        // No hint is shown without both percent2 and a real change count.
        if (_percent2 == 0 || _changeAttackCount == 99999)
        {
            return;
        }
        SkillInstance.endWholeRoundEvent += this.EndWholeRoundFunc;
        SkillInstance.exitGameplayEvent += this.ExitGamePlayFunc;

        this.DisplayFaceHint();
    }
    private void MixMonsterAnimationEndFunc()
    {
        // Runs only once: the handler unsubscribes at the first merge-animation end.
        SkillInstance.mixMonsterAnimationEndEvent -= this.MixMonsterAnimationEndFunc;
        if (this._caster == null)
        {
            return;
        }

        this.InitFaceHintEvent();
    }
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            this.DisplayFaceHint();
            // When the next counted attack reaches the switch, this last update hides the hint and
            // both hint handlers are unsubscribed.
            if (this.attackCount >= this._changeAttackCount - 1)
            {
                bool b = false;
                // ExitGamePlayFunc ignores its ref argument, so a local is passed only to fit the
                // signature.
                ExitGamePlayFunc(ref b);
            }
        }
    }
    private void ExitGamePlayFunc(ref bool skipEnd)
    {
        SkillInstance.exitGameplayEvent -= this.ExitGamePlayFunc;
        SkillInstance.endWholeRoundEvent -= this.EndWholeRoundFunc;

    }
    private void DisplayFaceHint()
    {
        if (this._caster != null)
        {
            // Example: with a change count of 3, the hint shows at attackCount -1 through 1 and
            // hides from 2, one attack before the swap.
            if (this.attackCount < this._changeAttackCount - 1)
            {
                SkillInstance.DisplayPlayerFaceHint(this._caster);
            }
            else
            {
                SkillInstance.UnDisplayPlayerFaceHint(this._caster);
            }
        }
    }
}
