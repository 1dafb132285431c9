/*
 * A timed status that listens to damage dealt to the team. On each real direct hit, it converts
 * every gem whose element is in the from-list into one target element. Activate and DeActivate add
 * and remove the handler on SkillInstance's static event. Save writes id, turns left and team as
 * three consecutive ints.
 */
using System.Collections.Generic;

/// <summary>
/// Player status: for numOfTurn rounds, each direct enemy hit turns the gems of the fromElement
/// elements into toElement (level 2 with changeToLv2).
/// </summary>
public class ChangeElementWhenAttackedStatus : PlayerStatus
{
	readonly int[] _fromElement;
	readonly int _toElement;
	readonly bool _changeToLv2;

	public ChangeElementWhenAttackedStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int[] fromElement, int toElement, bool changeToLv2, int id, int[] grouping)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		_numOfTurn = numOfTurn;
		_fromElement = fromElement ?? new int[0];
		_toElement = toElement;
		_changeToLv2 = changeToLv2;
		this.id = id;
		this.grouping = grouping;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON107;
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Only negative damage counts as a hit here. Test calls, indirect damage and hits without
		// an enemy are all skipped.
		if (isTesting || !directAttack || damage >= 0 || enemyInstance == null) return;
		List<int> indices = new List<int>();
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null && System.Array.IndexOf(_fromElement, gems[i].element) != -1) indices.Add(i);
		}
		// The convert call is skipped when no gem matches.
		if (indices.Count > 0)
		{
			Puzzle.SkillChangeElement(indices.ToArray(), _toElement, _changeToLv2, indices.Count);
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes three slots and advances the counter by three; the team falls back to 0 when
		// there is no instance.
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = _playerMonsterInstance != null ? _playerMonsterInstance._team : 0;
	}
}
