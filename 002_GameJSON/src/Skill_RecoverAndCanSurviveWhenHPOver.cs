/*
 * Gives the player a timed survival status. RecoverAndCanSurviveWhenHPOver only stores its
 * settings under grouping 51 and, on Activate, registers a RecoverAndCanSurviveWhenHPOverStatus.
 * While active, the status heals on each finishDamageEnemyEvent. On alterToPlayerDamage3Event, it
 * caps a lethal hit so one HP remains, provided HP was at or above a set fraction of max. The
 * status can be rebuilt from an int save array in the field order Save writes.
 */
using UnityEngine;

public class RecoverAndCanSurviveWhenHPOver : PlayerStatusActiveSkill
{
    float _recoverPercent;
    float _overPercent;

    PlayerMonsterInstance _caster;
    int _type;
    IconIndex _overrideIcon;

    public RecoverAndCanSurviveWhenHPOver(int numOfTurn, int id, float recoverPercent, float overPercent, int type = 0, IconIndex overrideIcon = IconIndex.NONE)
    {
        _grouping = (protectedIntArray)new int[] { 51 };
        _id = id;
        _numOfTurn = numOfTurn;
        _recoverPercent = recoverPercent;
        _overPercent = overPercent;
        _type = type;
        _overrideIcon = overrideIcon;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new RecoverAndCanSurviveWhenHPOverStatus(_numOfTurn, _id, _recoverPercent, _overPercent, playerMonster, _type, _overrideIcon), true);
    }
}

public class RecoverAndCanSurviveWhenHPOverStatus : PlayerStatus
{
    float _recoverPercent;
    float _overPercent;
    int _type;
    bool _firstDamage;
    IconIndex _overrideIcon;

    public RecoverAndCanSurviveWhenHPOverStatus(int numOfTurn, int id, float recoverPercent, float overPercent,
        PlayerMonsterInstance playerMonster, int type = 0, IconIndex overrideIcon = IconIndex.NONE)
    {

        turnLeft = numOfTurn;
        _recoverPercent = recoverPercent;
        _overPercent = overPercent;
        _playerMonsterInstance = playerMonster;
        _type = type;
        _overrideIcon = overrideIcon;
        this.id = id;
    }
    /// <summary>
    /// Reads fields in Save's order but starts at turnLeft; the leading 53 that Save writes is not
    /// read here. Percentages come back as hundredths, so 0.355 saved as 35 returns as 0.35.
    /// </summary>
    public RecoverAndCanSurviveWhenHPOverStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];

        _recoverPercent = saveArray[saveArrayCounter++] / 100f;
        _overPercent = saveArray[saveArrayCounter++] / 100f;
        _type = saveArray[saveArrayCounter++];
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _overrideIcon = (IconIndex)saveArray[saveArrayCounter++];
    }

    public override void Activate()
    {
        SkillInstance.finishDamageEnemyEvent += _functionCalledEachTurn;
        SkillInstance.alterToPlayerDamage3Event += _functionCalledWhenPlayerTakeDamage;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        // IconIndex.NONE means no override, so the default survival icon is shown.
        iconIndex = _overrideIcon == IconIndex.NONE ? IconIndex.Status_Extreme_survival : _overrideIcon;

        // Starting with _firstDamage true lets a type 1 status fire on the first hit after
        // activation.
        _firstDamage = true;
        Labyrinth.CalculateDisplayKiller();
    }

    public override void DeActivate()
    {
        SkillInstance.finishDamageEnemyEvent -= _functionCalledEachTurn;
        SkillInstance.alterToPlayerDamage3Event -= _functionCalledWhenPlayerTakeDamage;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    /// <summary>
    /// Heals mRecover × _recoverPercent, e.g. 500 × 0.4 = 200, applies it to the player and closes
    /// the heal display after 0.7 s.
    /// </summary>
    void _functionCalledEachTurn(ref float delayTime)
    {
        //    player monster healing
        if (PlayerData.HaveStatus(48))
            Labyrinth.playerHealingDisplayHandler.GetHeal(_playerMonsterInstance.mData.mRecover * _recoverPercent, false, false, false);
        else
            Labyrinth.playerHealingDisplayHandler.GetHeal(_playerMonsterInstance.mData.mRecover * _recoverPercent, false, false, false);

        Labyrinth.instance.ApplyEffectToPlayer(_playerMonsterInstance.mData.mRecover * _recoverPercent);
        Labyrinth.instance.HpERcoverEffectPlay();


        Labyrinth.playerHealingDisplayHandler.EndDisplay(0.7f);
    }

    void _functionCalledWhenPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (ignoreSideEffect) return;

        bool success = true;

        // Type 1 only saves the player from the first counted hit of a round; any other type
        // leaves success true.
        switch (_type)
        {
            case 1:
                success = _firstDamage;
                break;
        }

        // Damage is negative for HP loss. For example, at 800 HP with the ratio check passing,
        // damage -900 (-900 ≤ -800) becomes -799, and SetDamage receives -799 - (-900) = 101.
        if (damage <= -PlayerData.mCurrentHP && PlayerData.mCurrentHP / PlayerData.mMaxHP >= _overPercent && PlayerData.mCurrentHP >= 1 && success)
        {

            float oldDamage = damage;
            damage = -PlayerData.mCurrentHP + 1f;

            StaticData.CanSurviveHandler.SetDamage((damage - oldDamage));
        }

        // Test calls leave the flag untouched, and calls that returned early for ignoreSideEffect
        // never reach here, so neither uses up the type 1 chance.
        if (!isTesting)
            _firstDamage = false;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 53;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (int)(_recoverPercent * 100);
        saveArray[saveArrayCounter++] = (int)(_overPercent * 100);
        saveArray[saveArrayCounter++] = _type;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = (int)_overrideIcon;
    }

    /// <summary>
    /// Resets the flag at each round end so type 1 can trigger again next round.
    /// </summary>
    void EndWholeRoundFunc()
    {
        _firstDamage = true;
    }
}
