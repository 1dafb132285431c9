/// <summary>
/// Passive skill whose activation and deactivation do nothing.
/// </summary>
public class EmptyPassiveSkill : PassiveSkill2
{
    public EmptyPassiveSkill()
    {
    }
    public override void Activate(PlayerMonsterInstance caster)
    {
    }
    public override void DeActivate(PlayerMonsterInstance caster)
    {
    }
}
