/// <summary>
/// Active skill: the caster gets a SaveGemAndResetStatus (the board is saved and put back later).
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class SaveGemAndResetStatusAS : PlayerStatusActiveSkill
{
	public IconIndex _iconIndex;

	public SaveGemAndResetStatusAS(int[] grouping, IconIndex iconIndex, int numOfTurn, int id)
	{
		_grouping = grouping;
		_iconIndex = iconIndex;
		_numOfTurn = numOfTurn;
		_id = id;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new SaveGemAndResetStatus(playerMonster, (int[])_grouping, _iconIndex, _numOfTurn, _id), true);
	}
}
