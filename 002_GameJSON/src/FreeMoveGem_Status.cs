/*
 * Lets gems be moved freely for a time. Activate enables free moving, subscribes three
 * SkillInstance events, increments Puzzle.blockExtraRound and sets a flag, and DeActivate undoes
 * each of these. While a gem is moving, a top-part block is held; it is released on finger up or
 * at the end of the round, and the round end also re-enables free moving. Types 1 and 2 also boost
 * Work-element monsters by 1.5 and 1.8. Save writes five ints in the order the restoring
 * constructor reads them.
 */
using OBDEZA;
using UnityEngine;

public class FreeMoveGem_Status : PlayerStatus 
{
	SkillOutcome _skillOutcome;
	FloatInterface _overrideNumOfTurn;

	/// <summary>
	/// _type is kept inside an MIntParam and read and written through the property below.
	/// </summary>
	MIntParam _e_type = new MIntParam();
	int _type{get{return _e_type.Value;}set{_e_type.Value = value;}}

	public override void Activate ()
	{
		// The override replaces the turn count when the status activates, truncated to an int;
		// restored statuses have no override and keep their saved turnLeft.
		if(_overrideNumOfTurn != null)
		{
			turnLeft = (int) _overrideNumOfTurn.Value;
		}

		iconIndex = IconIndex.ICON152;
		// Grouping is set here rather than in the constructors, so a restored instance gets it
		// once Activate runs.
		grouping = new int[]{(int) Group.ENERGY};

		Labyrinth.instance.SetFreeToMoveWithinTime(this, true);
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.startMoveGemEvent += StartMoveGemFunc;
		SkillInstance.fingerUpEvent += FingerUpFunc;
		Puzzle.blockExtraRound ++; 
		Puzzle.haveFreeMoveGem_Status = true;

		switch(_type)
		{
		case 1:
			_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[1]{Element.Work}, 1.5f);
			iconIndex = IconIndex.ICON257;
			break;
		case 2:
			_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[1]{Element.Work}, 1.8f);
			iconIndex = IconIndex.ICON257;
			break;
		}

		// Types other than 1 and 2 create no outcome, so there is nothing to activate.
		if(_skillOutcome != null)
			_skillOutcome.Activate(null, _playerMonsterInstance);
	}

	public override void DeActivate ()
	{
		Labyrinth.instance.SetFreeToMoveWithinTime(this, false);
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
		SkillInstance.fingerUpEvent -= FingerUpFunc;
		Puzzle.blockExtraRound --;
		// Releases the block in case the finger is still down when the status ends.
		SkillInstance.RemoveTopPartBlock(this);

		if(_skillOutcome != null)
			_skillOutcome.DeActivate();
		Puzzle.haveFreeMoveGem_Status = false;
	}

	void StartMoveGemFunc()
	{
		SkillInstance.AddTopPartBlock(this);
	}

	void FingerUpFunc()
	{
		SkillInstance.RemoveTopPartBlock(this);
	}

	void EndWholeRoundFunc()
	{
		Labyrinth.instance.SetFreeToMoveWithinTime(this, true);
		SkillInstance.RemoveTopPartBlock(this);
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int) RestoreGameplay.SaveType.eFreeMoveGem_Status;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _type;
	}

	public FreeMoveGem_Status(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int type, FloatInterface overrideNumOfTurn)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		_type = type;

		_overrideNumOfTurn = overrideNumOfTurn;
	}

	public FreeMoveGem_Status(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		_type = saveArray[saveArrayCounter++];
	}
}
