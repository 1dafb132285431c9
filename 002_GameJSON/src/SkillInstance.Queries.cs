using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The team, board and enemy queries the skills share.
/// </summary>
public abstract partial class SkillInstance
{
	/// <summary>
	/// Selects player monsters of the level's team: by type, with the type's arguments (races,
	/// elements, monster ids, columns...), relative to self where the type needs it. candidates
	/// replaces the team when given. IsReverse gives the team members NOT selected;
	/// ExcludeLeaderHelper drops the first and last member.
	/// </summary>
	public static PlayerMonsterInstance[] GetPlayerMonstersByType(PlayerMonsterGetType type, int[] args = null, PlayerMonsterInstance self = null, GetPlayersOption option = GetPlayersOption.None, PlayerMonsterInstance[] candidates = null)
	{
		List<PlayerMonsterInstance> team = candidates != null ? candidates.ToList() : (Labyrinth.LevelPlayerMonster != null ? new List<PlayerMonsterInstance>(Labyrinth.LevelPlayerMonster) : new List<PlayerMonsterInstance>());
		List<PlayerMonsterInstance> pool = new List<PlayerMonsterInstance>(team);
		if (option == GetPlayersOption.ExcludeLeaderHelper && pool.Count > 0)
		{
			PlayerMonsterInstance first = team[0];
			PlayerMonsterInstance last = team[team.Count - 1];
			pool.Remove(first);
			pool.Remove(last);
		}
		List<PlayerMonsterInstance> result = new List<PlayerMonsterInstance>();
		int[] a = args ?? new int[0];
		switch (type)
		{
			case PlayerMonsterGetType.NONE:
				break;
			case PlayerMonsterGetType.SELF:
				if (self != null && pool.Contains(self)) result.Add(self);
				break;
			case PlayerMonsterGetType.WHOLE_TEAM:
				result.AddRange(pool);
				break;
			case PlayerMonsterGetType.LEADER_AND_HELPER:
				if (team.Count > 0 && pool.Contains(team[0])) result.Add(team[0]);
				if (team.Count > 1 && pool.Contains(team[team.Count - 1])) result.Add(team[team.Count - 1]);
				break;
			case PlayerMonsterGetType.BASE_ON_RACE:
				result.AddRange(pool.Where(p => a.Contains(p.mData.race)));
				break;
			case PlayerMonsterGetType.BASE_ON_ELEMENT:
				result.AddRange(pool.Where(p => a.Contains(p.mData.mElement)));
				break;
			case PlayerMonsterGetType.BASE_ON_ELEMENT_OR_RACE:
			case PlayerMonsterGetType.BASE_ON_ELEMENT_AND_RACE:
				// args: the elements in the first half, the races in the second ({element, race}).
				{
					int half = a.Length / 2;
					int[] elements = a.Take(half).ToArray();
					int[] races = a.Skip(half).ToArray();
					bool both = type == PlayerMonsterGetType.BASE_ON_ELEMENT_AND_RACE;
					result.AddRange(pool.Where(p => both
						? elements.Contains(p.mData.mElement) && races.Contains(p.mData.race)
						: elements.Contains(p.mData.mElement) || races.Contains(p.mData.race)));
				}
				break;
			case PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM:
			case PlayerMonsterGetType.BASE_ON_POSITION:
				// The team slots given; with none given, the slot of self.
				if (args == null && self != null)
				{
					a = new int[] { team.IndexOf(self) };
				}
				for (int i = 0; i < team.Count; i++)
				{
					if (a.Contains(i) && pool.Contains(team[i])) result.Add(team[i]);
				}
				break;
			case PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT:
				// args[0] is the column, the rest the elements.
				for (int i = 0; i < team.Count; i++)
				{
					if (a.Length > 0 && a[0] == i && a.Skip(1).Contains(team[i].mData.mElement) && pool.Contains(team[i])) result.Add(team[i]);
				}
				break;
			case PlayerMonsterGetType.SPECIFIC_MONSTER_IDS:
				result.AddRange(pool.Where(p => a.Contains(p.mData.id)));
				break;
			case PlayerMonsterGetType.SPECIFIC_MONSTER_IDs_NOT_DUPLICATE:
				{
					List<int> seen = new List<int>();
					foreach (PlayerMonsterInstance p in pool)
					{
						if (a.Contains(p.mData.id) && !seen.Contains(p.mData.id))
						{
							seen.Add(p.mData.id);
							result.Add(p);
						}
					}
				}
				break;
			case PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS:
				{
					PlayerMonsterInstance p = pool.FirstOrDefault(m => a.Contains(m.mData.id));
					if (p != null) result.Add(p);
				}
				break;
			case PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_ID_OF_COUNT:
			case PlayerMonsterGetType.SPECIFIC_MONSTER_IDS_WITH_AMOUNT_FROM_LEFT:
				// The monster ids, then how many of them to take from the left.
				if (a.Length > 1)
				{
					int[] ids = a.Take(a.Length - 1).ToArray();
					result.AddRange(pool.Where(m => ids.Contains(m.mData.id)).Take(a[a.Length - 1]));
				}
				break;
			case PlayerMonsterGetType.LEFT_AND_RIGHT:
				if (self != null)
				{
					int index = team.IndexOf(self);
					if (index > 0 && pool.Contains(team[index - 1])) result.Add(team[index - 1]);
					if (index >= 0 && index < team.Count - 1 && pool.Contains(team[index + 1])) result.Add(team[index + 1]);
				}
				break;
			case PlayerMonsterGetType.WHOLE_TEAM_EXCEPT_LEADER_OR_HELPER_IS_IDS:
				// The whole team unless the leader or the helper is one of the ids.
				if (team.Count == 0 || !(a.Contains(team[0].mData.id) || a.Contains(team[team.Count - 1].mData.id)))
				{
					result.AddRange(pool);
				}
				break;
			case PlayerMonsterGetType.HIGHEST_ATTACK_OF_RACE_EXCEPT_ID:
				// args[0] is the race, args[1] the id left out.
				if (a.Length > 1)
				{
					PlayerMonsterInstance best = pool.Where(m => m.mData.race == a[0] && m.mData.id != a[1]).OrderByDescending(m => m.mData.mAttack).FirstOrDefault();
					if (best != null) result.Add(best);
				}
				break;
			case PlayerMonsterGetType.BASE_ON_RACE_WITH_MIN_CD:
				{
					PlayerMonsterInstance best = pool.Where(m => a.Contains(m.mData.race)).OrderBy(m => CurrentCD(m)).FirstOrDefault();
					if (best != null) result.Add(best);
				}
				break;
			case PlayerMonsterGetType.BASE_ON_CARD_STAR:
				result.AddRange(pool.Where(p => a.Contains(p.mData.mData.star)));
				break;
			case PlayerMonsterGetType.ON_OFF_SKILL_IS_ON:
				result.AddRange(pool.Where(p => p.GetOnOffSkill() != null && p.GetOnOffSkill().isOn));
				break;
			default:
				result.AddRange(pool);
				break;
		}
		if (option == GetPlayersOption.IsReverse)
		{
			return team.Where(p => !result.Contains(p)).ToArray();
		}
		return result.ToArray();
	}

	/// <summary>Rounds left before the monster's first active skill can be used.</summary>
	static int CurrentCD(PlayerMonsterInstance monster)
	{
		int[] cd = monster.mData.overrideActiveSkillCD;
		return cd != null && cd.Length > 0 ? cd[0] : int.MaxValue;
	}

	public static PlayerMonsterInstance GetPlayerWithUniqueID(int uniqueID)
	{
		if (Labyrinth.LevelPlayerMonster == null)
		{
			return null;
		}
		return Labyrinth.LevelPlayerMonster.FirstOrDefault(p => p != null && p.uniqueID == uniqueID);
	}

	/// <summary>
	/// Race numbers (1 to 10): all of them with no races given; with exclude true every race except
	/// the given ones, else only the given ones.
	/// </summary>
	public static int[] GetAllRaceInIntArray(int[] races, bool exclude = false)
	{
		int[] all = Enumerable.Range(1, 10).ToArray();
		if (races == null)
		{
			return all;
		}
		return exclude ? all.Where(r => !races.Contains(r)).ToArray() : all.Where(r => races.Contains(r)).ToArray();
	}

	/// <summary>
	/// Number of team members of the given races; with no races, the number of different races
	/// in the team.
	/// </summary>
	public static int GetNumOfPlayerRace(int[] races)
	{
		if (Labyrinth.LevelPlayerMonster == null)
		{
			return 0;
		}
		return Labyrinth.LevelPlayerMonster.Count(p => races.Contains(p.mData.race));
	}

	public static float GetNumOfPlayerRace()
	{
		if (Labyrinth.LevelPlayerMonster == null)
		{
			return 0;
		}
		return Labyrinth.LevelPlayerMonster.Select(p => p.mData.race).Distinct().Count();
	}

	/// <summary>
	/// Number of different elements in the team.
	/// </summary>
	public static int GetNumOfPlayerElement()
	{
		if (Labyrinth.LevelPlayerMonster == null)
		{
			return 0;
		}
		return Labyrinth.LevelPlayerMonster.Select(p => p.mData.mElement).Distinct().Count();
	}

	/// <summary>
	/// Number of player statuses in effect.
	/// </summary>
	public static int GetNumberOfStatus()
	{
		return Labyrinth.statusCounter;
	}

	public static bool IsSameLeaderHelper()
	{
		return Labyrinth.playerLeader != null && Labyrinth.playerHelper != null
			&& Labyrinth.playerLeader.mData.id == Labyrinth.playerHelper.mData.id;
	}

	/// <summary>
	/// Board indexes of the gems of an element, ordered from the bottom row up when fromBottom.
	/// </summary>
	public static int[] GetGemIndexOfElement(int element, bool fromBottom)
	{
		PuzzleGem[] gems = Puzzle.protectedInstance.puzzleGems;
		List<int> result = new List<int>();
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null && gems[i].element == element)
			{
				result.Add(i);
			}
		}
		if (fromBottom)
		{
			result.Reverse();
		}
		return result.ToArray();
	}

	/// <summary>
	/// Board indexes selected by type (an element, level-2 gems of an element, given indexes,
	/// random ones...). gems replaces the board when given.
	/// </summary>
	public static int[] GetPuzzleGemIndexByType(PuzzleGemIndexGetType type, int[] args, bool ignoreCanErase = false, bool ignoreCanChange = false, PuzzleGem[] gems = null)
	{
		PuzzleGem[] board = gems ?? Puzzle.protectedInstance.puzzleGems;
		int[] a = args ?? new int[0];
		List<int> result = new List<int>();
		switch (type)
		{
			case PuzzleGemIndexGetType.INDEX:
				result.AddRange(a.Where(i => i >= 0 && i < board.Length));
				break;
			case PuzzleGemIndexGetType.BASE_ON_ELEMENT:
				for (int i = 0; i < board.Length; i++)
				{
					if (board[i] != null && a.Contains(board[i].element)) result.Add(i);
				}
				break;
			case PuzzleGemIndexGetType.BASE_ON_ELEMENT_LV2:
				for (int i = 0; i < board.Length; i++)
				{
					if (board[i] != null && a.Contains(board[i].element) && board[i].gemLv >= 2) result.Add(i);
				}
				break;
			case PuzzleGemIndexGetType.RANDOM:
				// args[0] is how many.
				{
					List<int> all = Enumerable.Range(0, board.Length).ToList();
					int count = a.Length > 0 ? a[0] : 1;
					while (count-- > 0 && all.Count > 0)
					{
						int pick = UnityEngine.Random.Range(0, all.Count);
						result.Add(all[pick]);
						all.RemoveAt(pick);
					}
				}
				break;
			case PuzzleGemIndexGetType.RANDOM_FROM_INDEIES_WITH_AMOUNT:
				// args[0] is how many, the rest the indexes to pick from.
				if (a.Length > 0)
				{
					List<int> from = a.Skip(1).ToList();
					int count = a[0];
					while (count-- > 0 && from.Count > 0)
					{
						int pick = UnityEngine.Random.Range(0, from.Count);
						result.Add(from[pick]);
						from.RemoveAt(pick);
					}
				}
				break;
			default:
				for (int i = 0; i < board.Length; i++)
				{
					if (board[i] != null && !a.Contains(board[i].element)) result.Add(i);
				}
				break;
		}
		return result.ToArray();
	}

	/// <summary>
	/// The race a gem stands for: race gems carry their race in the element number above 6
	/// (7 and up map to races 1 and up); ordinary gems have none (0).
	/// </summary>
	public static int GetRaceofPuzzleGem(PuzzleGem gem)
	{
		if (gem == null || gem.element <= 6)
		{
			return 0;
		}
		return gem.element - 6;
	}

	/// <summary>Gems whose expected drop was turned into a forced one (see SetSupposeDropGemToMustDrop).</summary>
	public static readonly List<PuzzleGem> mustDropGems = new List<PuzzleGem>();

	public static void SetSupposeDropGemToMustDrop(PuzzleGem gem)
	{
		if (gem != null && !mustDropGems.Contains(gem))
		{
			mustDropGems.Add(gem);
		}
	}

	public static bool CheckGemHasStatus(PuzzleGem gem, GemStatusType statusType)
	{
		if (gem == null)
		{
			return false;
		}
		switch (statusType)
		{
			case GemStatusType.POWER_GEM_STATUS: return gem.HaveStatus<PowerGemStatus>();
			case GemStatusType.POWER_GEM_STATUS_2: return gem.HaveStatus<PowerGemStatus2>();
			case GemStatusType.POWER_GEM_STATUS_3: return gem.HaveStatus<PowerGemStatus3>();
			case GemStatusType.ROCK_GEM_STATUS: return gem.HaveStatus<RockGemStatus>();
			case GemStatusType.FREEZE_GEM_STATUS: return gem.HaveStatus<FreezeGemStatus>();
			case GemStatusType.ELECTRIC_GEM_STATUS: return gem.HaveStatus<ElectricGemStatus>();
			case GemStatusType.DETONATION_GEM_STATUS: return gem.HaveStatus<DetonationGemStatus>();
			case GemStatusType.HURT_BY_RECOVERY_STATUS: return gem.HaveStatus<HurtByRecoveryStatus>();
			case GemStatusType.WEAKEN_GEM_STATUS: return gem.HaveStatus<WeakenGemStatus>();
			case GemStatusType.RACE_GEM_STATUS: return gem.HaveStatus<RaceGemStatus>();
			case GemStatusType.DETONATION_GEM_STATUS_V2: return gem.HaveStatus<DetonationGemStatus_V2>();
			case GemStatusType.FOSSIL_GEM_STATUS: return gem.HaveStatus<FossilGemStatus>();
		}
		return false;
	}

	/// <summary>
	/// Every enemy attribute of the enemies in the battle zone of the given type (none: every
	/// attribute), with each one's enemy index.
	/// </summary>
	public static void GetEnemeyWithSpecificAttribute(EnemyAttributeType type, ref EnemyAttribute[] enemyAttributes, ref int[] enemyIndexes)
	{
		List<EnemyAttribute> attributes = new List<EnemyAttribute>();
		List<int> indexes = new List<int>();
		if (Labyrinth.BattleZoneEnemy != null)
		{
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
				if (enemy == null || enemy.mData.enemyAttribute == null)
				{
					continue;
				}
				if (type == EnemyAttributeType.none || enemy.mData.enemyAttribute.enemyAttributeType == type)
				{
					attributes.Add(enemy.mData.enemyAttribute);
					indexes.Add(i);
				}
			}
		}
		enemyAttributes = attributes.ToArray();
		enemyIndexes = indexes.ToArray();
	}

	public static bool HaveEnemeyWithSpecificAttribute(EnemyAttributeType type)
	{
		EnemyAttribute[] attributes = null;
		int[] indexes = null;
		GetEnemeyWithSpecificAttribute(type, ref attributes, ref indexes);
		return attributes.Length > 0;
	}

	/// <summary>
	/// The sub-skill of type T: the skill itself, or the first of a multi skill's sub-skills.
	/// </summary>
	public static T GetActiveSkillFromMultiActiveSkill<T>(ActiveSkill skill) where T : ActiveSkill
	{
		T found = skill as T;
		if (found != null)
		{
			return found;
		}
		MultiActiveSkillParent multi = skill as MultiActiveSkillParent;
		if (multi != null && multi._activeSkillArray != null)
		{
			foreach (ActiveSkill sub in multi._activeSkillArray)
			{
				found = GetActiveSkillFromMultiActiveSkill<T>(sub);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>True once a skill asked for the ruler marks on the move time bar.</summary>
	public static bool rulerDrawnOnTimeBar;

	public static void DrawRulerToTimeBar()
	{
		rulerDrawnOnTimeBar = true;
	}
}
