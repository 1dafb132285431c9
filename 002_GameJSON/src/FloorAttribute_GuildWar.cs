/*
 * Tracks the damage dealt to each enemy of each wave during a guild-war battle and, when gameplay
 * exits, reports it as text together with the wave reached. Activation, fresh or restored, sizes a
 * wave-by-monster table from the floor's waves, marks the floor as not retryable and hooks the
 * hurt and exit events. GetHurtEvent fills the table and ActualExitGameplayEvent reads it through
 * ToConquerModeWaveString. Save and ActivateFromRestore move the table through the shared save
 * array in wave-then-monster order.
 */
using UnityEngine;
using System.Text;

public class FloorAttribute_GuildWar : FloorAttribute
{
	float[][] damgeToEnemies;//DAMAGE IN EACH WAVE, WAVE ORDER -> MONSTER ORDER -> DAMAGE

	public FloorAttribute_GuildWar(int arg)
	{

	}

	public override void Activate()
	{
		ActualActivate();
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		ActualActivate();

		for (int wIdx = 0; wIdx < damgeToEnemies.Length; wIdx++)
		{
			for (int eIdx = 0; eIdx < damgeToEnemies[wIdx].Length; eIdx++)
			{
				// ActualActivate has just reallocated the table, so entries are overwritten in the
				// order Save wrote them; the restored values are whole numbers because Save rounds
				// up.
				damgeToEnemies[wIdx][eIdx] = saveArray[saveArrayCounter++];
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter) //record monster exstra info
	{
		for (int wIdx = 0; wIdx < damgeToEnemies.Length; wIdx++)
		{
			for (int eIdx = 0; eIdx < damgeToEnemies[wIdx].Length; eIdx++)
			{
				saveArray[saveArrayCounter++] = Mathf.CeilToInt(damgeToEnemies[wIdx][eIdx]);
			}
		}
	}

	void ActualActivate()
	{
		damgeToEnemies = new float[Game.runtimeData.currentFloor.waves.Count][];

		for (int wIdx = 0; wIdx < Game.runtimeData.currentFloor.waves.Count; wIdx++)
		{
			damgeToEnemies[wIdx] = new float[Game.runtimeData.currentFloor.waves[wIdx].enemies.Count];
		}

		FloorAttribute.cannotRetry = true;

		SkillInstance.getHurtDamage2Event += GetHurtEvent;
		SkillInstance.actualExitGameplayEvent += ActualExitGameplayEvent;
	}

	void GetHurtEvent(EnemyInstance enemyInstance, float damage, int element)
	{
		// Damage is added to the slot given by the current wave index and the enemy's
		// monsterIndex.
		damgeToEnemies[RestoreGameplay.protectedData.currentWaveIndex1][enemyInstance.mData.monsterIndex] += (float)damage;
	}

	void ActualExitGameplayEvent()
	{
		bool hmndead = false;
		GuildWarController.GetInstance().waveEnemyInfo = ToConquerModeWaveString(RestoreGameplay.protectedData.currentWaveIndex1, ref hmndead);
		int _battleWave = RestoreGameplay.protectedData.currentWaveIndex1;

		// battleWave stays at the current wave while any of that wave's enemies is still in the
		// battle zone, and moves on otherwise; for example, index 2 gives 2 or 3.
		if (!hmndead)
			_battleWave++;

		GuildWarController.GetInstance().battleWave = _battleWave;
   	}

	/// <summary>
	/// Returns one ','-terminated group per wave, each made of 'hp-damage' pairs separated by '#',
	/// with damage rounded up; for example, an earlier wave with damage 120.4 and 80 gives
	/// "0-121#0-80,". Waves before the given one report hp 0, later waves report the monster's full
	/// HP, and the current wave reports live HP rounded down.
	/// </summary>
	public string ToConquerModeWaveString(int wave, ref bool haveMonsterNotDead)
	{
		StringBuilder sb = new StringBuilder();
		for (int wIdx = 0; wIdx < Game.runtimeData.currentFloor.waves.Count; wIdx++)
		{
			var monsters = Game.runtimeData.currentFloor.waves[wIdx].enemies;
			if (wIdx < wave)
			{
				for (int mIdx = 0; mIdx < monsters.Count; mIdx ++)
				{
					sb.Append("0-");
					sb.Append(Mathf.CeilToInt(damgeToEnemies[wIdx][mIdx]).ToString());
					if (mIdx != monsters.Count - 1)
					{
						sb.Append('#');
					}
				}
				sb.Append(',');
			}
			else if (wIdx > wave)
			{
				for (int mIdx = 0; mIdx < monsters.Count; mIdx ++)
				{
					sb.Append(monsters[mIdx].HP + "-");
					sb.Append(Mathf.CeilToInt(damgeToEnemies[wIdx][mIdx]).ToString());
					if (mIdx != monsters.Count - 1)
					{
						sb.Append('#');
					}
				}
				sb.Append(',');
			}
			else
			{
				int curInstanceMonsterIdx = 0;
				for (int mIdx = 0; mIdx < monsters.Count; mIdx++)
				{
					var hasCurrentWave = false;
					// Live enemies are matched by monsterIndex. The search start advances by one
					// after each match, and a monster with no match is written with 0 hp.
					for (int curInstanceMIdx = curInstanceMonsterIdx; curInstanceMIdx < Labyrinth.BattleZoneEnemy.Count; curInstanceMIdx ++)
					{
						if (Labyrinth.BattleZoneEnemy[curInstanceMIdx].mData.monsterIndex == mIdx)
						{
							int eHp = Mathf.FloorToInt(Labyrinth.BattleZoneEnemy[curInstanceMIdx].mData.mCurrentHP);
							sb.Append(eHp + "-");
							sb.Append(Mathf.CeilToInt(damgeToEnemies[wIdx][mIdx]).ToString());
							if (mIdx != monsters.Count - 1)
							{
								sb.Append('#');
							}
							curInstanceMonsterIdx++;
							hasCurrentWave = true;
							haveMonsterNotDead = true;
							break;
						}
					}
					if (!hasCurrentWave)
					{
						sb.Append("0-");
						sb.Append(Mathf.CeilToInt(damgeToEnemies[wIdx][mIdx]).ToString());
						if (mIdx != monsters.Count - 1)
						{
							sb.Append('#');
						}
					}
				}
				sb.Append(',');
			}
		}
		return sb.ToString();
	}
}
