/// <summary>
/// While active, Labyrinth.instance.ignoreAllFireSkillDamage is raised by one if the validity
/// delegate allowed it on activation. The flag makes deactivation undo only its own increment.
/// </summary>
public class SO_IgnoreAllFireSkillDamage : SkillOutcome
{
    private bool _counted;
    public SO_IgnoreAllFireSkillDamage()
    {
        
    }

    protected override void _Activate()
    {
        if (!_isValidDelegate.Invoke())
        {
            return;
        }

        Labyrinth.instance.ignoreAllFireSkillDamage++;
        _counted = true;
    }
    protected override void _DeActivate()
    {
        if (!_counted)
        {
            return;
        }
        _counted = false;
        Labyrinth.instance.ignoreAllFireSkillDamage--;
    }
}
