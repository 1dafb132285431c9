/*
 * Multiplies the damage of eat-gem attacks by a stored factor while the status is active. Activate
 * hooks AttackToEnemyDamageFunc into the shared enemy-damage event and DeActivate unhooks it, so
 * each Activate needs exactly one matching DeActivate. Save and the array constructor share one
 * integer layout.
 */
using UnityEngine;

public class AddEatGemAttackStatus : PlayerStatus
{
	private float damagePercent;
	
	
	public AddEatGemAttackStatus(PlayerMonsterInstance playerMonsterInstance, float damagePercent, int numOfTurn, int id)
	{
		_playerMonsterInstance = playerMonsterInstance;
		this.damagePercent = damagePercent;
		turnLeft = numOfTurn;
		this.id = id;
	}
	
	/// <summary>
	/// Reads the four values Save writes after its type code, in the same order; the factor comes
	/// back from hundredths, so a saved 150 becomes 1.5.
	/// </summary>
	public AddEatGemAttackStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		damagePercent = saveArray[saveArrayCounter++] / 100f;
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate ()
	{
		iconIndex = IconIndex.ICON027;
		grouping = new int[]{GroupingIndex.CHANGE_EAT_GEM_ATTACK};
		SkillInstance.alterToEnemyDamageEvent += AttackToEnemyDamageFunc;
	}
	
	private void AttackToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance,
	                                   ref bool ignoreElement, bool isTesting, int attackType)
	{
		if(attacker != null && AttackType.IsAttackType (AttackType.EAT_GEM_ATTACK, attackType))
		{
			// Example: an eat-gem hit of 200 damage with a factor of 1.5 becomes 300.
			damage = damage * damagePercent;
		}
	}
	
	public override void DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AttackToEnemyDamageFunc;
	}
	
	public override void FunctionCalledEachEnemyRound(ref float delayTime)
	{

	}
	

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int)StatusEnum.CHANGE_EAT_GEM_ATTACK;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		// Stored as hundredths, so only two decimals survive a save: 0.333 is written as 33 and
		// reloads as 0.33.
		saveArray[saveArrayCounter++] = Mathf.RoundToInt(damagePercent * 100f);
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
