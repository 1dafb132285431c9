/*
 * A timed player status that sets a gem-removal goal. In type 1 it marks _amount gems with clones
 * of _gemStatus on activation and counts marked gems as combos eat them. Before each player attack
 * it activates the success outcome once the count reaches _amount, and the fail outcome otherwise.
 * On deactivation it strips the remaining marks and deactivates whichever outcome the same test
 * selects. Save keeps only owner, turns, id and the marked gems' indexes, and the other settings
 * are rebuilt from the team skill on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using OBDEZA;

public class RemoveGem_Status : PlayerStatus
{
	private readonly SkillOutcome 	_success_SO;
	private readonly SkillOutcome 	_fail_SO;
	private readonly GemStatus 		_gemStatus;
	private readonly int			_amount;
	private readonly int			_type;
	
	/// <summary>
	/// Counts the marked gems eaten so far. It is not part of the save record, so a loaded status
	/// counts from zero.
	/// </summary>
	private int				_count;
	/// <summary>
	/// Holds the gems marked by CreateGemsStatus. Slots left unfilled stay null, which removal and
	/// saving tolerate.
	/// </summary>
	private PuzzleGem[]		_puzzleGems;

	private bool			isSuccess = false;
	
	public RemoveGem_Status(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, GemStatus gemStatus, int amount, int type, SkillOutcome success_SO,  SkillOutcome fail_SO)
	{
		_playerMonsterInstance 	= playerMonsterInstance;
		turnLeft 				= numOfTurn;
		this.id 				= id;
		_gemStatus				= gemStatus;
		_amount					= amount;
		_type					= type;
		_success_SO				= success_SO;
		_fail_SO				= fail_SO;
	}
	
	/// <summary>
	/// Restores owner, turns, id and marked gems; amount, type, gem status and outcomes are not
	/// saved, they are rebuilt from the team skill with this id.
	/// </summary>
	public RemoveGem_Status(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance		= Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];		
		turnLeft					= saveArray[saveArrayCounter++];
		id							= saveArray[saveArrayCounter++];
		
		SO_EraseGemForOutcome so	= (SO_EraseGemForOutcome)Array.Find(((GenericPartySkill)PartySkill.SkillInit(id))._skillOutcomes, o => o is SO_EraseGemForOutcome);
		_gemStatus					= so._gemStatus;
		_amount						= so._amountPerRound;
		_type						= so._type;
		_success_SO					= so._success_SO;
		_fail_SO					= so._fail_SO;
		
		_puzzleGems			= new PuzzleGem[saveArray[saveArrayCounter++]];
		for(int i = 0;i < _puzzleGems.Length;i++)
		{
			int gemIndex	= saveArray[saveArrayCounter++];
			_puzzleGems[i]	= gemIndex >= 0 ? Puzzle.allPuzzleGems[gemIndex] : null;
		}
	}

	public override void Activate()
	{
		SkillInstance.eatComboEvent 				+= EatComboFunc;
		SkillInstance.beforePerformPlayerAttackEvent+= PerformPlayerAttackFunc;
		SkillInstance.endWholeRoundEvent			+= EndWholeRoundEvent;
		
		switch(_type)
		{
			case 1: CreateGemsStatus();break;
		}
	}
	
	public override void DeActivate()
	{
		SkillInstance.eatComboEvent 				-= EatComboFunc;
		SkillInstance.beforePerformPlayerAttackEvent-= PerformPlayerAttackFunc;
		SkillInstance.endWholeRoundEvent			-= EndWholeRoundEvent;
		
		switch(_type)
		{
			case 1: 
				RemoveAllTargetGemStatus();
				// Uses the same threshold test as PerformPlayerAttackFunc to pick which outcome to
				// deactivate.
				if (_count >= _amount)
				{
					_success_SO.DeActivate();
				}else if (_fail_SO != null)
				{
					_fail_SO.DeActivate();
				}
				break;
		}
	}
	
	private void EndWholeRoundEvent()
	{
		switch(_type)
		{
			case 2: 
			CreateGemsStatus();
			RemoveAllTargetGemStatus();
			break;
		}
	}
	
	private void CreateGemsStatus()
	{
		// Only the last 30 entries of Puzzle.allPuzzleGems are candidates, and in type 1 any gem
		// already carrying PowerGemStatus2 is excluded.
		_puzzleGems = new PuzzleGem[_amount];
		List<int> 	 validPuzzleGemIndexes = new List<int>();
		for (int i = Puzzle.allPuzzleGems.Length-30; i < Puzzle.allPuzzleGems.Length; i++)
		{
			PuzzleGem pg = Puzzle.allPuzzleGems[i];
			switch(_type)
			{
				case 1:
					if (!pg.HaveStatus<PowerGemStatus2>())
					{
						validPuzzleGemIndexes.Add(i);
					}
					break;
			}
			
		}
		int[] 		indexes 		= RandLib.Shuffle(validPuzzleGemIndexes, _amount, 4);
		for(int i = 0; i < indexes.Length; i++)
		{
			// Each chosen gem receives its own clone of _gemStatus and is recorded in order in
			// _puzzleGems.
			Puzzle.allPuzzleGems[indexes[i]].AddStatus(_gemStatus.MyClone());
			_puzzleGems[i] = Puzzle.allPuzzleGems[indexes[i]];
		}
	}
	
	private void RemoveAllTargetGemStatus()
	{
		foreach(PuzzleGem pg in _puzzleGems)
		{
			switch(_type)
			{
				case 1:
					if (pg != null && pg.HaveStatus<PowerGemStatus2>())
					{
						pg.RemoveStatus<PowerGemStatus2>();
					}
					break;
			}
		}
	}
	
	
	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// Only the first numEaten entries of eatenGem are examined. For example, three eaten gems
		// of which two are marked raise _count by 2.
		for (int i = 0; i < numEaten; i++)
		{
			switch(_type)
			{
				case 1:
					if (eatenGem[i].HaveStatus<PowerGemStatus2>())
					{
						_count++;
					}
					break;
			}
		}
	}
	
	private void PerformPlayerAttackFunc()
	{
		if (_count >= _amount)
		{
			// With _amount 3, a count of 3 or more activates the success outcome. A count of 2
			// activates the fail outcome if one exists.
			_success_SO.Activate(null, _playerMonsterInstance);
		}else if (_fail_SO != null)
		{
			_fail_SO.Activate(null, _playerMonsterInstance);
		}
	}
	
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++]	= 86;	//saveCode
		
		saveArray[saveArrayCounter++]	= _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++]	= turnLeft;
		saveArray[saveArrayCounter++]	= id;
		
		//store numofgemstatus;
		PuzzleGem[] savedGems			= _puzzleGems ?? new PuzzleGem[0];
		saveArray[saveArrayCounter++]	= savedGems.Length;
		foreach(PuzzleGem pg in savedGems)
		{
			// A gem not found in Puzzle.allPuzzleGems is written as -1 and reloads as null.
			saveArray[saveArrayCounter++]	= System.Array.IndexOf(Puzzle.allPuzzleGems, pg);
		}
	}
}
