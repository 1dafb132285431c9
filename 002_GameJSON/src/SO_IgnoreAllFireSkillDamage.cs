public class SO_IgnoreAllFireSkillDamage : SkillOutcome
{
    public SO_IgnoreAllFireSkillDamage()
    {
        
    }

    protected override void _Activate()
    {
        if (!_isValidDelegate.Invoke())
        {
            return;
        }

        // Counter, so several sources can be active at once.
        Labyrinth.instance.ignoreAllFireSkillDamage++;
    }
    protected override void _DeActivate()
    {
        Labyrinth.instance.ignoreAllFireSkillDamage--;
    }
}
