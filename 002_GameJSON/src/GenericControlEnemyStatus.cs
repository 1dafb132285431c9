/*
 * An enemy status whose effect depends on _type, with _argv[0] as its strength. Types 0 and 1
 * register _argv[0] as a multiplier on the enemy's attack manager; type 1 also hooks the
 * damage-to-player event to set ignoreReduceDamage to 2. Type 2 hands a pair of delegates to
 * PlayerData.managedAttributeChange: one adds a share of the enemy's attack to the owner's attack
 * and multiplies the enemy's, the other removes both. When turns run out the effects are removed,
 * but the status stays, marked partly deactivated, until that enemy attacks once more, and the
 * next round end then reports it finished. Every change is keyed by this, so Remove(this) undoes
 * only this status's share.
 */
using UnityEngine;

public class GenericControlEnemyStatus : EnemyStatus
{
    OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();
    int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }
    /// <summary>
    /// Argument values; saved as ints scaled by 1000 and rounded up, and divided by 1000 on
    /// restore.
    /// </summary>
    OBDEZA.MFloatParam[] _argv;

    /// <summary>
    /// Set when turns run out; from then on only the enemy's next attack is watched, and it is
    /// saved so a restore resumes this state.
    /// </summary>
    bool _partialDeActivated;
    /// <summary>
    /// Set by that attack; the next round end then reports the status as finished.
    /// </summary>
    bool _enemyAttackedAfterPartialDeActivation;

    float _oriAttack;

    public GenericControlEnemyStatus(int id, int type, int numOfTurn, OBDEZA.MFloatParam[] argv, int[] grouping, PlayerMonsterInstance playerMonsterInstance)
    {
        this.id = id;
        _type = type;
        this.turnLeft = numOfTurn;
        _argv = argv;
        this.grouping = grouping;
        _playerMonsterInstance = playerMonsterInstance;
    }

    /// <summary>
    /// Reads owner index, turns, id, type and partial flag, then a length-prefixed grouping list
    /// and a length-prefixed argument list; for example a saved 1500 becomes 1.5.
    /// </summary>
    public GenericControlEnemyStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _e_type = new OBDEZA.MIntParam();
        // With a null array, all fields keep their defaults and nothing is read.
        if (saveArray != null)
        {
            this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
            this.turnLeft = saveArray[saveArrayCounter++];
            this.id = saveArray[saveArrayCounter++];
            this._type = saveArray[saveArrayCounter++];
            this._partialDeActivated = saveArray[saveArrayCounter++] == 1;
            this.grouping = new int[saveArray[saveArrayCounter++]];
            for (int i = 0; i < grouping.Length; i++)
            {
                this.grouping[i] = saveArray[saveArrayCounter++];
            }
            float[] argv = new float[saveArray[saveArrayCounter++]];
            for (int i = 0; i < argv.Length; i++)
            {
                argv[i] = saveArray[saveArrayCounter++] / 1000f;
            }
            ArrayLib.ToMHMFloatParamArray(argv, ref _argv);
        }
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        if (enemyInstance != null)
        {
            _defaultEnemyInstance = enemyInstance;
            switch (_type)
            {
                case 0:
                case 1:
                case 2:
                    iconIndex = IconIndex.ICON215;
                    break;
            }
            // A status restored as partly deactivated applies no effect again and only waits for
            // its enemy to attack.
            if (_partialDeActivated)
            {
                SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
            }
            else
            {
                switch (_type)
                {
                    case 0:
                    case 1:
                        _defaultEnemyInstance.mData.mAttackManager.Multiply(_argv[0].Value, this);
                        break;
                    case 2:
                        PlayerData.managedAttributeChange.Activate(ActivateChangeAbilityDelegate, DeactivateChangeAbilityDelegate, 2, this);
                        // Saves the game right after the type 2 change is registered.
                        RestoreGameplay.SaveGame(false);
                        break;
                }

                switch (_type)
                {
                    case 1:
                        SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
                        // Recalculates the displayed killer once the type 1 damage hook is in
                        // place.
                        Labyrinth.CalculateDisplayKiller();
                        break;
                }
            }
        }
    }

    void ActivateChangeAbilityDelegate()
    {
        float toBeChange = 0;
        // Reads mAttack before the enemy multiplier is registered; for example mAttack 200 and
        // _argv[0] 0.5 add 100 to the owner's attack manager.
        toBeChange += _defaultEnemyInstance.mData.mAttack * _argv[0].Value;
        _oriAttack = _playerMonsterInstance.mData.mOriAttack;
        _playerMonsterInstance.mData.mAttackManager.Add(toBeChange, this);
        _defaultEnemyInstance.mData.mAttackManager.Multiply(_argv[0].Value, this);
    }

    void DeactivateChangeAbilityDelegate()
    {
        // Removes only the entries keyed by this status from both attack managers.
        _defaultEnemyInstance.mData.mAttackManager.Remove(this);
        _playerMonsterInstance.mData.mAttackManager.Remove(this);
    }

    public override void DeActivate()
    {
        if (_defaultEnemyInstance != null)
        {
            _defaultEnemyInstance.haveFreezeStatus = false;
            // Removing handlers that were never added is a no-op, so these two lines serve every
            // type and state.
            SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;
            SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
            switch (_type)
            {
                case 0:
                case 1:
                    _defaultEnemyInstance.mData.mAttackManager.Remove(this);
                    Labyrinth.CalculateDisplayKiller();
                    break;
                case 2:
                    PlayerData.managedAttributeChange.DeActivate(this);
                    break;
            }
        }
    }

    public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
    {
        turnLeft--;
        // Once partly deactivated and the enemy has attacked, returns true without running
        // DeActivate again.
        if(_partialDeActivated && _enemyAttackedAfterPartialDeActivation)
        {
            return true;
        }
        // Example: with turnLeft 1 this round end leaves 0, removes the effects, marks the partial
        // state and starts watching the enemy's attacks.
        if (turnLeft <= 0)
        {
            DeActivate();
            _partialDeActivated = true;
            // Removing before adding keeps a single subscription even if Activate already added it
            // for a restored partial status.
            SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
            SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        }
        return false;
    }

    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
    {
        // Attacks by any other enemy are ignored; the handler unsubscribes itself after the first
        // match.
        if(enemyInstance == _defaultEnemyInstance)
        {
            _enemyAttackedAfterPartialDeActivation = true;
            SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
        }
    }

    void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
    {
        switch (_type)
        {
            case 1:
                // Only type 1 changes the damage; other types leave every value as given.
                ignoreReduceDamage = 2;
                break;
        }
    }


    public override EnemyStatus New()
    {
        // The copy starts turned on again, with both partial flags false and the same _argv array.
        return new GenericControlEnemyStatus(id, _type, turnLeft, _argv, grouping, _playerMonsterInstance);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Type tag, then the layout the save-array constructor reads back.
        saveArray[saveArrayCounter++] = 83;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _type;
        saveArray[saveArrayCounter++] = _partialDeActivated ? 1 : 0;
        saveArray[saveArrayCounter++] = grouping.Length;
        for (int i = 0; i < grouping.Length; i++)
        {
            saveArray[saveArrayCounter++] = grouping[i];
        }
        saveArray[saveArrayCounter++] = _argv.Length;
        for (int i = 0; i < _argv.Length; i++)
        {
            // Scales by 1000 and rounds up, for example 1.5 is stored as 1500.
            saveArray[saveArrayCounter++] = Mathf.CeilToInt(_argv[i].Value * 1000);
        }
    }
}
