/// <summary>
/// While subscribed, multiplies damage from any non-null attacker by _damagePercent during a puzzle
/// round once the displayed combo count reaches _comboNum. DeActivate unsubscribes.
/// </summary>
public class IncreaseLeaderAttackWhenHighComboPS : PartySkill {
	OBDEZA.MIntParam _e_comboNum               = new OBDEZA.MIntParam();
	OBDEZA.MFloatParam _e_damagePercent        = new OBDEZA.MFloatParam();
	
	int _comboNum
	{
		get{
			return _e_comboNum.Value;
		}
		set{
			_e_comboNum.Value = value;
		}
	}
	
	float _damagePercent
	{
		get{
			return _e_damagePercent.Value;
		}
		set{
			_e_damagePercent.Value = value;
		}
	}

	public IncreaseLeaderAttackWhenHighComboPS(int comboNum, float damagePercent) {
		_comboNum = comboNum;
		_damagePercent = damagePercent;
	}

	protected override void _Activate() {
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
	}
	
	public override void DeActivate() {
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
	}
	
	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, 
	                            ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, 
	                            int attackType = -1) {
		// Damage with a null attacker is left unchanged. For example, comboNum 7 and 2.0 turn 500
		// into 1000 at 7 or more combos, but not at 6.
		if (attacker != null) {
			if (Puzzle.duringPuzzleRound && Puzzle.protectedData.comboTextDisplayNum >= _comboNum) {
				damage *= _damagePercent;
			}
		}
	}
}
