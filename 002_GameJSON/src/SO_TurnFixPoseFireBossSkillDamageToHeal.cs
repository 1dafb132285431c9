/// <summary>
/// While active, Labyrinth.instance.turnFixPoseFireBossSkillDamageToHeal is raised by one if the
/// validity delegate allowed it on activation. The flag makes deactivation undo only its own
/// increment.
/// </summary>
public class SO_TurnFixPoseFireBossSkillDamageToHeal : SkillOutcome
{
    private bool _applied;
    public SO_TurnFixPoseFireBossSkillDamageToHeal()
    {
        
    }

    protected override void _Activate()
    {
        if (!_isValidDelegate.Invoke())
        {
            return;
        }

        Labyrinth.instance.turnFixPoseFireBossSkillDamageToHeal++;
        _applied = true;
    }
    protected override void _DeActivate()
    {
        if (!_applied)
        {
            return;
        }
        _applied = false;
        Labyrinth.instance.turnFixPoseFireBossSkillDamageToHeal--;
    }
}
