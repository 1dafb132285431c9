/*
 * Abstract float values that subclasses compute, with optional hooks for showing a hint on a
 * player monster's face. Activate records the owning monster, runs the subclass's _Activate hook
 * and, when _displayHint is set and a monster is known, subscribes to two static SkillInstance
 * events. Each eaten combo re-checks IsDisplayHint to show or hide the hint, and the end of a
 * whole round can clear it. DeActivate runs _DeActivate, drops both subscriptions and hides the
 * hint.
 */
using UnityEngine;

public abstract class FloatInterface
{
    #region 需要override

    protected FloatInterface()
    {
    }

    public abstract float Value { get; }

    protected virtual void _Activate() { }

    protected virtual void _DeActivate() { }

    //仅当_GetValueByNum被调用时使用
    protected virtual float _GetValueByNum(int _num)
    {
        return 1;
    }

    #endregion

    /// <summary>
    /// The caster fills the monster only when none was set earlier through
    /// SetPlayerMonsterInstance, so an earlier assignment wins.
    /// </summary>
    public void Activate(PlayerMonsterInstance _caster = null)
    {
        if (_playerMonsterInstance == null)
            _playerMonsterInstance = _caster;

        _Activate();

        if (_displayHint && _playerMonsterInstance != null)
        {
            SkillInstance.eatComboEvent += EatComboFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
    }

    public void DeActivate()
    {
        _DeActivate();

        // Unsubscribing runs whether or not Activate subscribed; removing a handler that was never
        // added leaves a C# event unchanged.
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

        if (_displayHint)
        {
            UnDisplayHint();
        }
    }

    private void TryDisplayHint()
    {
        if (_playerMonsterInstance != null)
        {
            // IsDisplayHint returns false unless overridden, so the base class only ever hides the
            // hint.
            if (IsDisplayHint())
            {
                SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
            }
            else
            {
                UnDisplayHint();
            }
        }
    }

    public virtual bool HasValueByPlayerMonsterInstance()
    {
        return false;
    }

    public virtual float ValueByPlayerMonsterInstance(PlayerMonsterInstance monster)
    {
        return 0;  
    }

    protected virtual bool IsDisplayHint()
    {
        return false;
    } 

    private void UnDisplayHint()
    {
        if (_playerMonsterInstance != null)
        {
            SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
        }
    }

    protected virtual bool IsCurrentValueMax()
    {
        return false;
    }

    /// <summary>
    /// The test is strict, so a Value of exactly 1 gives false.
    /// </summary>
    protected bool IsCurrentValueGreaterThanOne()
    {
        return Value > 1;
    }

    /// <summary>
    /// The arguments are ignored and the ref values are left unchanged, so this handler never
    /// alters the combo's percentages.
    /// </summary>
    private void EatComboFunc(
        int numEaten, int numEatenLv2, int element, 
        Vector3 pos, PuzzleGem[] eatenGem, 
        ref float percent, ref float additonalPercentToMagnitude
        )
    {
        TryDisplayHint();
    }

    private void EndWholeRoundFunc()
    {
        // The hint stays through a round in which neither flag is set.
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            UnDisplayHint();
        }
    }



    #region 关联

    protected bool _displayHint;
    protected PlayerMonsterInstance _playerMonsterInstance;
    protected EnemyInstance _enemyInstance;

    #endregion

    //-=-Get-=-
    public void SetPlayerMonsterInstance(PlayerMonsterInstance value)
    {
        _playerMonsterInstance = value;
    }

    public PlayerMonsterInstance GetPlayerMonsterInstance()
    {
        return _playerMonsterInstance;
    }

    public void SetEnemyInstance(EnemyInstance value)
    {
        _enemyInstance = value;
    }

    public EnemyInstance GetEnemyInstance()
    {
        return _enemyInstance;
    }
    //-=-Get-=-
}

public class FloatBaseOnNumRace : FloatInterface
{
    private readonly float _ratePerRace;
    private readonly float _maxRate;
    private readonly float _startRate;

    public FloatBaseOnNumRace(float ratePerRace, float maxRate = float.MaxValue, float startRate = 1f)
    {
        _ratePerRace = ratePerRace;
        _maxRate = maxRate;
        _startRate = startRate;
    }

    public override float Value
    {
        // With startRate 1, ratePerRace 0.5 and 3 races, Value is 1 + 3 × 0.5 = 2.5, unless
        // maxRate is lower.
        get { return Mathf.Min(_startRate + SkillInstance.GetNumOfPlayerRace() * _ratePerRace, _maxRate); }
    }
}
