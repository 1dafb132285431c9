/*
 * Finds the element with the most qualifying gems on the board and turns those gems into a target
 * element. When the target is -1, they turn into that same element, and CheckCanUse accepts that
 * case only with the level-two flag set. Gems already of the target element are skipped, gems of
 * element 6 count only with _isCountHeart, and level-two gems can be excluded. An optional
 * priority array breaks ties between equally large groups.
 */
using System.Collections.Generic;

public class ChangeMostElementGemSkill : ChangeGemElementActiveSkillParent
{
	public ChangeMostElementGemSkill(int toElement, bool isChangeToLv2 = false, bool isCountHeart = false, bool isCountLv2Gem = true, int[] toElementPriority = null)
	{
		this._toElement = toElement;
		this._isChangeToLv2 = isChangeToLv2;
		this._isCountHeart = isCountHeart;
		this._isCountLv2Gem = isCountLv2Gem;
		this._toElementPriotity = toElementPriority;
	}

	private int _toElement
	{
		get
		{
			return this._e_toElement.Value;
		}
		set
		{
			this._e_toElement.Value = value;
		}
	}

	private bool _isChangeToLv2
	{
		get
		{
			return this._e_isChangeToLv2.Value;
		}
		set
		{
			this._e_isChangeToLv2.Value = value;
		}
	}

	private bool _isCountHeart
	{
		get
		{
			return this._e_isCountHeart.Value;
		}
		set
		{
			this._e_isCountHeart.Value = value;
		}
	}

	public override bool CheckCanUse()
	{
		return this._CheckCanUse(delegate(PuzzleGem gem)
		{
			if (this._toElement != -1)
			{
				// With a fixed target the skill is usable if any gem is of another element, or,
				// when upgrading, if a level-one gem of the target element exists.
				return gem.element != this._toElement || (this._isChangeToLv2 && gem.gemLv == 1);
			}
			return this._isChangeToLv2 && ((this._isCountHeart && gem.gemLv == 1) || (gem.element != 6 && gem.gemLv == 1));
		});
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		OBDEZA.MIntArray puzzleGemIndex = base.GetPuzzleGemIndex();
		// There is one bucket per element index 0 to 6, so a gem element outside that range would
		// throw on indexing.
		List<int>[] elementBuckets = new List<int>[7];
		for (int i = 0; i < elementBuckets.Length; i++)
		{
			elementBuckets[i] = new List<int>();
		}
		for (int j = 0; j < puzzleGemIndex.Length; j++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndex[j]].element != this._toElement)
			{
				bool isCounted = false;
				if (Puzzle.instance.puzzleGems[puzzleGemIndex[j]].element == 6)
				{
					if (this._isCountHeart)
					{
						isCounted = true;
					}
				}
				else
				{
					isCounted = true;
				}
				if (!this._isCountLv2Gem && Puzzle.instance.puzzleGems[puzzleGemIndex[j]].gemLv == 2)
				{
					isCounted = false;
				}
				if (isCounted)
				{
					elementBuckets[Puzzle.instance.puzzleGems[puzzleGemIndex[j]].element].Add(puzzleGemIndex[j]);
				}
			}
		}
		int mostElement = 0;
		int mostCount = 0;
		for (int k = 0; k < elementBuckets.Length; k++)
		{
			// A strictly larger count wins, so without a usable priority array the lowest element
			// index wins a tie. The tie branch needs exactly seven priorities. A zero priority
			// never wins a tie, and a smaller nonzero priority beats a larger or zero one.
			// Example: elements 1 and 3 both have 4 gems with priorities [0,5,0,2,0,0,0]. Element
			// 1 leads at k=1, then 2 < 5 hands the lead to element 3.
			if (elementBuckets[k].Count > mostCount)
			{
				mostCount = elementBuckets[k].Count;
				mostElement = k;
			}
			else if (elementBuckets[k].Count == mostCount && this._toElementPriotity != null && this._toElementPriotity.Length == elementBuckets.Length && this._toElementPriotity[k] != 0 && (this._toElementPriotity[mostElement] == 0 || this._toElementPriotity[k] < this._toElementPriotity[mostElement]))
			{
				mostCount = elementBuckets[k].Count;
				mostElement = k;
			}
		}
		int toElement = this._toElement;
		if (toElement == -1)
		{
			toElement = mostElement;
		}
		// Element 0 never triggers a change. With no countable gems mostElement stays 0, so nothing
		// happens.
		if (toElement > 0)
		{
			// mostCount equals the length of the bucket array passed alongside it.
			Puzzle.SkillChangeElement(elementBuckets[mostElement].ToArray(), toElement, this._isChangeToLv2, mostCount, 4, true, true, 0, false);
			RestoreGameplay.SaveGame(false);
		}
	}

	private OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam(0);

	private OBDEZA.MBoolParam _e_isChangeToLv2 = new OBDEZA.MBoolParam(false);

	private OBDEZA.MBoolParam _e_isCountHeart = new OBDEZA.MBoolParam(false);

	private readonly bool _isCountLv2Gem;

	private readonly int[] _toElementPriotity;
}
