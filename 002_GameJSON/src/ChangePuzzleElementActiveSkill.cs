/*
 * An active skill that recolours puzzle gems. CheckCanUse reports whether the area holds a
 * from-list gem that is not already the target. Activate converts those gems and then saves the
 * game.
 */
using System.Collections.Generic;

/// <summary>
/// Turns every gem of the listed elements into toElement (0 = the caster's element).
/// </summary>
public class ChangePuzzleElementActiveSkill : ChangeGemElementActiveSkillParent
{
	readonly int[] _fromElements;
	int _toElement;

	public ChangePuzzleElementActiveSkill(int[] fromElements, int toElement)
	{
		_fromElements = fromElements ?? new int[0];
		_toElement = toElement;
	}

	public override bool CheckCanUse()
	{
		return _CheckCanUse((PuzzleGem gem) => System.Array.IndexOf(_fromElements, gem.element) != -1 && gem.element != _toElement);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// A target of 0 means the caster's own element; with no caster, 0 is passed on unchanged.
		int to = _toElement == 0 && playerMonster != null ? playerMonster.mData.mElement : _toElement;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		OBDEZA.MIntArray area = GetPuzzleGemIndex();
		List<int> indices = new List<int>();
		for (int j = 0; j < area.Length; j++)
		{
			PuzzleGem gem = Puzzle.instance.puzzleGems[area[j]];
			// Gems already of the target element are left out, so the count passed on covers only
			// real changes.
			if (System.Array.IndexOf(_fromElements, gem.element) != -1 && gem.element != to)
			{
				indices.Add(area[j]);
			}
		}
		Puzzle.SkillChangeElement(indices.ToArray(), to, false, indices.Count);
		RestoreGameplay.SaveGame(false);
	}
}
