/*
 * Wraps several active skills. On each use check it picks the first skill whose matching condition
 * is null or valid and whose own CheckCanUse passes, and Activate fires that skill. For ids in
 * _activateOneTimePerTurnIds, a static flag shared by every instance allows only one activation
 * per turn. That flag is set on activation and cleared by an end-of-round handler once Puzzle
 * reports a move. The flag is written to the save array ahead of the child skills' data.
 */
using System.Collections.Generic;

public class DifferencesActiveSkill : MultiActiveSkillParent
{
	private int index;

	private SkillCondition[] _skillConditions;

	private static bool _activatedThisTurn;

	private int _id;

	private List<int> _activateOneTimePerTurnIds = new List<int> { 1914 };

	public DifferencesActiveSkill(ActiveSkill[] activeSkillArray, SkillCondition[] skillConditions = null, int id = 0)
	{
		_id = id;
		_activeSkillArray = activeSkillArray;
		_skillConditions = skillConditions;
		_activatedThisTurn = false;
		if (skillConditions == null)
		{
			return;
		}
		int i = 0;
		while (true)
		{
			if (i < _skillConditions.Length)
			{
				if (_skillConditions[i] != null)
				{
					// Each non-null condition is activated against the first monster in the party
					// when the wrapper is built.
					_skillConditions[i].Activate(Labyrinth.LevelPlayerMonster[0]);
				}
				i++;
				continue;
			}
			break;
		}
	}

	public ActiveSkill[] GetActiveSkillArray()
	{
		return _activeSkillArray;
	}

	public override bool CheckCanUse()
	{
		bool result = false;
		if (_activateOneTimePerTurnIds.Contains(_id) && _activatedThisTurn)
		{
			return false;
		}
		if (_skillConditions != null)
		{
			int i = 0;
			while (true)
			{
				if (i < _activeSkillArray.Length)
				{
					// Conditions are indexed in step with skills, so a non-null conditions array
					// must be at least as long as _activeSkillArray; a null entry means no
					// condition.
					if (_skillConditions[i] == null || _skillConditions[i].IsValid())
					{
						if (_activeSkillArray[i].CheckCanUse())
						{
							// index remembers the chosen skill for the next Activate call.
							index = i;
							result = true;
							break;
						}
					}
					i++;
					continue;
				}
				break;
			}
		}
		else
		{
			int i = 0;
			while (true)
			{
				if (i < _activeSkillArray.Length)
				{
					if (_activeSkillArray[i].CheckCanUse())
					{
						index = i;
						result = true;
						break;
					}
					i++;
					continue;
				}
				break;
			}
		}
		return result;
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		if (_activateOneTimePerTurnIds.Contains(_id))
		{
			_activatedThisTurn = true;
		}
		_activeSkillArray[index].Activate(playerMonsterInstance);
		// For per-turn ids, the handler stays subscribed until a round ends after a move, so a
		// round that ends without a move keeps the lock.
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		RestoreGameplay.SaveGame();
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved && _activateOneTimePerTurnIds.Contains(_id))
		{
			_activatedThisTurn = false;
			SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
			RestoreGameplay.SaveGame();
		}
	}

	public override T GetSkillAs<T>()
	{
		T result = default(T);
		if (_activeSkillArray != null)
		{
			int i = 0;
			while (true)
			{
				if (i < _activeSkillArray.Length)
				{
					if (_activeSkillArray[i] != null && _activeSkillArray[i] is T)
					{
						result = (T)(object)_activeSkillArray[i];
						break;
					}
					i++;
					continue;
				}
				break;
			}
		}
		return result;
	}

	public override bool HaveType<T>()
	{
		bool result = false;
		if (_activeSkillArray != null)
		{
			int i = 0;
			while (true)
			{
				if (i < _activeSkillArray.Length)
				{
					if (_activeSkillArray[i] != null && _activeSkillArray[i] is T)
					{
						result = true;
						break;
					}
					i++;
					continue;
				}
				break;
			}
		}
		return result;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (_activatedThisTurn ? 1 : 0);
		base.Save(saveArray, ref saveArrayCounter);
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_activatedThisTurn = ((saveArray[saveArrayCounter++] == 1) ? true : false);
		if (_activatedThisTurn)
		{
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}
		base.Load(saveArray, ref saveArrayCounter);
	}
}
