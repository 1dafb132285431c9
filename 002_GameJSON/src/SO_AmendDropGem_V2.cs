/*
 * Converts gems that are about to drop into a target element, a level 2 gem or a race gem, with an
 * optional cap on how many change per round. The condition is checked once, at activation. After
 * that, each drop start (limited per round by _dropRound) scans gems from the highest index down
 * and passes those above the drop line to AmendGem. AmendGem applies the type filter, the cap and
 * the element match. The round-end hook resets both the round counter and the changed count.
 */
using UnityEngine;
using System.Collections.Generic;
public class SO_AmendDropGem_V2 : SkillOutcome
{


	private OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam();

	private readonly bool _isToLv2;

	private OBDEZA.MIntParam[] _fromElement;

	private bool _isActivated;

	private OBDEZA.MIntParam _e_dropRound = new OBDEZA.MIntParam();

	private int roundPassed;

	private OBDEZA.MIntParam _e_toRace = new OBDEZA.MIntParam();

	private int _maxDropNum;

	private int _changedNum;

	private int _type;//特殊的SkillOutcome类型，0:正常区分，1:只能转换前置技能race设定的race

	/// <summary>
	/// Maps a passive skill id to extra cap that the constructor adds to maxDropNum.
	/// </summary>
	Dictionary<int, int> _sameSkillDropNum = new Dictionary<int, int>
	{
		{ 1384,5}
	};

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

	private SkillCondition _skillCondition;

	public SO_AmendDropGem_V2(
		int[] fromElement, 
		int toElement = 0, 
		bool isToLv2 = false, 
		int dropRound = -1, 
		int toRace = 0, 
		int maxDropNum = -1, 
		SkillCondition skillCondition = null,
		int type = 0)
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
		_dropRound = dropRound;
		_toRace = toRace;
		_maxDropNum = maxDropNum;
		// Only a capped outcome of type 0 gets the bonus, looked up by the player's passive skill
		// id. A cap of 3 with a listed passive worth 5 becomes 8. The check uses the type argument
		// because _type is assigned later.
		if (_maxDropNum != -1 && _sameSkillDropNum.ContainsKey(Labyrinth.playerHelper.mData.mPassiveSkill.skillId) && type == 0)
		{
			// With the default maxDropNum -1, the cap stays unlimited.
			_maxDropNum += _sameSkillDropNum[Labyrinth.playerHelper.mData.mPassiveSkill.skillId];
		}
		_changedNum = 0;
		_skillCondition = skillCondition;
		_type = type;
	}

	protected override void _Activate()
	{
		// The condition is checked only here, not again at each drop.
		if (_skillCondition != null && !_skillCondition.IsValid())
		{
			return;
		}
		// With an empty source list no event is hooked, so no gem is ever changed.
		if (_fromElement == null || _fromElement.Length == 0)
		{
			return;
		}
		SkillInstance.startDropGemEvent += StartDropGemFunc;
		SkillInstance.beforeEndWholeRoundEvent += EndWholeRoundEvent;
		_isActivated = true;
		roundPassed = 0;
		_changedNum = 0;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startDropGemEvent -= StartDropGemFunc;
		SkillInstance.beforeEndWholeRoundEvent -= EndWholeRoundEvent;
		roundPassed = 0;
	}

	private void EndWholeRoundEvent()
	{
		roundPassed = 0;
		_changedNum = 0;
	}

	private void StartDropGemFunc()
	{
		if (_dropRound != -1 && roundPassed == _dropRound)
		{
			return;
		}
		roundPassed++;
		float dropLineY = -2.8f + (float)(Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;

		// Scanning in reverse means that when the cap is hit, the higher-index gems are the ones
		// already changed.
		for (int i = Puzzle.numOfPuzzleGem - 1; i >= 0; i--)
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
		switch (_type)
		{
		case 1:
			// Type 1 changes only gems in columns whose player monster exists and has race
			// _toRace.
			if (Labyrinth.LevelPlayerMonster[puzzleGem.colIndex] == null)
			{
				return;
			}
			if (Labyrinth.LevelPlayerMonster[puzzleGem.colIndex].mData.race != _toRace)
			{
				return;
			}
			break;
		}
		// A cap of -1 is unlimited. With a cap of 8, a ninth matching gem in the same round is
		// left unchanged.
		if (_maxDropNum != -1 && _changedNum >= _maxDropNum)
		{
			return;
		}
		int[] fromElements = new int[_fromElement.Length];
		for (int i = 0; i < fromElements.Length; i++)
		{
			fromElements[i] = _fromElement[i].Value;
		}
		if (puzzleGem != null && System.Array.IndexOf(fromElements, puzzleGem.element) != -1)
		{
			// An element of 0 keeps the gem's element, so the outcome can change only level or
			// race.
			if (_toElement > 0)
			{
				puzzleGem.element = _toElement;
			}
			if (_isToLv2)
			{
				puzzleGem.gemLv = 2;
			}
			if (_toRace != 0)
			{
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
			puzzleGem.UpdateAppearance(4);
			// Only gems that matched and changed are counted, so non-matching gems do not use up
			// the cap.
			_changedNum++;
		}
	}
}
