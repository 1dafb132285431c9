/*
 * Counts enemies that die while a puzzle round is running and turns that count into a float.
 * _Activate hooks DieFunc onto every enemy in Labyrinth.BattleZoneEnemy. InitEnemyDieFunc runs
 * again whenever new enemies appear and after a round end that resets the count, so later enemies
 * are counted too. Value reads the count, either as an index into an override table or in a linear
 * formula capped at _maxValue.
 */
using UnityEngine;


public class FloatBaseEnemyKilledThisRound : FloatInterface {
	int _numOfEnemyKilledThisRound;
	float[] _overrideFloat;
	float _baseValue;
	float _multiplier;
	float _maxValue;
	public FloatBaseEnemyKilledThisRound(float[] overrideFloat, float baseValue = 0f, float multiplier = 0f, float maxValue = float.MaxValue) {
		_numOfEnemyKilledThisRound = 0;
		// An empty array is treated like null, so Value falls back to the linear formula.
		if (overrideFloat != null && overrideFloat.Length > 0) {
			_overrideFloat = overrideFloat;
		}
		_baseValue = baseValue;
		_multiplier = multiplier;
		_maxValue = maxValue;
	}
	protected override void _Activate () {
		_numOfEnemyKilledThisRound = 0;
		SkillInstance.activateSkillAfterEnemyAppearEvent += InitEnemyDieFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		InitEnemyDieFunc();
	}
	void EndWholeRoundFunc() {
		// The count is kept across a round end unless the player moved or the enemy round was
		// reduced.
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) {
			_numOfEnemyKilledThisRound = 0;
			InitEnemyDieFunc();
		}
	}
	void DieFunc(EnemyInstance enemyInstance = null) {
		// Deaths outside a puzzle round leave the count unchanged.
		if (Puzzle.duringPuzzleRound) {
			_numOfEnemyKilledThisRound ++;
		}
	}
	void InitEnemyDieFunc() {
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i ++) {
			// Removing before adding keeps each enemy subscribed once, however often this runs.
			Labyrinth.BattleZoneEnemy[i].dieEvent -= DieFunc;
			Labyrinth.BattleZoneEnemy[i].dieEvent += DieFunc;
		}
	}
	protected override void _DeActivate () {
		_numOfEnemyKilledThisRound = 0;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i ++) {
			Labyrinth.BattleZoneEnemy[i].dieEvent -= DieFunc;
		}
		SkillInstance.activateSkillAfterEnemyAppearEvent -= InitEnemyDieFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}
    public override float Value
    {
        get
        {
			if (_overrideFloat != null) {
				// Counts past the table end reuse the last entry: with three entries, five kills
				// read index 2.
				return _overrideFloat [_numOfEnemyKilledThisRound >= _overrideFloat.Length ? _overrideFloat.Length - 1 : _numOfEnemyKilledThisRound];
			}
			// With base 0 and multiplier 0.1, three kills give 0.3, never above _maxValue.
			return Mathf.Min(_baseValue + _numOfEnemyKilledThisRound * _multiplier, _maxValue);
        }
    }
}
