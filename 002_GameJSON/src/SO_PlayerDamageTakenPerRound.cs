/*
 * At the start of each enemy round while active, takes a share of the player's current HP, so 800
 * HP at rate 0.1 loses 80.
 */
using UnityEngine;

public class SO_PlayerDamageTakenPerRound : SkillOutcome
{
	float _rate;
	
	public SO_PlayerDamageTakenPerRound(float rate)
	{
		_rate = rate;
	}
	
	protected override void _Activate()
	{
		SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyRoundFunc;
	}
	
	protected override void _DeActivate()
	{
		SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
	}
	
	private void StartProcessEnemyRoundFunc()
	{
		Labyrinth.instance.MinusPlayerHP (-PlayerData.mCurrentHP*_rate,false);
	}
}
