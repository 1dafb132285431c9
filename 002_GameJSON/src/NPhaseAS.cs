/// <summary>
/// Active skill in phases: the caster gets an NPhaseASStatus that runs phaseSkillOutcomeList[i]
/// for phaseTurnList[i] rounds, phase after phase (or moves on when all enemies die, where
/// checkAllDieToNextPhase says so). skillConditionToRemoveStatus ends it early.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class NPhaseAS : PlayerStatusActiveSkill
{
	public IconIndex _iconIndex;
	public SkillOutcome[] _phaseSkillOutcomeList;
	public OBDEZA.MIntArray _phaseTurnList;
	public OBDEZA.MBoolArray _phaseDisplayHintList;
	public OBDEZA.MBoolArray _checkAllDieToNextPhase;
	public SkillCondition _skillConditionToRemoveStatus;

	public NPhaseAS(int[] grouping, int id, IconIndex iconIndex, SkillOutcome[] phaseSkillOutcomeList, int[] phaseTurnList, bool[] phaseDisplayHintList = null, bool[] checkAllDieToNextPhase = null, SkillCondition skillConditionToRemoveStatus = null)
	{
		_grouping = grouping;
		_id = id;
		_iconIndex = iconIndex;
		_phaseSkillOutcomeList = phaseSkillOutcomeList ?? new SkillOutcome[0];
		int n = _phaseSkillOutcomeList.Length;
		_phaseTurnList = new OBDEZA.MIntArray(phaseTurnList ?? new int[n]);
		_phaseDisplayHintList = new OBDEZA.MBoolArray(phaseDisplayHintList ?? new bool[n]);
		_checkAllDieToNextPhase = new OBDEZA.MBoolArray(checkAllDieToNextPhase ?? new bool[n]);
		_skillConditionToRemoveStatus = skillConditionToRemoveStatus;
		_numOfTurn = 0;
		if (phaseTurnList != null)
		{
			for (int i = 0; i < phaseTurnList.Length; i++) _numOfTurn += phaseTurnList[i];
		}
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new NPhaseASStatus(playerMonster, _numOfTurn, _id, (int[])_grouping, _iconIndex, _phaseSkillOutcomeList, _phaseTurnList, _phaseDisplayHintList, _checkAllDieToNextPhase, _skillConditionToRemoveStatus), true);
	}
}
