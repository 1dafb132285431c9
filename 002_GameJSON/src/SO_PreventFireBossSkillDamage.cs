public class SO_PreventFireBossSkillDamage : SkillOutcome
{
    public SO_PreventFireBossSkillDamage()
    {
    }

    protected override void _Activate()
    {
        if (!_isValidDelegate())
        {
            return;
        }
        // A counter rather than a flag, so stacked effects each add one layer.
        Labyrinth.instance.preventFireBossSkillDamage += 1;
    }

    protected override void _DeActivate()
    {
        // Lifts one layer only.
        Labyrinth.instance.preventFireBossSkillDamage -= 1;
    }


}
