using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Erases every erasable gem of one element and hits all enemies with the caster's attack times
/// ratePerGem per erased gem (in the caster's element). The element comes from _eraseType, which
/// the element picker sets: NormalGems_* erase element 1..6 (in the picker's order) and refill
/// the cells with random gems; ErasableGems_ElementsXY erase the picked element and refill with
/// elements X and Y only.
/// Nothing in the tree builds this (no id, table or caller names its arguments); it is read only where SelectAndErasePuzzleElementActiveSkill takes one.
/// </summary>
public class EraseGemAndDamage : EraseGemBase
{
	public enum EraseType
	{
		None = 0,
		NormalGems_FirePieces = 1,
		NormalGems_WaterPieces = 2,
		NormalGems_WindPieces = 3,
		NormalGems_EarthPieces = 4,
		NormalGems_LightPieces = 5,
		NormalGems_Darkpieces = 6,
		ErasableGems_Elements45 = 11,
		ErasableGems_Elements35 = 12,
		ErasableGems_Elements34 = 13,
		ErasableGems_Elements25 = 14,
		ErasableGems_Elements24 = 15,
		ErasableGems_Elements23 = 16,
	}

	public EraseType _eraseType;
	readonly float _ratePerGem;
	readonly List<int> _eraseGemIndex = new List<int>();
	float _damageRate;

	public EraseGemAndDamage(float ratePerGem = 0.5f, EraseType eraseType = EraseType.None)
	{
		_ratePerGem = ratePerGem;
		_eraseType = eraseType;
		LoadEffect();
	}

	int ElementToErase()
	{
		int v = (int)_eraseType;
		if (v >= 1 && v <= 6) return v;
		if (v >= 11 && v <= 16) return v - 10;
		return 0;
	}

	int[] RefillElements()
	{
		switch (_eraseType)
		{
			case EraseType.ErasableGems_Elements45: return new int[] { 4, 5 };
			case EraseType.ErasableGems_Elements35: return new int[] { 3, 5 };
			case EraseType.ErasableGems_Elements34: return new int[] { 3, 4 };
			case EraseType.ErasableGems_Elements25: return new int[] { 2, 5 };
			case EraseType.ErasableGems_Elements24: return new int[] { 2, 4 };
			case EraseType.ErasableGems_Elements23: return new int[] { 2, 3 };
			default: return new int[] { 1, 2, 3, 4, 5, 6 };
		}
	}

	void GenerateEraseGemIndices()
	{
		_eraseGemIndex.Clear();
		int element = ElementToErase();
		if (element == 0) return;
		PuzzleGem[] gems = Puzzle.protectedInstance.puzzleGems;
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null && gems[i].element == element && gems[i].cannotBeErased.isFalse)
			{
				_eraseGemIndex.Add(i);
			}
		}
	}

	public override bool CheckCanUse()
	{
		GenerateEraseGemIndices();
		return _eraseGemIndex.Count > 0;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		_defaultPlayerMonsterInstance = playerMonster;
		GenerateEraseGemIndices();
		if (_eraseGemIndex.Count == 0) return;
		GUILibObject.DisableGUIButton();
		_damageRate = 0f;
		for (int i = 0; i < _eraseGemIndex.Count; i++)
		{
			PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[_eraseGemIndex[i]];
			_damageRate += _ratePerGem;
			CoroutineControl.instance.StartCoroutine(DestoryPuzzle(_eraseGemIndex[i]));
			if (puzzleEffect != null && gem.element < puzzleEffect.Length && puzzleEffect[gem.element] != null)
			{
				Object.Destroy(Object.Instantiate(puzzleEffect[gem.element], gem.myT.position + new Vector3(0f, 0f, -1f), Quaternion.identity), 0.5f);
			}
		}
		ActiveSkillControl.instance.StartCoroutine(AttackThenRefill());
	}

	IEnumerator AttackThenRefill()
	{
		yield return new WaitForSeconds(0.5f);
		if (_defaultPlayerMonsterInstance != null && _damageRate > 0)
		{
			int element = _defaultPlayerMonsterInstance.mData.mElement;
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
				if (enemy == null || enemy.isDead) continue;
				Labyrinth.DoSingleAttackPredit(enemy.Hurt(_defaultPlayerMonsterInstance.mData.mAttack * _damageRate, element, _defaultPlayerMonsterInstance, true), enemy);
			}
		}
		yield return ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
	}

	public override IEnumerator StartMoveGemDown()
	{
		yield return new WaitForSeconds(0.5f);
		int[] refill = RefillElements();
		for (int i = 0; i < _eraseGemIndex.Count; i++)
		{
			PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[_eraseGemIndex[i]];
			gem.changeRandomElement(8, -1, -1, refill, new int[] { 1 }, true, new int[] { 0 });
			gem.myR.enabled = true;
			SetPuzzleGemChildrenActive(gem);
		}
		RestoreGameplay.SaveGame(false);
		Puzzle.MoveGemDown();
		yield return new WaitForSeconds(0.5f);
		GUILibObject.EnableGUIButton();
	}
}
