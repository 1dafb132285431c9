/*
 * Turns gems into a target element as the player drags across them during a move. Activation
 * resolves the source and target elements against the caster, refills the per-round allowance, and
 * subscribes MovingGemFunc to the gem-moving event and EndWholeRoundFunc to the round-end event.
 * Deactivation unsubscribes both and hides the caster's hint. The effect lasts a set number of
 * rounds in which the player moved, with _numChangeGem as the allowance per round (a max of -1
 * means no limit). Both counters pass through Save and Load so a restored game resumes them. The
 * area helpers turn a rectangle into board indices for subclasses and _CheckCanUse.
 */
using System.Collections.Generic;
using OBDEZA;

public class SO_ChangeGemDuringMoveGem : SkillOutcome
{
	private MIntParam _e_areaStartX = new MIntParam(0);

	private MIntParam _e_areaStartY = new MIntParam(0);

	/// <summary>
	/// The default end of 6 is the full board width, matching the 6 used as the row stride in every
	/// index.
	/// </summary>
	private MIntParam _e_areaEndX = new MIntParam(6);

	/// <summary>
	/// The default of 1000 rows is only an upper bound, cut down to Puzzle.vertLineCount when
	/// indices are built.
	/// </summary>
	private MIntParam _e_areaEndY = new MIntParam(1000);

	private MIntParam[] _e_fromElement;

	private MIntParam[] _e_actualFromElement;

	private MIntParam _erandomNum = new MIntParam(0);

	private MIntParam _e_toRace = new MIntParam();

	private MIntParam _e_actualToElement = new MIntParam();

	private MIntParam _e_toElement = new MIntParam();

	private MIntParam _e_changeToLv2 = new MIntParam();

	private MIntParam _e_fromElementReverse = new MIntParam();

	private MIntParam _eround = new MIntParam();

	private MIntParam _e_maxNumChangeGem = new MIntParam();

	private MIntParam _e_numChangeGem = new MIntParam();

	private bool[] _hasUsedSkillOutcomes;

	/// <summary>
	/// Holds the configured duration, which _Activate copies back into _changeGemTurnLeft before
	/// that counter counts down.
	/// </summary>
	private int _turnLastTurn;

	private int _changeGemTurnLeft;

	/// <summary>
	/// When true, the game is saved right after activation.
	/// </summary>
	private bool _saveAtActivate;

	private bool _showHint;

	protected int _areaStartX
	{
		get
		{
			return _e_areaStartX.Value;
		}
		set
		{
			_e_areaStartX.Value = value;
		}
	}

	protected int _areaStartY
	{
		get
		{
			return _e_areaStartY.Value;
		}
		set
		{
			_e_areaStartY.Value = value;
		}
	}

	protected int _areaEndX
	{
		get
		{
			return _e_areaEndX.Value;
		}
		set
		{
			_e_areaEndX.Value = value;
		}
	}

	protected int _areaEndY
	{
		get
		{
			return _e_areaEndY.Value;
		}
		set
		{
			_e_areaEndY.Value = value;
		}
	}

	protected int randomNum
	{
		get
		{
			return _erandomNum.Value;
		}
		set
		{
			_erandomNum.Value = value;
		}
	}

	private int[] _fromElement
	{
		get
		{
			return _e_fromElement.ToIntArray();
		}
		set
		{
			value.ToMHMIntParamArray(ref _e_fromElement);
		}
	}

	private int[] _actualFromElement
	{
		get
		{
			return _e_actualFromElement.ToIntArray();
		}
		set
		{
			value.ToMHMIntParamArray(ref _e_actualFromElement);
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

	private int _actualToElement
	{
		get
		{
			return _e_actualToElement.Value;
		}
		set
		{
			_e_actualToElement.Value = value;
		}
	}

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

	private bool _changeToLv2
	{
		get
		{
			return _e_changeToLv2.Value != 0;
		}
		set
		{
			_e_changeToLv2.Value = (value ? 1 : 0);
		}
	}

	private bool _fromElementReverse
	{
		get
		{
			return _e_fromElementReverse.Value != 0;
		}
		set
		{
			_e_fromElementReverse.Value = (value ? 1 : 0);
		}
	}

	private int round
	{
		get
		{
			return _eround.Value;
		}
		set
		{
			_eround.Value = value;
		}
	}

	private int _maxNumChangeGem
	{
		get
		{
			return _e_maxNumChangeGem.Value;
		}
		set
		{
			_e_maxNumChangeGem.Value = value;
		}
	}

	private int _numChangeGem
	{
		get
		{
			return _e_numChangeGem.Value;
		}
		set
		{
			_e_numChangeGem.Value = value;
		}
	}

	public SO_ChangeGemDuringMoveGem(int[] fromElement, int toElement, bool changeToLv2 = false, int maxNumChangeGem = -1, int toRace = -1, int turn = 1, bool saveAtActivate = true, bool showHint = true)
	{
		Init(fromElement, toElement, changeToLv2, maxNumChangeGem, toRace, turn, saveAtActivate, showHint);
	}

	/// <summary>
	/// A target of 0 becomes the caster's element, while -1 is left as it is and resolved per gem
	/// in MovingGemFunc. Source entries of 0 also become the caster's element before the set is
	/// built.
	/// </summary>
	public void SetActualElement()
	{
		_actualToElement = _toElement;
		if (_actualToElement == 0)
		{
			_actualToElement = _caster.mData.mElement;
		}
		List<int> triggerElements = new List<int>();
		int[] fromElement = _fromElement;
		for (int i = 0; i < fromElement.Length; i++)
		{
			if (fromElement[i] == 0)
			{
				// Writes into a local copy, so the stored array keeps its 0 entries.
				fromElement[i] = _caster.mData.mElement;
			}
		}
		// Only elements 1 to 6 can be sources, so other values in the list are dropped. With
		// _fromElementReverse set, the set is flipped: sources {0} for a caster of element 2
		// become {1,3,4,5,6}.
		for (int j = 1; j <= 6; j++)
		{
			bool isTrigger = fromElement.Contains(j);
			if (_fromElementReverse)
			{
				isTrigger = !isTrigger;
			}
			if (isTrigger)
			{
				triggerElements.Add(j);
			}
		}
		_actualFromElement = triggerElements.ToArray();
	}

	/// <summary>
	/// Negative sizes count as 0 and the end is exclusive, so SetUp(1, 2, 3, 2) covers columns 1 to
	/// 3 and rows 2 to 3.
	/// </summary>
	public virtual void SetUp(int startX, int startY, int width, int height)
	{
		if (width < 0)
		{
			width = 0;
		}
		if (height < 0)
		{
			height = 0;
		}
		_areaStartX = startX;
		_areaStartY = startY;
		_areaEndX = startX + width;
		_areaEndY = startY + height;
	}

	/// <summary>
	/// Clips the area to the board (columns 0 to 6, rows 0 to vertLineCount) and keeps each start
	/// from passing its end, so the array size can't be negative.
	/// </summary>
	protected virtual MIntArray GetPuzzleGemIndexBase()
	{
		int columnStart = _areaStartX;
		int rowStart = _areaStartY;
		int rowEnd = _areaEndY;
		int columnEnd = _areaEndX;
		if (columnStart < 0)
		{
			columnStart = 0;
		}
		if (rowStart < 0)
		{
			rowStart = 0;
		}
		if (columnEnd > 6)
		{
			columnEnd = 6;
		}
		if (rowEnd > Puzzle.vertLineCount)
		{
			rowEnd = Puzzle.vertLineCount;
		}
		if (columnStart > columnEnd)
		{
			columnStart = columnEnd;
		}
		if (rowStart > rowEnd)
		{
			rowStart = rowEnd;
		}
		// The outer loop runs over columns, so indices come out column by column: column 2, row 3
		// gives 3*6+2 = 20.
		MIntParam[] indices = new MIntParam[(columnEnd - columnStart) * (rowEnd - rowStart)];
		int filled = 0;
		for (int i = columnStart; i < columnEnd; i++)
		{
			for (int j = rowStart; j < rowEnd; j++)
			{
				indices[filled++] = new MIntParam(j * 6 + i);
			}
		}
		return new MIntArray(indices);
	}

	/// <summary>
	/// The first pass counts the gems that skills can't change so the result can be sized; the
	/// second pass fills it with the rest.
	/// </summary>
	protected MIntArray GetPuzzleGemIndex()
	{
		MIntArray puzzleGemIndexBase = GetPuzzleGemIndexBase();
		int num = 0;
		for (int i = 0; i < puzzleGemIndexBase.Length; i++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndexBase[i]].cannotBeChangedBySkill.isTrue)
			{
				num++;
			}
		}
		MIntArray mIntArray = new MIntArray(puzzleGemIndexBase.Length - num);
		num = 0;
		for (int j = 0; j < puzzleGemIndexBase.Length; j++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndexBase[j]].cannotBeChangedBySkill.isFalse)
			{
				mIntArray[num++] = puzzleGemIndexBase[j];
			}
		}
		return mIntArray;
	}

	/// <summary>
	/// Keeps only those given indices that are also changeable gems inside the area.
	/// </summary>
	protected MIntArray GetPuzzleGemIndex(MIntArray index_in)
	{
		return ArraySetLib.Intersection(index_in, GetPuzzleGemIndex());
	}

	/// <summary>
	/// Returns true at the first changeable gem in the area that del accepts, and false when the
	/// area is empty.
	/// </summary>
	protected bool _CheckCanUse(BoolDelegateGem del)
	{
		MIntArray puzzleGemIndex = GetPuzzleGemIndex();
		for (int i = 0; i < puzzleGemIndex.Length; i++)
		{
			if (del(Puzzle.instance.puzzleGems[puzzleGemIndex[i]]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The single turn argument sets both the countdown and the value it is reset to on each
	/// activation.
	/// </summary>
	public void Init(int[] fromElement, int toElement, bool changeToLv2 = false, int maxNumChangeGem = -1, int toRace = -1, int turn = 1, bool saveAtActivate = true, bool showHint = true)
	{
		_saveAtActivate = saveAtActivate;
		_turnLastTurn = turn;
		_changeGemTurnLeft = turn;
		_fromElement = fromElement;
		_toElement = toElement;
		_changeToLv2 = changeToLv2;
		_maxNumChangeGem = maxNumChangeGem;
		_toRace = toRace;
		_showHint = showHint;
	}

	/// <summary>
	/// Elements are resolved and the allowance refilled before ActualActivate subscribes, so the
	/// first move event already sees valid values.
	/// </summary>
	protected override void _Activate()
	{
		_changeGemTurnLeft = _turnLastTurn;
		SetActualElement();
		_numChangeGem = _maxNumChangeGem;
		ActualActivate();
		if (_saveAtActivate)
		{
			RestoreGameplay.SaveGame();
		}
	}

	public void ActualActivate()
	{
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.movingGemAfterMoveEvent += MovingGemFunc;
		if (_changeGemTurnLeft > 0 && _showHint)
		{
			SkillInstance.DisplayPlayerFaceHint(_caster);
		}
	}

	/// <summary>
	/// Only rounds in which the player moved count. Each one refills the allowance and uses up a
	/// turn. When the last turn is used, the allowance drops to 0 and the hint is hidden, so with
	/// turn = 1 the effect covers one moved round.
	/// </summary>
	public void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			_numChangeGem = _maxNumChangeGem;
			_changeGemTurnLeft--;
			if (_changeGemTurnLeft == 0)
			{
				_numChangeGem = 0;
				SkillInstance.UnDisplayPlayerFaceHint(_caster);
			}
			RestoreGameplay.SaveGame();
		}
	}

	/// <summary>
	/// The gem index is row * 6 + column. A gem that is not a resolved source element is left alone
	/// and does not use up the allowance.
	/// </summary>
	private void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
	{
		int gemIndex = xIndex + yIndex * 6;
		if (!_actualFromElement.Contains(Puzzle.protectedInstance.puzzleGems[gemIndex].element))
		{
			return;
		}
		// Stops once no turns remain, or when a limited allowance (max other than -1) is used up
		// for this round.
		if (Puzzle.protectedInstance.puzzleGems.Length < gemIndex - 1 || _changeGemTurnLeft <= 0 || (_maxNumChangeGem != -1 && _numChangeGem <= 0))
		{
			return;
		}
		if (Puzzle.protectedInstance.puzzleGems[gemIndex].cannotBeErased.isFalse)
		{
			// A target of -1 re-applies each gem's own element, so only the level or race change
			// takes effect.
			if (_toElement == -1)
			{
				_actualToElement = Puzzle.protectedInstance.puzzleGems[gemIndex].element;
			}
			// A negative target (one that -1 did not resolve) also keeps the gem's current
			// element.
			if (_actualToElement >= 0)
			{
				PuzzleGem puzzleGem = Puzzle.protectedInstance.puzzleGems[gemIndex];
				// Before conversion, weaken statuses are removed and hurt-by-recovery statuses are
				// switched off without dealing their damage.
				if (puzzleGem.gemStatus != null)
				{
					for (int i = 0; i < puzzleGem.gemStatus.Count; i++)
					{
						if (puzzleGem.gemStatus[i] is WeakenGemStatus)
						{
							((WeakenGemStatus)puzzleGem.gemStatus[i]).SafeRemove();
						}
						else if (puzzleGem.gemStatus[i] is HurtByRecoveryStatus)
						{
							((HurtByRecoveryStatus)puzzleGem.gemStatus[i]).DeactiveateWithoutHurt();
						}
					}
				}
				Puzzle.SkillChangeElement(new int[1] { gemIndex }, _actualToElement, _changeToLv2, 1);
			}
			else
			{
				Puzzle.SkillChangeElement(new int[1] { gemIndex }, Puzzle.protectedInstance.puzzleGems[gemIndex].element, _changeToLv2, 1);
			}
			// A race of -1 adds no race status. Otherwise any old race, weaken or hurt-by-recovery
			// status and any suck-damage bomb are cleared first, so the new race status replaces
			// them.
			if (_toRace >= 0)
			{
				// A race of 0 means the caster's own race.
				GemStatus status = new RaceGemStatus((_toRace == 0) ? _caster.mData.race : _toRace);
				if (Puzzle.protectedInstance.puzzleGems[gemIndex].HaveStatus<RaceGemStatus>())
				{
					GemStatus oldRaceStatus = Puzzle.protectedInstance.puzzleGems[gemIndex].GetStatus<RaceGemStatus>();
					oldRaceStatus.DeActivate();
				}
				if (Puzzle.protectedInstance.puzzleGems[gemIndex].HaveStatus<WeakenGemStatus>())
				{
					GemStatus weakenStatus = Puzzle.protectedInstance.puzzleGems[gemIndex].GetStatus<WeakenGemStatus>();
					((WeakenGemStatus)weakenStatus).SafeRemove();
					((WeakenGemStatus)weakenStatus).DeActivate();
				}
				if (Puzzle.protectedInstance.puzzleGems[gemIndex].HaveStatus<HurtByRecoveryStatus>())
				{
					GemStatus hurtByRecoveryStatus = Puzzle.protectedInstance.puzzleGems[gemIndex].GetStatus<HurtByRecoveryStatus>();
					((HurtByRecoveryStatus)hurtByRecoveryStatus).DeactiveateWithoutHurt();
					((HurtByRecoveryStatus)hurtByRecoveryStatus).DeActivate();
				}
				if (Puzzle.protectedInstance.puzzleGems[gemIndex].IsSuckDamageBombGem())
				{
					Puzzle.protectedInstance.puzzleGems[gemIndex].RemoveSuckDamageBombGem();
				}
				Puzzle.protectedInstance.puzzleGems[gemIndex].AddStatus(status);
			}
		}
		// Counts every gem that passed the checks above, including those that could not be erased.
		// With no limit the counter goes below zero, which the -1 check ignores.
		_numChangeGem--;
	}

	/// <summary>
	/// Writes two ints, turns left and then allowance; Load reads them in the same order, and both
	/// advance the counter by 2.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray != null)
		{
			saveArray[saveArrayCounter++] = _changeGemTurnLeft;
			saveArray[saveArrayCounter++] = _numChangeGem;
		}
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray != null)
		{
			_changeGemTurnLeft = saveArray[saveArrayCounter++];
			_numChangeGem = saveArray[saveArrayCounter++];
		}
	}

	/// <summary>
	/// Saves after unsubscribing so the stored state reflects the ended effect.
	/// </summary>
	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.movingGemAfterMoveEvent -= MovingGemFunc;
		SkillInstance.UnDisplayPlayerFaceHint(_caster);
		RestoreGameplay.SaveGame();
	}
}
