public class SO_TurnFixPoseFireBossSkillDamageToHeal : SkillOutcome
{
    public SO_TurnFixPoseFireBossSkillDamageToHeal()
    {
        
    }

    protected override void _Activate()
    {
        if (!_isValidDelegate.Invoke())
        {
            return;
        }

        // Counter; each activation must be paired with a deactivation.
        Labyrinth.instance.turnFixPoseFireBossSkillDamageToHeal++;
    }
    protected override void _DeActivate()
    {
        Labyrinth.instance.turnFixPoseFireBossSkillDamageToHeal--;
    }
}
