/// <summary>
/// On every enemy attack event, scans the last 30 gem slots and erases each gem whose element
/// differs from the kept one, adding it to a running count. Damage to the player is then multiplied
/// by 1 plus the count times the per-gem bonus, capped at the maximum. The count resets at round
/// end only if a damage alteration happened that round; otherwise erased gems carry over. Save and
/// Load persist the count.
/// </summary>
public class EraseGemAndIncreaseAttack_EA : NewEnemyAttribute
{
	private readonly float _increaseDamagePerGemErased;

	private readonly float _maxIncreasDamage;

	private int numErasedElement;

	private readonly int _notEraseThisElement;

	private bool attackedThisRound;

	private int notEraseThisElement
	{
		get
		{
			// A zero or negative constructor value means the enemy's current element, read fresh
			// on each call.
			if (_notEraseThisElement <= 0)
			{
				return _enemyInstance.mData.mElement;
			}
			return _notEraseThisElement;
		}
	}

	public EraseGemAndIncreaseAttack_EA(int notEraseThisElement, float increaseDamagePerGemErased = 0.1f, float maxIncreasDamage = 3f)
	{
		_notEraseThisElement = notEraseThisElement;
		_increaseDamagePerGemErased = increaseDamagePerGemErased;
		_maxIncreasDamage = maxIncreasDamage;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON161);
		SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = numErasedElement;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray != null)
		{
			numErasedElement = saveArray[0];
		}
	}

	private void PerformEnemyAttackFunc()
	{
		int keptElement = notEraseThisElement;
		System.Collections.Generic.List<int> erasedIndices = new System.Collections.Generic.List<int>(48);
		int gemIndex = Puzzle.numOfPuzzleGem - 1;
		// Walks back from the last slot, so the board must hold at least 30 gems.
		for (int i = 0; i < 30; i++)
		{
			if (Puzzle.instance.puzzleGems[gemIndex].element != keptElement)
			{
				numErasedElement++;
				erasedIndices.Add(gemIndex);
			}
			gemIndex--;
		}
		Puzzle.SkillChangeElement(erasedIndices.ToArray(), -1, false, erasedIndices.Count, 16, true, true, 0, false);
	}

	private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (!ignoreIncreaseDamage)
		{
			// For example, 12 erased at 0.1 gives 1.2, so damage is multiplied by 2.2. With 40
			// erased the bonus is 4.0, capped at 3, so damage is multiplied by 4.
			float bonus = (float)numErasedElement * _increaseDamagePerGemErased;
			if (bonus > _maxIncreasDamage)
			{
				bonus = _maxIncreasDamage;
			}
			damage *= 1f + bonus;
		}
		attackedThisRound = true;
	}

	private void EndWholeRoundFunc()
	{
		if (attackedThisRound)
		{
			numErasedElement = 0;
			attackedThisRound = false;
		}
	}
}
