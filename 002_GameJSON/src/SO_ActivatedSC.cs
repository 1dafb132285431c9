/*
 * Skill outcome that calls Activate(0) on the skill condition given to its constructor;
 * deactivating it does nothing.
 */
using UnityEngine;
public class SO_ActivatedSC : SkillOutcome
{
    SkillCondition _theSkillCondition;
    public SO_ActivatedSC(SkillCondition skillCondition)
    {
        _theSkillCondition = skillCondition;
    }

    protected override void _Activate()
    {
        _theSkillCondition.Activate(0);
    }

    protected override void _DeActivate()
    {
        return;
    }
}
