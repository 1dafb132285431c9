/*
 * Before each whole round ends, lowers the selected player monsters' cooldowns by the interface's
 * value if the validity delegate passes. The value interface is activated and deactivated together
 * with the before-end-round subscription.
 */
using UnityEngine;

public class SO_ReducePlayerCDBeforeEachEndRound : PlayerMonsterSkillOutcome
{
    readonly IntInterface _reduceValue;
    public SO_ReducePlayerCDBeforeEachEndRound(PlayerMonsterGetType type, int[] args, IntInterface reduceValue)
        : base(type, args)
    {
        this._reduceValue = reduceValue;
        
    }

    protected override void _Activate()
    {
        Set(_caster);
        SetOri(_caster);

        _reduceValue.Activate();

        SkillInstance.beforeEndWholeRoundEvent += this.BeforeEndWholeRoundFunc;
    }
    protected override void _DeActivate()
    {
        _reduceValue.DeActivate();
        SkillInstance.beforeEndWholeRoundEvent -= this.BeforeEndWholeRoundFunc;
    }
    private void BeforeEndWholeRoundFunc()
    {
        if (!_isValidDelegate.Invoke())
        {
            return;
        }
        // Set runs again each round before the monster list is read.
        Set(_caster);
        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            // Monsters whose cooldowns are all zero are skipped.
            if (!availablePlayerMonsterInstance[i].IsAllCDZero())
            {
                availablePlayerMonsterInstance[i].ReduceCD(_reduceValue.Value, true);
            }    
        }
    }
}
