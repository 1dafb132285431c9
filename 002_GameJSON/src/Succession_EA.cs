/*
 * Makes this enemy take on the wave stats of other battle-zone enemies as they fall. _Activate
 * records the enemies present. After each whole round in which the player moved, the list is
 * compared with the enemies still alive or shown. Each lost enemy's HP, defence and attack are
 * added to this one, its HP is refilled, and a short soul effect plays. Save and Load keep the
 * added totals and the list, so the stats can be applied again after loading.
 */
using System.Collections;
using UnityEngine;

public class Succession_EA : NewEnemyAttribute
{
	public Succession_EA()
	{
	}

	private float oriHP;

	private float oriDefence;

	private float oriAttack;

	private int[] stillAliveEnemyiesLastRound;

	private int addedAttack;

	private int addedDefence;

	private int addedHP;

	private GameObject soulEffectGO;

	private GameObject soulPrefab;

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON088);
		soulPrefab = Resources.Load("KillEnemyByOrder/SoulEffect") as GameObject;
		// The first list holds each battle-zone enemy's monsterIndex; later rounds compare counts
		// against its length.
		stillAliveEnemyiesLastRound = new int[Labyrinth.BattleZoneEnemy.Count];
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			stillAliveEnemyiesLastRound[i] = Labyrinth.BattleZoneEnemy[i].mData.monsterIndex;
		}

		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		soulPrefab = null;
	}

	private void EndWholeRoundFunc()
	{
		// Rounds where the player made no move are skipped.
		if (!Puzzle.protectedData.haveMoved)
		{
			return;
		}

		if (this._enemyInstance.waitingToDie)
		{
			this._enemyInstance.Die();
			return;
		}

		int[] indexArray = Labyrinth.GetEnemyNotDeadOrHidedIndex();
		// Equal counts mean no enemy fell since the last check, so nothing is absorbed.
		if (indexArray.Length == stillAliveEnemyiesLastRound.Length)
		{
			return;
		}

		// When no enemy is left alive or shown, every battle-zone enemy is killed, this one
		// included.
		if (indexArray.Length == 0)
		{
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				Labyrinth.BattleZoneEnemy[i].Die();
			}

			return;
		}

		// Each entry of differArray indexes currentWave.enemies. A fallen enemy with HP 1000,
		// defence 20 and attack 50 raises max HP by 1000, refills current HP to the new max and
		// adds 20 defence and 50 attack under this source.
		int[] differArray = ArrayLib.Substract(stillAliveEnemyiesLastRound, indexArray);
		for (int i = 0; i < differArray.Length; i++)
		{
			_enemyInstance.mData.mMaxHP += Game.runtimeData.currentWave.enemies[differArray[i]].HP;
			_enemyInstance.mData.mCurrentHP = _enemyInstance.mData.mMaxHP;
			_enemyInstance.mData.mDefenceManager.Add(Game.runtimeData.currentWave.enemies[differArray[i]].defense, this);
			_enemyInstance.mData.mAttackManager.Add(Game.runtimeData.currentWave.enemies[differArray[i]].attack, this);
			addedAttack += Game.runtimeData.currentWave.enemies[differArray[i]].attack;
			addedDefence += Game.runtimeData.currentWave.enemies[differArray[i]].defense;
			addedHP += Game.runtimeData.currentWave.enemies[differArray[i]].HP;
		}

		// The current list replaces the old one so the next round counts only new losses.
		stillAliveEnemyiesLastRound = indexArray;

		this._enemyInstance.predictHP = this._enemyInstance.mData.mCurrentHP + 1f;
		this._enemyInstance.enemyHPBar.ChangeToInstantly(this._enemyInstance.mData.mCurrentHP / this._enemyInstance.mData.mMaxHP);

		InitSoul(_enemyInstance);
		CoroutineControl.instance.StartCoroutine(RemoveSoul());
		GameObject.Destroy(SkillInstance.AddBlock(), 1.0f);
	}

	private void InitSoul(EnemyInstance enemyInstance)
	{
		// Only one soul effect exists at a time; a call made while one still exists changes
		// nothing.
		if (soulEffectGO == null)
		{
			soulEffectGO = (GameObject)GameObject.Instantiate(soulPrefab, enemyInstance.effectPos + new Vector3(0f, 0f, -0.3f), Quaternion.identity);
			Color color = new Color(1f, 1f, 1f, 1f);
			// Elements 1 to 5 tint the particles; any other element keeps them white.
			switch (enemyInstance.GetElement())
			{
				case 1:
					color = new Color(0.7f, 1f, 1f, 1f);
					break;
				case 2:
					color = new Color(1f, 0.8f, 0.45f, 1f);
					break;
				case 3:
					color = new Color(0.575f, 1f, 0.5f, 1f);
					break;
				case 4:
					color = new Color(1f, 1f, 0.5f, 1f);
					break;
				case 5:
					color = new Color(1f, 0.5f, 1f, 1f);
					break;
			}

			ParticleSystem[] particleSystems = soulEffectGO.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem ps in particleSystems)
			{
				ps.startColor = color;
				// Size scales with widthPortion relative to 2.5, so widthPortion 5 doubles it.
				// Nonzero start speeds shift by a quarter of (widthPortion minus 2.5).
				ps.startSize = ps.startSize / 2.5f * enemyInstance.mData.widthPortion;
				if (ps.startSpeed != 0f)
				{
					ps.startSpeed = ps.startSpeed + (enemyInstance.mData.widthPortion - 2.5f) * 0.25f;
				}
			}
		}
	}

	private IEnumerator RemoveSoul()
	{
		// After CoroutineControl.wait1, the animations and particles stop and the object is
		// destroyed a second later, so InitSoul can build a fresh one next time.
		yield return CoroutineControl.wait1;

		if (soulEffectGO != null)
		{
			Animation[] anims = soulEffectGO.GetComponentsInChildren<Animation>();
			foreach (Animation anim in anims)
			{
				anim.Stop();
			}

			ParticleSystem[] particleSystems = soulEffectGO.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem ps in particleSystems)
			{
				ps.Stop();
			}

			GameObject.Destroy(soulEffectGO, 1f);
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The first slot counts the values that follow: three totals, the length slot and the list
		// entries.
		saveArray[saveArrayCounter++] = 4 + stillAliveEnemyiesLastRound.Length;
		saveArray[saveArrayCounter++] = addedAttack;
		saveArray[saveArrayCounter++] = addedDefence;
		saveArray[saveArrayCounter++] = addedHP;

		int count = stillAliveEnemyiesLastRound.Length;
		saveArray[saveArrayCounter++] = count;
		for (int i = 0; i < count; i++)
		{
			saveArray[saveArrayCounter++] = stillAliveEnemyiesLastRound[i];
		}
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray == null)
		{
			return;
		}

		// Values are read from index 0 as attack, defence, HP, count and entries. The totals go
		// back on top of the base stats, but current HP is left alone, so the bar shows current HP
		// over the raised max.
		addedAttack = saveArray[0];
		addedDefence = saveArray[1];
		addedHP = saveArray[2];
		_enemyInstance.mData.mMaxHP += addedHP;
		_enemyInstance.mData.mDefenceManager.Add(addedDefence, this);
		_enemyInstance.mData.mAttackManager.Add(addedAttack, this);
		_enemyInstance.enemyHPBar.ChangeToInstantly(_enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP);
		_enemyInstance.predictHP = _enemyInstance.mData.mCurrentHP + 1f;

		int count = saveArray[3];
		stillAliveEnemyiesLastRound = new int[count];
		for (int i = 0; i < count; i++)
		{
			stillAliveEnemyiesLastRound[i] = saveArray[4 + i];
		}
	}
}
