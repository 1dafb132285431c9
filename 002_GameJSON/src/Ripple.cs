/*
 * Ripple is a player active skill; its Activate adds a RippleStatus to SkillInstance.lab. While
 * active, RippleStatus listens to SkillInstance.getHurtDamageEvent and counts qualifying hits and
 * summed damage per attacker team. When a team's count reaches the number of battle-zone enemies,
 * it spawns impulse effects and schedules extra hits on visible enemies. The counters are static
 * lists shared by every instance and are reset each enemy round. Save writes a tag of 9 followed
 * by the four values the array constructor reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Ripple : PlayerStatusActiveSkill
{
	private float damageMultiPlier;
	public SkillOutcome _skillOutcome;

	public Ripple(int numOfTurn, int id, float damageMultiPlier, SkillOutcome skillOutcome = null, int[] grouping = null)
	{
		_skillOutcome = skillOutcome;
		// A null grouping falls back to {5}.
		_grouping = grouping ?? new[] { 5 };
		_numOfTurn = numOfTurn;
		_id = id;
		this.damageMultiPlier = damageMultiPlier;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		SkillInstance.lab.AddStatus(new RippleStatus(playerMonster, _numOfTurn,_id, damageMultiPlier, _skillOutcome));			
	}
}
public class RippleStatus : PlayerStatus
{
	/// <summary>
	/// oAttack and totalDamage are indexed by attacker team; oDamage is indexed by the enemy's
	/// position in BattleZoneEnemy.
	/// </summary>
	private static List<int> oAttack = new List<int>();
	private static List<float> totalDamage = new List<float>(),
		                        oDamage = new List<float>();	
	private GameObject Impulse_Preb = Resources.Load("ImpulseGroup") as GameObject;
	private EnemyInstance _enemyInstance;
	private float damageMultiPlier;
	private SkillOutcome _skillOutcome;

	public RippleStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, float damageMultiPlier , SkillOutcome skillOutcome = null) 
	{
		_skillOutcome = skillOutcome;
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		this.damageMultiPlier = damageMultiPlier;
		grouping = new[] { 5 };
	}
	
	/// <summary>
	/// Reads fields in the same order Save writes them after its tag. The multiplier was stored as
	/// whole tenths, so 1.55 comes back as 1.5. The outcome is taken from the skill definition for
	/// this id and stays null if that skill is not a Ripple.
	/// </summary>
	public RippleStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		damageMultiPlier = saveArray[saveArrayCounter++] / 10f;
		ActiveSkill skill = ActiveSkill.SkillInit(id);
		Ripple ripple = skill as Ripple;
		if(ripple != null) _skillOutcome = ripple._skillOutcome;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON009;
		grouping = new[] { 5 };
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.explodeGem), true,false);
		SkillInstance.getHurtDamageEvent += DamagePhease;
		// Appends seven zeros to each shared list so indices 0–6 exist before any hit is counted.
		for(int i=0;i<7;i++) 
		{
			oAttack.Add(0);
			totalDamage.Add(0);
			oDamage.Add(0);
		}
		if(_skillOutcome != null) _skillOutcome.Activate(null, null);
	}

	public override void DeActivate()
	{
		if(_skillOutcome != null) _skillOutcome.DeActivate();
		SkillInstance.getHurtDamageEvent -= DamagePhease;
	}

	/// <summary>
	/// Only hits where AttackType.IsAttackType(4, attackType) holds are counted. Once a team's
	/// count equals the enemy count, its later hits are ignored until the round reset.
	/// </summary>
	public void DamagePhease(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		if(attacker!=null && AttackType.IsAttackType(4, attackType))
		{
			if(oAttack[attacker._team] < Labyrinth.BattleZoneEnemy.Count)
		   {
			// On a full charge, each hit counts once and is recorded for its enemy, so the burst
			// fires only after every enemy has been hit. Otherwise, the first hit pushes the count
			// straight to the enemy count, so the burst fires at once.
			if(Labyrinth.protectedData.fullCharge[element]|| attacker.isAlwaysFullAttack)
			{
				oAttack[attacker._team]++;
				totalDamage[attacker._team] += damage;
				oDamage[Labyrinth.BattleZoneEnemy.IndexOf(enemyInstance)] = damage;
			}
			else
			{
				oAttack[attacker._team] = Labyrinth.BattleZoneEnemy.Count;
				totalDamage[attacker._team] += damage;
				_enemyInstance = enemyInstance;
			}

			if(oAttack[attacker._team] == Labyrinth.BattleZoneEnemy.Count)
			{
				for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
				{
					if (Labyrinth.BattleZoneEnemy[i].hided == false)
					{
						if(Labyrinth.protectedData.fullCharge[element]|| attacker.isAlwaysFullAttack)
						{
							GameObject tmpGo = Object.Instantiate(Impulse_Preb, 
							                                      Labyrinth.BattleZoneEnemy[i].effectPos, 
							                                      Quaternion.Euler(new Vector3(Labyrinth.BattleZoneEnemy[i].monsterFaceT.eulerAngles.x + 70f,
							                                                                   Labyrinth.BattleZoneEnemy[i].monsterFaceT.eulerAngles.y, 
							                                                                   Labyrinth.BattleZoneEnemy[i].monsterFaceT.eulerAngles.z)));
							tmpGo.GetComponent<ImpulseGropSetting>().Init();			
							Object.Destroy(tmpGo, 0.33f);
						}
						else
						{
							if (_enemyInstance == Labyrinth.BattleZoneEnemy[i]) {
								GameObject tmpGo = Object.Instantiate(Impulse_Preb, 
								                                      Labyrinth.BattleZoneEnemy[i].effectPos, 
								                                      Quaternion.Euler(new Vector3(Labyrinth.BattleZoneEnemy[i].monsterFaceT.eulerAngles.x + 70f,
								                                                                   Labyrinth.BattleZoneEnemy[i].monsterFaceT.eulerAngles.y, 
								                                                                   Labyrinth.BattleZoneEnemy[i].monsterFaceT.eulerAngles.z)));
								tmpGo.GetComponent<ImpulseGropSetting>().Init ();
								Object.Destroy (tmpGo, 0.33f);
							}
						}

						if(Labyrinth.protectedData.fullCharge[element]|| attacker.isAlwaysFullAttack)
						{
							if(Labyrinth.BattleZoneEnemy.Count != 1)
							{
								// Each enemy gets the team's total minus its own hit. For hits of
								// 100, 120 and 80, enemy 0 gets 200 × multiplier, enemy 1 gets 180
								// and enemy 2 gets 220. No extra hit is made when only one enemy
								// is in the zone.
								CoroutineControl.instance.StartCoroutine(ExtendAttack(attacker, totalDamage[attacker._team] - oDamage[i], element, Labyrinth.BattleZoneEnemy[i]));   
							}
						}
						else
						{
							// Without a full charge, the enemy that was hit gets no extra hit;
							// every other visible enemy takes the team's running total.
							if(enemyInstance != Labyrinth.BattleZoneEnemy[i])
								CoroutineControl.instance.StartCoroutine(ExtendAttack(attacker, totalDamage[attacker._team], element, Labyrinth.BattleZoneEnemy[i]));  
						}
					}
				}
			}
			}
		}
	}

	/// <summary>
	/// The delay of 0.15 s follows the impulse effect. If damage × multiplier is at most 1, damage
	/// is set to 1 / multiplier so the dealt amount is exactly 1. For example, with multiplier 0.5
	/// and damage 1, damage becomes 2 and 1 is dealt.
	/// </summary>
	IEnumerator ExtendAttack(PlayerMonsterInstance attacker, float damage, int element, EnemyInstance enemyInstance)
	{
		yield return new WaitForSeconds(0.15f);
		if(damage*damageMultiPlier <= 1) damage = 1/damageMultiPlier;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect),true,false);
		Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(damage*damageMultiPlier, 0, attacker, false, null, false, true), enemyInstance);
	}
	public override void FunctionCalledEachEnemyRound(ref float delayTime)
	{
		// Only team counts and totals are cleared; oDamage entries are overwritten by the next
		// full-charge hits.
		for(int j=0; j<7;j++)
		{
			oAttack[j] = 0;
			totalDamage[j] = 0;
		}
	}
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 9;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		// The multiplier is truncated to whole tenths, matching the division by 10 in the loading
		// constructor.
		saveArray[saveArrayCounter++] = (int)(damageMultiPlier*10);
	}
}
