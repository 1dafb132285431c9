/*
 * Converts a random subset of board gems whose element is in a source set into one target element.
 * CheckCanUse gives the base class a predicate that matches gems of a source element. Activate
 * first checks every optional condition, then collects the matching gem indices from
 * GetPuzzleGemIndex and draws up to the configured amount without repeats. It passes them to
 * Puzzle.SkillChangeElement and saves the game.
 */
using OBDEZA;
using System;
using System.Collections.Generic;

public class ChangeAmountElementGemSkill : ChangeGemElementActiveSkillParent
{
	public ChangeAmountElementGemSkill(int[] element, int toElement, int amount, bool changeLv2 = false, SkillCondition[] skillCondition = null)
	{
		this._element = new OBDEZA.MIntArray(element);
		this._toElement = toElement;
		this._amount = amount;
		this._changeLv2 = changeLv2;
		this._skillCondition = skillCondition;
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

	private int _amount
	{
		get
		{
			return this._e_amount.Value;
		}
		set
		{
			this._e_amount.Value = value;
		}
	}

	private bool _changeLv2
	{
		get
		{
			return this._e_changeLv2.Value;
		}
		set
		{
			this._e_changeLv2.Value = value;
		}
	}

	public override bool CheckCanUse()
	{
		return this._CheckCanUse(delegate(PuzzleGem gem)
		{
			return OBDEZA.MIntArray.IndexOf(this._element, gem.element) != -1;
		});
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// Any failing condition returns before the sound, the change and the save, so the skill
		// then has no effect. A null or empty condition array skips the check entirely.
		if (this._skillCondition != null && this._skillCondition.Length > 0)
		{
			for (int i = 0; i < this._skillCondition.Length; i++)
			{
				if (!this._skillCondition[i].IsValid())
				{
					return;
				}
			}
		}
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		OBDEZA.MIntArray puzzleGemIndex = base.GetPuzzleGemIndex();
		List<OBDEZA.MIntParam> matchingGems = new List<OBDEZA.MIntParam>();
		for (int j = 0; j < puzzleGemIndex.Length; j++)
		{
			if (OBDEZA.MIntArray.IndexOf(this._element, Puzzle.instance.puzzleGems[puzzleGemIndex[j]].element) != -1)
			{
				matchingGems.Add(puzzleGemIndex.getMIntParam(j));
			}
		}
		List<OBDEZA.MIntParam> chosenGems = new List<OBDEZA.MIntParam>();
		// Draws without replacement, because each pick is removed from matchingGems. With 5
		// matches and _amount 3, three distinct gems are chosen. With only 2 matches, the third
		// pass finds the list empty and adds nothing, so fewer than _amount gems can change.
		for (int k = 0; k < this._amount; k++)
		{
			if (matchingGems.Count != 0)
			{
				OBDEZA.MIntParam mintParam = matchingGems[RandLib.Range(0, matchingGems.Count)];
				chosenGems.Add(mintParam);
				matchingGems.Remove(mintParam);
			}
		}
		// The count passed is chosenGems.Count rather than _amount, so it always matches the
		// length of the array built here.
		Puzzle.SkillChangeElement(new OBDEZA.MIntArray(chosenGems.ToArray()), this._e_toElement, this._e_changeLv2, chosenGems.Count, 4, true, true, 0, false);
		RestoreGameplay.SaveGame(false);
	}

	private OBDEZA.MIntArray _element;

	private OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam(0);

	private OBDEZA.MIntParam _e_amount = new OBDEZA.MIntParam(0);

	private OBDEZA.MBoolParam _e_changeLv2 = new OBDEZA.MBoolParam(false);

	private SkillCondition[] _skillCondition;
}
