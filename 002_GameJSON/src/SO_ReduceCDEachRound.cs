/// <summary>
/// Lowers cooldowns by a fixed amount once per round. Activation hooks the before-round-end event.
/// When the validity check passes, its handler looks up the player monsters for _type and _arg from
/// the caster again each round and calls ReduceCD(_numReduced, true, false) on each one.
/// Deactivation unhooks the handler.
/// </summary>
public class SO_ReduceCDEachRound : SkillOutcome
{
    private readonly int _numReduced;
    private readonly int[] _arg;
    private readonly PlayerMonsterGetType _type;

    public SO_ReduceCDEachRound(int numReduced, PlayerMonsterGetType type, int[] arg)
    {
        _numReduced = numReduced;
        _type = type;
        _arg = arg;
    }

    protected override void _Activate()
    {
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
    }

    private void BeforeEndWholeRoundFunc()
    {
        if (!_isValidDelegate())
            return;
       
        PlayerMonsterInstance[] pmi = SkillInstance.GetPlayerMonstersByType(_type, _arg, _caster);

        for (int i = 0; i < pmi.Length; i++)
        {
            pmi[i].ReduceCD(_numReduced, true, false);
        }
    }
}
