public class SO_preventFixPoseFireBossSkillDamage : SkillOutcome
{
    public SO_preventFixPoseFireBossSkillDamage()
    {
        
    }

    /// <summary>
    /// Counter, not flag, so overlapping sources stack.
    /// </summary>
    protected override void _Activate()
    {
        if (!_isValidDelegate.Invoke())
        {
            return;
        }

        // Deactivate always decrements, even when the validity check blocked the increment here.
        Labyrinth.instance.preventFixPoseFireBossSkillDamage++;
    }
    protected override void _DeActivate()
    {
        Labyrinth.instance.preventFixPoseFireBossSkillDamage--;
    }
}
