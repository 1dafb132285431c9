/*
 * Changes gems still above the board as they start to fall. Those whose element is in a list
 * become a target element, a level 2 gem or a race gem. Activation hooks the after-drop-start and
 * round-end events. Each drop event, within a per-round limit, sends every gem above the drop line
 * to AmendGem, and round end resets the count and re-enables amending.
 */
using UnityEngine;

public class SO_AmendDropGem_V16_3 : SkillOutcome
{
	private readonly bool _isToLv2;

	private readonly bool _isFromLv2;

	private OBDEZA.MIntParam[] _fromElement;

	private bool _isActivated;

	private OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam _e_dropRound = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam _e_toRace = new OBDEZA.MIntParam();

	private int roundPassed;

	private int _toElement
	{
		get
		{
			return _e_toElement.Value;
		}
		set
		{
			_e_toElement.Value = value;
		}
	}

	private int _dropRound
	{
		get
		{
			return _e_dropRound.Value;
		}
		set
		{
			_e_dropRound.Value = value;
		}
	}

	private int _toRace
	{
		get
		{
			return _e_toRace.Value;
		}
		set
		{
			_e_toRace.Value = value;
		}
	}

	/// <summary>
	/// A null fromElement becomes an empty array, so _Activate returns without hooking events.
	/// </summary>
	public SO_AmendDropGem_V16_3(int[] fromElement, int toElement = 0, bool isToLv2 = false, bool isFromLv2 = false, int dropRound = -1, int toRace = 0)
	{
		if (fromElement == null)
		{
			_fromElement = new OBDEZA.MIntParam[0];
		}
		else
		{
			_fromElement = new OBDEZA.MIntParam[fromElement.Length];
			for (int i = 0; i < _fromElement.Length; i++)
			{
				_fromElement[i] = new OBDEZA.MIntParam();
				_fromElement[i].Value = fromElement[i];
			}
		}
		_toElement = toElement;
		_isToLv2 = isToLv2;
		_isFromLv2 = isFromLv2;
		_dropRound = dropRound;
		_toRace = toRace;
	}

	protected override void _Activate()
	{
		// Activation is skipped when the list is empty, when there is nothing to change (element
		// below 1 and no level 2 flag), or when Labyrinth._SO_AmendDropGem is set. This class
		// reads that field but never assigns it.
		if (_fromElement == null || _fromElement.Length == 0 || (_toElement < 1 && !_isToLv2) || Labyrinth._SO_AmendDropGem != null)
		{
			return;
		}
		SkillInstance.afterStartDropGemEvent += StartDropGemFunc;
		SkillInstance.beforeEndWholeRoundEvent += EndWholeRoundEvent;
		_isActivated = true;
		roundPassed = 0;
	}

	protected override void _DeActivate()
	{
		SkillInstance.afterStartDropGemEvent -= StartDropGemFunc;
		SkillInstance.beforeEndWholeRoundEvent -= EndWholeRoundEvent;
		_isActivated = false;
		roundPassed = 0;
	}

	private void EndWholeRoundEvent()
	{
		_isActivated = true;
		roundPassed = 0;
	}

	private void StartDropGemFunc()
	{
		// A _dropRound of -1 means no limit. With 1, only the first drop event in a round amends
		// gems.
		if (_dropRound != -1 && roundPassed == _dropRound)
		{
			return;
		}
		roundPassed++;
		// The line is -2.8 at 5 rows and rises by puzzleWorldWidth for each extra row.
		float dropLineY = -2.8f + (float)(Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
		for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			PuzzleGem puzzleGem = Puzzle.instance.puzzleGems[i];
			if (puzzleGem.myT.position.y > dropLineY)
			{
				AmendGem(puzzleGem);
			}
		}
	}

	public void AmendGem(PuzzleGem puzzleGem)
	{
		int[] fromElements = new int[_fromElement.Length];
		for (int i = 0; i < fromElements.Length; i++)
		{
			fromElements[i] = _fromElement[i].Value;
		}
		// A gem passes only if it is active, its element is listed and, when _isFromLv2 is set, it
		// is level 2.
		if (!_isActivated || puzzleGem == null || System.Array.IndexOf(fromElements, puzzleGem.element) == -1 || (_isFromLv2 && puzzleGem.gemLv != 2))
		{
			return;
		}
		if (_toElement > 0)
		{
			puzzleGem.element = _toElement;
		}
		if (_isToLv2)
		{
			puzzleGem.gemLv = 2;
		}
		puzzleGem.UpdateAppearance(64);
		if (_toRace != 0)
		{
			// Existing race and weaken statuses and any suck-damage bomb are cleared before the
			// new race status is added.
			GemStatus newGemStatus = new RaceGemStatus(_toRace);
			if (puzzleGem.HaveStatus<RaceGemStatus>())
			{
				GemStatus status = puzzleGem.GetStatus<RaceGemStatus>();
				status.DeActivate();
			}
			if (puzzleGem.HaveStatus<WeakenGemStatus>())
			{
				GemStatus weakenStatus = puzzleGem.GetStatus<WeakenGemStatus>();
				weakenStatus.DeActivate();
			}
			if (puzzleGem.IsSuckDamageBombGem())
			{
				puzzleGem.RemoveSuckDamageBombGem();
			}
			puzzleGem.AddStatus(newGemStatus);
		}

	}
}
