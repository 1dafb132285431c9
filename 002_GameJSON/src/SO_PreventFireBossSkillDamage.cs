/// <summary>
/// Raises the labyrinth's shared preventFireBossSkillDamage counter by one when activated with a
/// valid delegate and lowers it on deactivation, so several active outcomes stack.
/// </summary>
public class SO_PreventFireBossSkillDamage : SkillOutcome
{
    public SO_PreventFireBossSkillDamage()
    {
    }

    /// <summary>
    /// Set only after a successful increment, so deactivating without one leaves the counter
    /// untouched.
    /// </summary>
    private bool _applied;

    protected override void _Activate()
    {
        if (!_isValidDelegate())
        {
            return;
        }
        Labyrinth.instance.preventFireBossSkillDamage += 1;
        _applied = true;
    }

    protected override void _DeActivate()
    {
        if (!_applied)
        {
            return;
        }
        // Cleared before decrementing, so a second deactivation returns early instead of lowering
        // the counter again.
        _applied = false;
        Labyrinth.instance.preventFireBossSkillDamage -= 1;
    }


}
