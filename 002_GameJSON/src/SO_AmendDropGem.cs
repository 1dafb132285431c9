/*
 * Rewrites gems that are still above the board as they start to fall, turning those whose element
 * is in a set list into a target element, a level 2 gem or a race gem. Activation hooks the
 * drop-start and round-end events and claims the shared Labyrinth._SO_AmendDropGem slot, so only
 * one such outcome can be active. Each drop event, within a per-round limit, sends gems above the
 * drop line to AmendGem, and the round-end hook resets the limit.
 */
using UnityEngine;

public class SO_AmendDropGem : SkillOutcome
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
	/// A null fromElement becomes an empty array, which makes _Activate return without hooking any
	/// event.
	/// </summary>
	public SO_AmendDropGem(int[] fromElement, int toElement = 0, bool isToLv2 = false, bool isFromLv2 = false, int dropRound = -1, int toRace = 0)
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
		// Activation needs a non-empty source list and something to change: an element of 1 or
		// more, or the level 2 flag. An element of 0 with isToLv2 false does nothing.
		if (_fromElement == null || _fromElement.Length == 0 || (_toElement < 1 && !_isToLv2) || Labyrinth._SO_AmendDropGem != null)
		{
			return;
		}
		SkillInstance.startDropGemEvent += StartDropGemFunc;
		SkillInstance.beforeEndWholeRoundEvent += EndWholeRoundEvent;
		Labyrinth._SO_AmendDropGem = this;
		_isActivated = true;
		roundPassed = 0;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startDropGemEvent -= StartDropGemFunc;
		SkillInstance.beforeEndWholeRoundEvent -= EndWholeRoundEvent;
		// The shared slot is cleared only if this instance holds it, so another registered
		// instance is left alone.
		if (Labyrinth._SO_AmendDropGem == this)
		{
			Labyrinth._SO_AmendDropGem = null;
		}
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
		// A _dropRound of -1 means no limit. With 2, the first two drop events in a round amend
		// gems, and later ones are skipped until the round-end reset.
		if (_dropRound != -1 && roundPassed == _dropRound)
		{
			return;
		}
		roundPassed++;
		// Gems whose world Y is above this line count as falling in. With 5 rows the line is at
		// -2.8, and each extra row raises it by puzzleWorldWidth.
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
		// A gem passes only if its element is in the list and, when _isFromLv2 is set, it is also
		// level 2.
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
			// Old race and weaken statuses and any suck-damage bomb are removed first, so the new
			// race status is the one left on the gem.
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
