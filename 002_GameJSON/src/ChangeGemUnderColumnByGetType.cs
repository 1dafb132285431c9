/*
 * Changes gems in the board columns owned by chosen team members to a target element, race or
 * level 2. CheckCanUse and Activate both fill availablePMI from
 * SkillInstance.GetPlayerMonstersByType and use each member's _team as a column index. The two
 * Convert methods read that array, so it must be filled before they run. CheckCanUse hands
 * _CheckCanUse a test that accepts unprotected gems in those columns. Activate shuffles each
 * column's cells with RandLib.Shuffle, using _amount, changes the unprotected ones one at a time
 * through Puzzle.SkillChangeElement, then saves.
 */
using System.Collections.Generic;
using OBDEZA;

public class ChangeGemUnderColumnByGetType : ChangeGemElementActiveSkillParent
{
	PlayerMonsterGetType _getType;
	int[] _getTypeArgs;
	int _toElement;
	int _toRace;
	bool _toLv2;
	int _amount;

	PlayerMonsterInstance[] availablePMI;
	List<int> changeColumn = new List<int>();

	public ChangeGemUnderColumnByGetType(PlayerMonsterGetType getType, int[] args, int toElement, int toRace, bool toLv2, int amountUnderColumn = 5)
	{
		_getType = getType;
		_getTypeArgs = args;
		_toElement = toElement;
		_toRace = toRace;
		_toLv2 = toLv2;
		_amount = amountUnderColumn;
	}
	
	public override bool CheckCanUse()
	{
		availablePMI = SkillInstance.GetPlayerMonstersByType(_getType, _getTypeArgs, _defaultPlayerMonsterInstance);
		if(availablePMI.Length <= 0)
			return false;

		List<int> _columns = new List<int>();
		for(int i = 0; i < availablePMI.Length; i++)
		{
			_columns.Add(availablePMI[i]._team);
		}
		return _CheckCanUse(gem => 
		{
			if(_columns.Contains(gem.colIndex))
			{
				if(gem.cannotBeChangedBySkill.isTrue)
				{
					return false;
				}

				int toAcutalElement = ConvertToActualElement(gem.colIndex, gem);
				int toActualRace = ConvertToActualRace(gem.colIndex);
				// A gem already of the target element still counts if it can be raised from level
				// 1 to level 2. It also counts if a race is set and the gem has no race status or
				// a different race.
				if(_toElement != 0 && gem.element == toAcutalElement)
				{
					if(_toLv2 && gem.gemLv == 1 )
					{
						return true;
					}

					if(_toRace != 0 )
					{
						if ( !gem.HaveStatus<RaceGemStatus>() || 
						     ( gem.HaveStatus<RaceGemStatus>() && 
						      gem.GetStatus<RaceGemStatus>().GetRace() != toActualRace ) )
						{
							return true;
						}
					}
					return false;
				}
				// With _toElement 0, or with a gem of another element, the gem counts as
				// changeable.
				return true;
			}
			return false;
		});
    }

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		changeColumn.Clear();

		_defaultPlayerMonsterInstance = playerMonster;
		availablePMI = SkillInstance.GetPlayerMonstersByType(_getType, _getTypeArgs, _defaultPlayerMonsterInstance);
		if(availablePMI.Length <= 0)
			return;

		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));

		for(int i = 0; i < availablePMI.Length; i++)
        {
			int toActualRace = ConvertToActualRace(availablePMI[i]._team);
			int team = availablePMI[i]._team;
			// These are the column's five cells, with a row stride of 6; team 2 gives 2, 8, 14,
			// 20, 26.
			int[] gemIndex = new int[]{team,team+6,team+12,team+18,team+24};
			gemIndex = RandLib.Shuffle(gemIndex, gemIndex.Length, _amount, UnityEngine.Random.Range(0, 8));

			for(int j = 0; j < gemIndex.Length; j++)
			{
				int toActualElement = ConvertToActualElement(availablePMI[i]._team, Puzzle.protectedInstance.puzzleGems[gemIndex[j]]);

				if(Puzzle.protectedInstance.puzzleGems[gemIndex[j]].cannotBeChangedBySkill.isTrue)
				{
					continue;
				}

				// The two calls differ only in the last boolean, which is false only when neither
				// the element nor the level is set to change.
				if(_toElement == 0 && !_toLv2 )
				{
					Puzzle.SkillChangeElement(new int[] { gemIndex[j] }, toActualElement, _toLv2, 1, 4, true, false , toActualRace);
				}
				else
				{
					Puzzle.SkillChangeElement(new int[] { gemIndex[j] }, toActualElement, _toLv2, 1, 4, true, true , toActualRace);
				}

            }
		}

		RestoreGameplay.SaveGame();
	}

	public int ConvertToActualElement(int colIndex, PuzzleGem gem)
	{
		int toActualElement = _toElement;
		int memberIndex = -1;
		for(int i = 0; i < availablePMI.Length; i++)
		{
			if(availablePMI[i]._team == colIndex)
			{
				memberIndex = i;
				break;
			}
		}
		
		if(memberIndex != -1)
		{
			// 0 keeps the gem's own element and -1 takes the column owner's element, so an owner
			// of element 3 gives 3; other values pass through. If no member owns the column,
			// _toElement is returned unchanged.
			switch(_toElement)
			{
				case 0:
					toActualElement = gem.element;
				break; 
				case -1:
					toActualElement = availablePMI[memberIndex].mData.mElement;
				break;
			}
        }
		
        return toActualElement;
    }

	public int ConvertToActualRace(int colIndex)
	{
		int toActualRace = _toRace;
		int memberIndex = -1;
		for(int i = 0; i < availablePMI.Length; i++)
		{
			if(availablePMI[i]._team == colIndex)
			{
				memberIndex = i;
				break;
			}
		}
		if(memberIndex == -1)
		{
			return toActualRace;
		}

		switch(_toRace)
		{
			case -1:
				toActualRace = availablePMI[memberIndex].mData.race;
			break;
		}
		return toActualRace;
    }		
}
