/// <summary>
/// Raises the level-1 gems of the listed elements to level 2 (and gives them a race mark when
/// toRace is set). It is ChangePuzzleLvAndRaceGemActiveSkill under its shorter name.
/// </summary>
public class ChangePuzzleLvActiveSkill : ChangePuzzleLvAndRaceGemActiveSkill
{
	public ChangePuzzleLvActiveSkill(int[] elements, int toRace = 0)
		: base(elements, toRace)
	{
	}

	public ChangePuzzleLvActiveSkill(int element, int toRace)
		: base(new int[] { element }, toRace)
	{
	}
}
