/// <summary>
/// Enemy status of the combo emblem: the enemy takes more damage the more rounds in a row the
/// player made at least belowThisCombo combos (the extra grows by maxMultiplierMinusOne /
/// numOfTurnUntilMax per round up to maxMultiplierMinusOne); a round with fewer combos ends it.
/// </summary>
public class comboEmblemASStatus : EnemyStatus
{
	readonly int _numOfTurnUntilMax;
	readonly float _maxMultiplierMinusOne;
	readonly int _belowThisCombo;
	int _rounds;
	int _combosThisRound;

	public comboEmblemASStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurnUntilMax, float maxMultiplierMinusOne, int belowThisCombo, int id)
	{
		_playerMonsterInstance = playerMonsterInstance;
		_numOfTurnUntilMax = numOfTurnUntilMax < 1 ? 1 : numOfTurnUntilMax;
		_maxMultiplierMinusOne = maxMultiplierMinusOne;
		_belowThisCombo = belowThisCombo;
		this.id = id;
		turnLeft = 999999;
		grouping = new int[] { 21 };
	}

	public float CurrentMultiplier
	{
		get
		{
			int r = _rounds > _numOfTurnUntilMax ? _numOfTurnUntilMax : _rounds;
			return 1f + _maxMultiplierMinusOne * r / _numOfTurnUntilMax;
		}
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		base.Activate(enemyInstance);
		iconIndex = IconIndex.ICON070;
		_rounds = 0;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamage;
	}

	public override void DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamage;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		_combosThisRound++;
	}

	void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (enemyInstance == _defaultEnemyInstance)
		{
			damage *= CurrentMultiplier;
		}
	}

	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
	{
		if (!Puzzle.protectedData.haveMoved) return false;
		bool kept = _combosThisRound >= _belowThisCombo;
		_combosThisRound = 0;
		if (!kept)
		{
			DeActivate();
			return true;
		}
		_rounds++;
		return false;
	}
}
