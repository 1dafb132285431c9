/*
 * Registers act-as pairs with a bonus percent on the shared Element1AlsoActAsElementTotal, and
 * withdraws them by registering the negated percent. With _activateTime 0 the pairs are applied
 * once at activation. Modes 1 and 2 instead hook finger up and, after each move, clear the
 * previous pairs and apply afresh; mode 1 also rebuilds the source list from the board. Negative
 * codes in _element2 are resolved to real elements from the caster or team on the first
 * application. The added flag pairs each application with one cleanup.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Makes every element in _element also count as every element in _element2, through the shared
/// Element1AlsoActAsElementTotal. element2TurnUse (awakening skill 10015 passes 2) and
/// nonChangeCount (team skill 567 passes 1, with no source element) are settled by nothing in the
/// tree (no reader, no other class of that name), so they change nothing here.
/// </summary>
public class SO_Element1AlsoActAsElement2_V2 : SkillOutcome
{
	public int[] _element;

	public int[] _element2;

	/// <summary>
	/// The percent passed to SetValue for each pair; cleanup passes its negation.
	/// </summary>
	private float _extraElementPercent;

	/// <summary>
	/// Holds a table this outcome created itself, used for cleanup if the shared instance is gone.
	/// </summary>
	private Element1AlsoActAsElementTotal Total;

	private int _activateTime;

	/// <summary>
	/// True while pairs are registered, so CleanActAsEffect undoes them at most once per
	/// application.
	/// </summary>
	private bool added;

	public SO_Element1AlsoActAsElement2_V2(int element, int element2, float extraElementPercent = 1f, int activateTime = 0, int element2TurnUse = 0, int nonChangeCount = 0)
	{
		_element = new int[1] { element };
		_element2 = new int[1] { element2 };
		_extraElementPercent = extraElementPercent;
		_activateTime = activateTime;
	}

	public SO_Element1AlsoActAsElement2_V2(int[] element, int[] element2, float extraElementPercent = 1f, int activateTime = 0, int element2TurnUse = 0, int nonChangeCount = 0)
	{
		_element = element;
		_element2 = element2;
		_extraElementPercent = extraElementPercent;
		_activateTime = activateTime;
	}

	protected override void _Activate()
	{
		switch (_activateTime)
		{
		case 0:
			_ActualActivate();
			break;
		// Modes 1 and 2 defer the first application to the next finger up after a move.
		case 1:
			SkillInstance.fingerUpEvent = (VoidDelegate)Delegate.Combine(SkillInstance.fingerUpEvent, new VoidDelegate(FingerUpFunc));
			break;
		case 2:
			SkillInstance.fingerUpEvent = (VoidDelegate)Delegate.Combine(SkillInstance.fingerUpEvent, new VoidDelegate(FingerUpFunc));
			break;
		}
	}

	private void FingerDownFunc(int a, int b)
	{
		_ActualActivate();
	}

	private void _ActualActivate()
	{
		// A failed condition returns before added is set, so the matching cleanup does nothing.
		if (!_isValidDelegate())
		{
			return;
		}
		switch (_activateTime)
		{
		case 1:
		{
			// Mode 1 replaces the source elements with the distinct elements of board gems whose
			// race is 5.
			List<int> race5GemElements = new List<int>();
			for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
			{
				if (SkillInstance.GetRaceofPuzzleGem(Puzzle.protectedInstance.puzzleGems[i]) == 5 && !race5GemElements.Contains(Puzzle.protectedInstance.puzzleGems[i].element))
				{
					race5GemElements.Add(Puzzle.protectedInstance.puzzleGems[i].element);
				}
			}
			_element = race5GemElements.ToArray();
			break;
		}
		}
		// A negative code in the first entry of _element2 names a target set. An empty array reads
		// as 0 and is used as given.
		switch ((_element2.Length > 0) ? _element2[0] : 0)
		{
		case -1:
			// The resolved array replaces the code, so later reapplications reuse these elements
			// instead of looking them up again.
			_element2 = new int[1] { _caster.mData.mElement };
			break;
		case -2:
		{
			// Code -2 takes each distinct element of the team once.
			List<int> teamElements = new List<int>();
			for (int k = 0; k < Labyrinth.LevelPlayerMonster.Count; k++)
			{
				if (!teamElements.Contains(Labyrinth.LevelPlayerMonster[k].mData.mElement))
				{
					teamElements.Add(Labyrinth.LevelPlayerMonster[k].mData.mElement);
				}
			}
			_element2 = teamElements.ToArray();
			break;
		}
		case -3:
		{
			// Code -3 takes the distinct elements of team members with race 2 only.
			List<int> race2TeamElements = new List<int>();
			for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
			{
				if (!race2TeamElements.Contains(Labyrinth.LevelPlayerMonster[j].mData.mElement) && Labyrinth.LevelPlayerMonster[j].mData.race == 2)
				{
					race2TeamElements.Add(Labyrinth.LevelPlayerMonster[j].mData.mElement);
				}
			}
			_element2 = race2TeamElements.ToArray();
			break;
		}
		}
		// With no shared table yet, one is created, initialized and kept in Total.
		if (Element1AlsoActAsElementTotal.instance == null)
		{
			Total = new Element1AlsoActAsElementTotal();
			Total.Init();
			Total.hadLeader = true;
		}
		// Every source is paired with every target, so sources 1 and 2 with target 3 give two
		// SetValue calls.
		for (int l = 0; l < _element.Length; l++)
		{
			for (int m = 0; m < _element2.Length; m++)
			{
				Element1AlsoActAsElementTotal.instance.SetValue(_element[l], _element2[m], _extraElementPercent, 0);
			}
		}
		added = true;
	}

	private void CleanActAsEffect()
	{
		if (!added)
		{
			return;
		}
		added = false;
		for (int i = 0; i < _element.Length; i++)
		{
			for (int j = 0; j < _element2.Length; j++)
			{
				// Uses the shared instance when it exists and falls back to Total only when it is
				// gone.
				if (Element1AlsoActAsElementTotal.instance == null && Total != null)
				{
					Total.SetValue(_element[i], _element2[j], 0f - _extraElementPercent, 0);
				}
				else if (Element1AlsoActAsElementTotal.instance != null)
				{
					Element1AlsoActAsElementTotal.instance.SetValue(_element[i], _element2[j], 0f - _extraElementPercent, 0);
				}
			}
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.fingerUpEvent = (VoidDelegate)Delegate.Remove(SkillInstance.fingerUpEvent, new VoidDelegate(FingerUpFunc));
		CleanActAsEffect();
	}

	private void FingerUpFunc()
	{
		// Finger ups without a move keep the current pairs.
		if (!Puzzle.protectedData.haveMoved)
		{
			return;
		}
		switch (_activateTime)
		{
		case 1:
		case 2:
			// Cleanup comes first because it reads the current _element, which mode 1 then
			// replaces. Reversing the two calls would withdraw the new set instead of the old one.
			CleanActAsEffect();
			_ActualActivate();
			break;
		}
	}
}
