/// <summary>
/// Active skill: the caster gets a SaveGemAndResetStatus_V2 (the board, and with saveRace the
/// race marks, are saved and put back later).
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class SaveGemAndResetStatusAS_V2 : PlayerStatusActiveSkill
{
	public IconIndex _iconIndex;
	public bool _saveRace;

	public SaveGemAndResetStatusAS_V2(int[] grouping, IconIndex iconIndex, int numOfTurn, int id, bool saveRace = false)
	{
		_grouping = grouping;
		_iconIndex = iconIndex;
		_numOfTurn = numOfTurn;
		_id = id;
		_saveRace = saveRace;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new SaveGemAndResetStatus_V2(playerMonster, (int[])_grouping, _iconIndex, _numOfTurn, _id, _saveRace), true);
	}
}
