/// <summary>
/// Skill whose activation adds an IncreaseAttackIfContinueComboStatus for the activating monster
/// and id through SkillInstance.lab.AddStatus.
/// </summary>
public class IncreaseAttackIfContinueCombo : PlayerStatusActiveSkill
{
    public IncreaseAttackIfContinueCombo(int id)
    {
        _grouping = new int[] { 8 };
        _id = id;
    }

    public override void Activate(PlayerMonsterInstance playerMonserInstance)
    {
        SkillInstance.lab.AddStatus(new IncreaseAttackIfContinueComboStatus(playerMonserInstance, _id), true);
    }
}
