/// <summary>
/// Raises Labyrinth.instance.preventFixPoseFireBossSkillDamage by one on each activation that
/// passes the validity delegate and counts these increments locally. Each deactivation then lowers
/// the shared counter by one, never past what this outcome added.
/// </summary>
public class SO_preventFixPoseFireBossSkillDamage : SkillOutcome
{
    private int _appliedCount;

    public SO_preventFixPoseFireBossSkillDamage()
    {
        
    }

    protected override void _Activate()
    {
        if (!_isValidDelegate.Invoke())
        {
            return;
        }

        // Deactivate decrements only for increments that took place here.
        Labyrinth.instance.preventFixPoseFireBossSkillDamage++;
        _appliedCount++;
    }
    protected override void _DeActivate()
    {
        if (_appliedCount <= 0)
        {
            return;
        }
        _appliedCount--;
        Labyrinth.instance.preventFixPoseFireBossSkillDamage--;
    }
}
