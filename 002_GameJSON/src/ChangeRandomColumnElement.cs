/*
 * An active skill that converts every gem in randomly chosen columns of the gem area to one
 * element. It collects the distinct column indices of the area and passes them to RandLib.Shuffle
 * with _times and the activeSkillSequence. It then converts the gems whose column is in the
 * returned array and saves the game.
 */
using System.Collections.Generic;

/// <summary>
/// Turns the gems of random columns into element (level 2 with toLv2), one column per time,
/// times columns in all (each column at most once).
/// </summary>
public class ChangeRandomColumnElement : ChangeGemElementActiveSkillParent
{
	readonly int _element;
	readonly int _times;
	readonly bool _toLv2;

	public ChangeRandomColumnElement(int element, int times, bool toLv2)
	{
		_element = element;
		_times = times;
		_toLv2 = toLv2;
	}

	public override bool CheckCanUse()
	{
		return _times > 0 && _CheckCanUse((PuzzleGem gem) => gem.element != _element);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// An element of 0 is replaced by the caster's element when there is a caster.
		int element = _element == 0 && playerMonster != null ? playerMonster.mData.mElement : _element;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		OBDEZA.MIntArray area = GetPuzzleGemIndex();
		List<int> columns = new List<int>();
		for (int j = 0; j < area.Length; j++)
		{
			int col = Puzzle.instance.puzzleGems[area[j]].colIndex;
			if (!columns.Contains(col)) columns.Add(col);
		}
		int[] picked = RandLib.Shuffle(columns.ToArray(), columns.Count, _times, RandLib.activeSkillSequence);
		List<int> indices = new List<int>();
		for (int j = 0; j < area.Length; j++)
		{
			// For example, with area columns {0,1,2,3} and a returned array {3,0}, every area gem
			// in column 3 or column 0 is converted.
			if (System.Array.IndexOf(picked, Puzzle.instance.puzzleGems[area[j]].colIndex) != -1) indices.Add(area[j]);
		}
		Puzzle.SkillChangeElement(indices.ToArray(), element, _toLv2, indices.Count);
		RestoreGameplay.SaveGame(false);
	}
}
