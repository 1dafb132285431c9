/// <summary>
/// An active skill whose Activate does nothing, whatever player monster uses it.
/// </summary>
public class ActiveSkillTemplate : ActiveSkill
{
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
    }
}
