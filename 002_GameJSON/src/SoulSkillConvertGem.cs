/*
 * After its owner finishes an eligible active skill, this soul skill fires a partial puzzle-area
 * active skill. That skill is built once at construction from the property's first value.
 */
using UnityEngine;

public class SoulSkillConvertGem : SoulSkill
{
    private PartialPuzzleAreaActiveSkill _activeSkill;

    public SoulSkillConvertGem(SoulSkillProperty property, PlayerMonsterInstance owner) : base(property, owner)
    {
        int activeSkillID = this.property.GetValue(0);

        ActiveSkill skill = new ActiveSkill[] { ActiveSkill.SkillInit(activeSkillID) }[0];
        // Any other skill type leaves _activeSkill null, and only an error is logged.
        if (skill is PartialPuzzleAreaActiveSkill)
        {
            _activeSkill = skill as PartialPuzzleAreaActiveSkill;
        }
        else
        {
            Watchdog.LogError("Unsupported Skill Id in SoulSkillConvertGem(). [" + activeSkillID + "]");
            return;
        }
    }

    public override void EndUseSkillFunc(ActiveSkill activeSkill, PlayerMonsterInstance caster)
    {
        if (caster != owner) return;

        // Combine and lottery skills never trigger this soul skill, whatever its type.
        if (activeSkill.isCombineSkill || activeSkill.isLotterySkill) return;

        SoulSkillType skillType = property.SkillType();
        switch (skillType)
        {
            case SoulSkillType.OnActiveSkill_ColumnSkill:
                {
                    // Reference comparison, so only the caster's first override active skill
                    // triggers the follow-up.
                    if (activeSkill == caster.overrideActiveSkills[0])
                    {
                        // Anchors the stored skill at the owner's first team position before
                        // activating it for the owner.
                        _activeSkill.SetUp(owner.PositionsAtTeam()[0], 0, 1, 999);
                        _activeSkill.Activate(owner);
                    }
                }
                break;
            default:
                break;

        }
    }
}
