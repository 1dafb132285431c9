/*
 * Keeps exactly one SO_IncreaseAbility alive, built from attack, recover and HP multipliers. The
 * multipliers are either fixed at construction or read from FloatInterfaces each time the hook
 * runs. The hook fires before the new round starts, and each rebuild deactivates the previous
 * effect first. The multipliers are saved scaled by 100, and Load rebuilds the effect straight
 * away.
 */
using UnityEngine;

//Nerf all player's monsters at the end of each whole round in which the player has moved.

public class NerfplayerAbilityEndWholeRound : NewEnemyAttribute
{
    FloatInterface _overrideAtt;
    FloatInterface _overrideRecover;
    FloatInterface _overrideHp;
    PlayerMonsterGetType _playerMonsterGetType;
    int[] _args;

    /// <summary>
    /// Passed unchanged to SO_IncreaseAbility. With the FloatInterface constructor, each stays 1
    /// until its override supplies a value.
    /// </summary>
    float _att = 1f, _recover = 1f, _hp = 1f;
    SO_IncreaseAbility _IncreaseAbility;

    public NerfplayerAbilityEndWholeRound(PlayerMonsterGetType playerMonsterGetType, int[] args, float attack = 1f, float recover = 1f, float hp = 1f)
    {
        _att = attack;
        _recover = recover;
        _hp = hp;
        _playerMonsterGetType = playerMonsterGetType;
        _args = args;
    }
    public NerfplayerAbilityEndWholeRound(PlayerMonsterGetType playerMonsterGetType, int[] args, FloatInterface overrideAtt, FloatInterface overrideRecover, FloatInterface overriderHp)
    {
        _overrideHp = overriderHp;
        _overrideAtt = overrideAtt;
        _overrideRecover = overrideRecover;
        _playerMonsterGetType = playerMonsterGetType;
        _args = args;
    }

    protected override void _Activate()
    {
        ActualActive();
    }

    protected override void _DeActivate()
    {
        // Removes the round hook and ends any nerf still active.
        SkillInstance.endWholeRoundEvent_BeforeNewRoundStart -= EndWholeRound_BeforeNewRoundFunc;
        if(_IncreaseAbility != null)
            _IncreaseAbility.DeActivate();
    }

    /// <summary>
    /// Subscribes the hook and activates each non-null override once, before any Value is read.
    /// </summary>
    void ActualActive()
    {
        SkillInstance.endWholeRoundEvent_BeforeNewRoundStart += EndWholeRound_BeforeNewRoundFunc;
        
        if (_overrideHp != null)
            _overrideHp.Activate(null);
        if (_overrideRecover != null)
            _overrideRecover.Activate(null);
        if (_overrideAtt != null)
            _overrideAtt.Activate(null);
    }
   
    void EndWholeRound_BeforeNewRoundFunc()
    {
        // Rounds in which the player did not move leave the current effect untouched.
        if (!Puzzle.protectedData.haveMoved)
            return;

        //nerf here
        if (_overrideHp != null)
            _hp = _overrideHp.Value;
        if(_overrideRecover != null)
            _recover = _overrideRecover.Value;
        if(_overrideAtt != null)
            _att = _overrideAtt.Value;

        // The old effect is ended before the new one is made, so effects never stack.
        if (_IncreaseAbility != null)
            _IncreaseAbility.DeActivate();

        _IncreaseAbility = new SO_IncreaseAbility( _playerMonsterGetType, _args,   _att,  _recover,   _hp, null);
        _IncreaseAbility.Activate(null, _enemyInstance, null);

    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)EA_DataControl_Index.NerfplayerAbilityEndWholeRound;
        // Scaled by 100 and truncated: 0.755 is stored as 75 and loads back as 0.75.
        saveArray[saveArrayCounter++] = (int)(_att*100);
        saveArray[saveArrayCounter++] = (int)(_recover*100);
        saveArray[saveArrayCounter++] = (int)(_hp*100);
    }

    public override void Load(int[] saveArray)
    {
        // Reads the three multipliers from slots 0 to 2 in save order.
        _att = saveArray[0] / 100f;
        _recover = saveArray[1] / 100f;
        _hp = saveArray[2] / 100f;

        // Rebuilds the effect at once, so a restored game keeps the last nerf without waiting for
        // the next round end.
        _IncreaseAbility = new SO_IncreaseAbility(_playerMonsterGetType, _args, _att, _recover, _hp, null);
        _IncreaseAbility.Activate(null, _enemyInstance, null);
    }

}
