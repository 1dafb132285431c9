/*
 * Raises a shared Labyrinth counter while active and lowers it again on deactivation.
 */
using UnityEngine;

public class DisableAmendGemSkill_EA : NewEnemyAttribute
{
    public DisableAmendGemSkill_EA()
    {
    }

    protected override void _Activate()
    {
        Labyrinth.blockSkillChangeGem++;
    }

    protected override void _DeActivate()
    {
        Labyrinth.blockSkillChangeGem--;
    }
}
