/// <summary>
/// On activation, calls Set(_caster) and then registers this outcome as true on the
/// freezeCDCountDown of each entry in availablePlayerMonsterInstance; deactivation sets it false
/// for this outcome on the same array's entries.
/// </summary>
public class SO_FreezeReduceCD : PlayerMonsterSkillOutcome
{
    public SO_FreezeReduceCD(PlayerMonsterGetType type, int[] args = null) : base(type, args) { }

    protected override void _Activate()
    {
        Set(_caster);
        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            availablePlayerMonsterInstance[i].freezeCDCountDown.SetTrue(this);
        }
    }

    protected override void _DeActivate()
    {
        for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
        {
            availablePlayerMonsterInstance[i].freezeCDCountDown.SetFalse(this);
        }
    }
}
