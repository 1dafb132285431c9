/*
 * An active skill that gives gems of the listed elements a race mark. It gathers the area's
 * matching gems one element at a time and passes them to Puzzle.SkillChangeElement with their own
 * element, so only the extra race arguments change them. It then saves the game.
 */
using System.Collections.Generic;

/// <summary>
/// Gives the gems of the listed elements the race mark of toRace (their element and level stay).
/// </summary>
public class ChangeRaceGemAS : ChangeGemElementActiveSkillParent
{
	readonly int[] _elements;
	readonly int _toRace;

	public ChangeRaceGemAS(int[] elements, int toRace)
	{
		_elements = elements ?? new int[0];
		_toRace = toRace;
	}

	public override bool CheckCanUse()
	{
		return _CheckCanUse((PuzzleGem gem) => System.Array.IndexOf(_elements, gem.element) != -1);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		OBDEZA.MIntArray area = GetPuzzleGemIndex();
		for (int e = 0; e < _elements.Length; e++)
		{
			List<int> indices = new List<int>();
			for (int j = 0; j < area.Length; j++)
			{
				if (Puzzle.instance.puzzleGems[area[j]].element == _elements[e]) indices.Add(area[j]);
			}
			if (indices.Count > 0)
			{
				// Makes one call per element, and skips it when that element has no gems in the
				// area.
				Puzzle.SkillChangeElement(indices.ToArray(), _elements[e], false, indices.Count, 4, true, true, _toRace, false);
			}
		}
		RestoreGameplay.SaveGame(false);
	}
}
