/*
 * Cuts the caster's cooldown by the number of combos in the current move when the outcome
 * activates while an enemy is about to die. The combo counter is hooked in the constructor, so it
 * runs for the object's whole life. It rises on each eaten combo and returns to zero when gems
 * start moving.
 */
using UnityEngine;

public class SO_ReduceCDByCombo : SkillOutcome
{
	private readonly int _numReduced;
	private bool _lastWave;
	private bool _lastEnemyFullCharge;
	private int _comboCount;

	public SO_ReduceCDByCombo(bool lastWave = false, bool lastEnemyFullCharge = false)
	{
		_lastWave = lastWave;
		_lastEnemyFullCharge = lastEnemyFullCharge;
        
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.startMoveGemEvent += DropGem;
	}

	protected override void _Activate ()
	{
		// ReduceCD runs once per enemy that is waiting to die and can die, so two such enemies
		// apply it twice.
		foreach (EnemyInstance ene in Labyrinth.BattleZoneEnemy)
		{
			if (ene.waitingToDie && !ene.cannotDie)
				ReduceCD();
		}
	}

	protected override void _DeActivate ()
	{
		SkillInstance.startDropGemEvent -= DropGem;
	}
    
	void ReduceCD()
	{
		// With lastEnemyFullCharge, a battle zone holding exactly one enemy zeros the cooldown
		// instead of reducing it by the combo count.
		if (_lastEnemyFullCharge &&	Labyrinth.BattleZoneEnemy.Count == 1)
			_caster.MakeCDZeroWithEffect();
		else
			_caster.ReduceCD(_comboCount, true, false, -1);
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		_comboCount ++;
	}
    
	void DropGem()
	{
		_comboCount = 0;
	}

	/// <summary>
	/// Only last-wave instances write to the save array; Save and Load must run in the same order
	/// so the shared counter lines up.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		if (!_lastWave)
			return;
        
		saveArray[saveArrayCounter ++] = _comboCount;
	}
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		if (!_lastWave)
			return;
        
		_comboCount = saveArray[saveArrayCounter ++];
	}
}
