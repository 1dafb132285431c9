/// <summary>
/// Changes the gems at the cells a gem-index query picks (e.g. the level-2 gems of an element)
/// into toElement (level 2 with toLv2). randType is the change effect handed to the puzzle.
/// </summary>
public class NewChangePuzzleElement_SpecificPosAS : ActiveSkill
{
	readonly GetPuzzleGemIndex _gemIndex;
	readonly int _toElement;
	readonly bool _toLv2;
	readonly int _randType;

	public NewChangePuzzleElement_SpecificPosAS(PuzzleGemIndexGetType type, int[] args, int toElement, bool toLv2 = false, int randType = 4)
	{
		_gemIndex = new GetPuzzleGemIndex(type, args);
		_toElement = toElement;
		_toLv2 = toLv2;
		_randType = randType;
	}

	public override bool CheckCanUse()
	{
		int[] cells = _gemIndex.Value;
		return base.CheckCanUse() && cells != null && cells.Length > 0;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		int[] cells = _gemIndex.Value;
		if (cells == null || cells.Length == 0) return;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		Puzzle.SkillChangeElement(cells, _toElement, _toLv2, cells.Length, _randType);
		RestoreGameplay.SaveGame(false);
	}
}
