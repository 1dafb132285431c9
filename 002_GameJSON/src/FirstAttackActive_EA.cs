/*
 * Holds a set of child enemy attributes back until the owning enemy's first attack, then activates
 * them all once. The activation time given at construction decides which SkillInstance events are
 * subscribed: damage to the player, the start of an enemy attack, or both. The FirstOne variants
 * also listen for the end of the whole round, so they can drop every subscription after the round
 * in which the enemy attacked. CheckFirstAttack is the one gate that activates the children, and
 * isActive then governs both deactivation and the saved layout. Save and Load share a
 * length-prefixed int layout that nests each child's own block.
 */
using UnityEngine;

public class FirstAttackActive_EA : NewEnemyAttribute
{
    /// <summary>
    /// Children stay inactive until CheckFirstAttack runs; CanFreezeSkill and FreezeSkillActivate
    /// forward to them whether or not they have been activated.
    /// </summary>
    private EnemyAttribute[] _enemyAttributes;
    /// <summary>
    /// Set once the children are activated, by the first trigger or by Load; it decides whether
    /// _DeActivate deactivates them and which branch Save writes.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// Keeps CheckFirstAttack from activating the children a second time.
    /// </summary>
    private bool isFirstAttack;

    private SkillActiviateTime _skillActiviateTime;
    /// <summary>
    /// In the FirstOne modes, becomes true once this enemy's attack has started this round;
    /// EndWholeRound then removes the subscriptions, so later attacks can no longer activate the
    /// children.
    /// </summary>
    private bool isEnemyAttacked;

    public FirstAttackActive_EA(EnemyAttribute[] enemyAttributes, SkillActiviateTime skillActiviateTime = SkillActiviateTime.None)
    {
        _enemyAttributes = enemyAttributes;
        _skillActiviateTime = skillActiviateTime;
        isEnemyAttacked = false;
    }

    /// <summary>
    /// True if any child can freeze a skill; an empty array gives false.
    /// </summary>
    public override bool CanFreezeSkill()
    {
        for (int i = 0; i < _enemyAttributes.Length; i++)
        {
            if (_enemyAttributes[i].CanFreezeSkill()) return true;
        }
        return false;
    }

    public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
    {
        for (int i = 0; i < _enemyAttributes.Length; i++)
        {
            _enemyAttributes[i].FreezeSkillActivate(specificMonsters);
        }
    }

    protected override void _Activate()
    {
        switch (_skillActiviateTime)
        {
            case SkillActiviateTime.None:
                {
                    // In this mode the trigger is only this enemy's damage to the player, outside
                    // test passes.
                    SkillInstance.alterToPlayerDamage3Event += Hurt;
                    break;
                }
            case SkillActiviateTime.EnemyAttack:
                {
                    SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
                    break;
                }
                case SkillActiviateTime.EnemyAttack_FirstOne:
                {
                    // The attack start only marks isEnemyAttacked here and activation waits for
                    // Hurt, so if the attacking round deals no damage, the round end unsubscribes
                    // and the children never activate.
                    SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
                    SkillInstance.alterToPlayerDamage3Event += Hurt;
                    SkillInstance.endWholeRoundEvent += EndWholeRound;
                    isEnemyAttacked = false;
                    break;
                }
            case SkillActiviateTime.EnemyAttack_FirstOne_EvenMiss:
                {
                    // Here the attack start itself activates the children, so a miss still counts;
                    // Hurt is not subscribed.
                    SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
                    SkillInstance.endWholeRoundEvent += EndWholeRound;
                    isEnemyAttacked = false;
                    break;
                }
        }
    }

    protected override void _DeActivate()
    {
        // Removing a handler that was never added does nothing for C# events, so all three are
        // removed whatever the mode.
        SkillInstance.alterToPlayerDamage3Event -= Hurt;
        SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
        SkillInstance.endWholeRoundEvent -= EndWholeRound;

        if (isActive)
        {
            // Children are deactivated only if they were activated; NewEnemyAttribute children use
            // the parameterless DeActivate, and other attributes take a ref flag passed as false.
            foreach (EnemyAttribute ea in _enemyAttributes)
            {
                if (ea is NewEnemyAttribute)
                {
                    ((NewEnemyAttribute) ea).DeActivate();
                }
                else
                {
                    bool isRestoreBuff = false;
                    ea.DeActivate(ref isRestoreBuff);
                }
            }
        }
    }

    private void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time,ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // The event fires for every enemy's attack start; only this attribute's own enemy is
        // handled.
        if (_enemyInstance == enemyInstance)
        {
            switch (_skillActiviateTime)
            {
                case SkillActiviateTime.EnemyAttack:
                {
                    CheckFirstAttack();
                    break;
                }
                case SkillActiviateTime.EnemyAttack_FirstOne:
                {
                    isEnemyAttacked = true;
                    break;
                }
                case SkillActiviateTime.EnemyAttack_FirstOne_EvenMiss:
                {
                    CheckFirstAttack();
                    isEnemyAttacked = true;
                    break;
                }
            }
        }
    }

    private void Hurt(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Test passes are ignored, so a simulated damage calculation does not activate the
        // children.
        if (_enemyInstance == enemyInstance && !isTesting)
        {
            CheckFirstAttack();
        }
    }

    private void EndWholeRound()
    {
        switch (_skillActiviateTime)
        {
            case SkillActiviateTime.EnemyAttack_FirstOne:
            case SkillActiviateTime.EnemyAttack_FirstOne_EvenMiss:
            {
                // Unsubscribing only at the end of the round lets Hurt still fire for the rest of
                // the attacking round.
                if (isEnemyAttacked)
                {
                    SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
                    SkillInstance.alterToPlayerDamage3Event -= Hurt;
                    SkillInstance.endWholeRoundEvent -= EndWholeRound;
                }
                break;
            }
        }
    }

    private void CheckFirstAttack()
    {
        if (!isFirstAttack)
        {
            ActiveEnemyAttribute();
            isActive = true;
        }
        isFirstAttack = true;
    }

    private void ActiveEnemyAttribute()
    {
        // useNewEnemy is raised only around the child Activate calls and lowered again afterwards.
        RestoreGameplay.useNewEnemy = true;

        foreach (EnemyAttribute ea in _enemyAttributes)
        {
            ea.Activate(_enemyInstance);
        }

        RestoreGameplay.useNewEnemy = false;
    }

    public EnemyAttribute[] GetEnemyAttributes()
    {
        return _enemyAttributes;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // When inactive, the FirstOne modes write a length of 1 plus the isEnemyAttacked flag, and
        // other modes write a zero-length block; Load tells these apart by the payload length.
        if (!isActive)
        {
            if (_skillActiviateTime == SkillActiviateTime.EnemyAttack_FirstOne ||
                _skillActiviateTime == SkillActiviateTime.EnemyAttack_FirstOne_EvenMiss)
            {
                saveArray[saveArrayCounter++] = 1;
                saveArray[saveArrayCounter++] = isEnemyAttacked ? 1 : 0;
            }
            else
            {
                saveArray[saveArrayCounter++] = 0;
            }
        }
        else
        {
            int[][] childSaveArray = new int[_enemyAttributes.Length][];
            int[] childSaveArrayCounter = new int[_enemyAttributes.Length];
            int totalLength = 0;

            for (int i = 0; i < _enemyAttributes.Length; i++)
            {
                // Each child writes into its own 200-int scratch buffer, so a child's block must
                // fit in 200 values; a new int array starts zeroed.
                childSaveArray[i] = new int[200];

                int saveStartIndex = childSaveArrayCounter[i];
                _enemyAttributes[i].Save(childSaveArray[i], ref childSaveArrayCounter[i]);
                if (childSaveArrayCounter[i] == saveStartIndex) childSaveArrayCounter[i]++;
                // Each child's first written value is taken as its block length; a child whose
                // Save writes nothing gets a zero length in that slot.
                totalLength += childSaveArray[i][saveStartIndex];
            }

            //總共數量, 之後寫進去的數量,  是否啟用, 是否第一攻擊, 是否敵方已被攻擊, 小屬性加數
            saveArray[saveArrayCounter++] = totalLength + childSaveArray.Length + 3;
            // The header written just before counts everything after it: the 3 flags, one length
            // slot per child and the children's payloads. Example: children writing [1,x] and
            // nothing give totalLength 1 and header 1+2+3 = 6, followed by the three flags and
            // then 1, x, 0.
            saveArray[saveArrayCounter++] = isActive ? 1 : 0;
            saveArray[saveArrayCounter++] = isFirstAttack ? 1 : 0;
            saveArray[saveArrayCounter++] = isEnemyAttacked ? 1 : 0;
            for (int i = 0; i < childSaveArray.Length; i++)
            {
                // Each child's block is copied up to its counter, so its own length slot comes
                // first and Load can step over it.
                for (int j = 0; j < childSaveArrayCounter[i]; j++)
                {
                    saveArray[saveArrayCounter++] = childSaveArray[i][j];
                }
            }
        }
    }

    public override void Load(int[] saveArray)
    {
        // Load receives the payload without its leading length; an empty payload (the zero-length
        // inactive block) leaves the state unchanged.
        if (saveArray == null || saveArray.Length < 1) return;

        // A one-value payload in a FirstOne mode can only be the inactive flag, since the active
        // layout always starts with three flags.
        bool isOnlyEnemyAttackedSaved = (_skillActiviateTime == SkillActiviateTime.EnemyAttack_FirstOne ||
            _skillActiviateTime == SkillActiviateTime.EnemyAttack_FirstOne_EvenMiss) && saveArray.Length == 1;

        if (isOnlyEnemyAttackedSaved)
        {
            isEnemyAttacked = saveArray[0] == 1;
        }
        else
        {
            const int startIndex = 3;

            isActive = saveArray[0] == 1 ? true : false;
            isFirstAttack = saveArray[1] == 1 ? true : false;
            isEnemyAttacked = saveArray[2] == 1;

            // counter points at each child's length slot; the child gets the values after it, then
            // counter skips the length plus one. Example: at counter 3 holding 1, the child loads
            // saveArray[4] and counter moves to 5.
            int counter = startIndex;

            for (int i = 0; i < _enemyAttributes.Length; i++)
            {
                if (isActive)
                {
                    // Restored active children are activated directly, before their own Load runs,
                    // rather than through ActiveEnemyAttribute.
                    _enemyAttributes[i].Activate(_enemyInstance);
                }

                _enemyAttributes[i].Load(ArrayLib.Extract(saveArray, counter + 1, saveArray[counter]));
                counter += saveArray[counter] + 1;
            }
        }

        // Mirrors EndWholeRound: a FirstOne attribute whose enemy had already attacked drops its
        // subscriptions after loading.
        if (isEnemyAttacked)
        {
            if (_skillActiviateTime == SkillActiviateTime.EnemyAttack_FirstOne ||
                _skillActiviateTime == SkillActiviateTime.EnemyAttack_FirstOne_EvenMiss)
            {
                SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
                SkillInstance.alterToPlayerDamage3Event -= Hurt;
                SkillInstance.endWholeRoundEvent -= EndWholeRound;
            }
        }
    }
}
