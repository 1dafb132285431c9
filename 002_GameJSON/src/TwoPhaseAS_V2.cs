/// <summary>
/// TwoPhaseAS with a condition: the caster gets a TwoPhaseASStatus_V2 that runs phase 1 for
/// phase1Turn rounds, then phase 2 for phase2Turn rounds, each only while the condition holds.
/// No skill id in the tree is known to build this skill: its status stores recorded attacks for 825 as TwoPhaseASStatus does, but 825's phase-2 outcome and turns are settled by nothing, so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class TwoPhaseAS_V2 : PlayerStatusActiveSkill
{
	public int _phase1Turn;
	public int _phase2Turn;
	public IconIndex _iconIndex;
	public SkillCondition _skillCondition;
	public SkillOutcome _phase1SkillOutcome;
	public SkillOutcome _phase2SkillOutcome;
	bool _phase1DisplayHint;
	bool _phase2DisplayHint;

	public TwoPhaseAS_V2(int[] grouping, int id, IconIndex iconIndex, SkillCondition skillCondition, SkillOutcome phase1SkillOutcome = null, SkillOutcome phase2SkillOutcome = null, int phase1Turn = 1, int phase2Turn = 1, bool phase1DisplayHint = false, bool phase2DisplayHint = false)
	{
		_grouping = grouping;
		_id = id;
		_iconIndex = iconIndex;
		_skillCondition = skillCondition;
		_phase1SkillOutcome = phase1SkillOutcome;
		_phase2SkillOutcome = phase2SkillOutcome;
		_phase1Turn = phase1Turn;
		_phase2Turn = phase2Turn;
		_numOfTurn = phase1Turn + phase2Turn;
		_phase1DisplayHint = phase1DisplayHint;
		_phase2DisplayHint = phase2DisplayHint;
	}

	public override bool CheckCanUse()
	{
		return base.CheckCanUse() && (_defaultPlayerMonsterInstance == null || _defaultPlayerMonsterInstance.playerCanUseSkill.isTrue);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new TwoPhaseASStatus_V2(playerMonster, _numOfTurn, _id, (int[])_grouping, _iconIndex, _skillCondition, _phase1SkillOutcome, _phase2SkillOutcome, _phase1Turn, _phase2Turn, _phase1DisplayHint, _phase2DisplayHint), true);
	}
}
