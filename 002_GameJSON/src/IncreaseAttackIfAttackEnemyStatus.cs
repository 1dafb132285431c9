/*
 * Status placed on enemies that builds up an attack multiplier for chosen player monsters. Each
 * instance counts hits on its own enemy. At the end of a round in which the player moved, it adds
 * count × _attackRate to a static rate shared by all instances. On the next player attack, the
 * first instance to run multiplies each chosen monster's aim power by that rate, clamped to base
 * and max. A static flag makes the other instances skip, so the buff applies once per turn.
 */
using OBDEZA;
using System;
using UnityEngine;

public class IncreaseAttackIfAttackEnemyStatus : EnemyStatus {
	private int _currentAttackedNum = 0;

	private MFloatParam _e_baseAttackRate = new MFloatParam();
    private float _baseAttackRate { get { return _e_baseAttackRate.Value; } set { _e_baseAttackRate.Value = value; } }

	private MFloatParam _e_attackRate = new MFloatParam();
    private float _attackRate { get { return _e_attackRate.Value; } set { _e_attackRate.Value = value; } }
				  
	private MFloatParam _e_maxAttackRate = new MFloatParam();
	private float _maxAttackRate { get { return _e_maxAttackRate.Value; } set { _e_maxAttackRate.Value = value; } }

	private readonly PlayerMonsterGetType _type;
	private int[] _args;

	/// <summary>
	/// Shared by every instance. Each constructor call resets it to the base rate, and each
	/// instance's round-end handler adds its own hits.
	/// </summary>
	private static float _currentAttackRate = 0f;
	private static bool _buffedThisTurn = false;

	private EnemyInstance _enemyInstance;

	public IncreaseAttackIfAttackEnemyStatus(PlayerMonsterInstance playerMonsterInstance, int id, int[] grouping, PlayerMonsterGetType type, int[] args, float baseAttackRate, float attaceRate, float maxAttackRate) {
		this._type = type;
		this._args = args;

		this._playerMonsterInstance = playerMonsterInstance;
		this.id = id;
		this.grouping = grouping;
		this._baseAttackRate = baseAttackRate;
		this._attackRate = attaceRate;
		this._maxAttackRate = maxAttackRate;
		_currentAttackRate = _baseAttackRate;

	}

	/// <summary>
	/// Reads in Save's order after tag 119; rates were stored × 10000 and truncated.
	/// </summary>
	public IncreaseAttackIfAttackEnemyStatus(int[] saveArray, ref int saveArrayCounter) {
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		id = saveArray[saveArrayCounter++];
		_currentAttackRate = (float)saveArray[saveArrayCounter++] / 10000f;
		_baseAttackRate = (float)saveArray[saveArrayCounter++] / 10000f;
		_maxAttackRate = (float)saveArray[saveArrayCounter++] / 10000f;
		_attackRate = (float)saveArray[saveArrayCounter++] / 10000f;
	}

	public override void Activate (EnemyInstance enemyInstance) {
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		// Large count so the status lasts until DeActivate is called.
		turnLeft = 9999999;
		iconIndex = IconIndex.ICON008;
		
		_enemyInstance = enemyInstance;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		SkillInstance.extraAttackEvent += ExtraAttackFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		_buffedThisTurn = false;
	}

	/// <summary>
	/// Counts only in rounds where the player moved. With base 1.0, rate 0.1, three hits on one
	/// enemy and two on another, the shared rate rises from 1.0 to 1.5.
	/// </summary>
	private void EndWholeRoundFunc() {
		if (Puzzle.protectedData.haveMoved) {
			_currentAttackRate = _currentAttackRate + (_currentAttackedNum * _attackRate);
			_currentAttackedNum = 0;
			_buffedThisTurn = false;
			// The face hint appears once the unclamped rate reaches the cap;
			// PerformPlayerAttackFunc hides it again.
			if (_currentAttackRate >= _maxAttackRate) {
				SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
			}
		}
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType) {
		// Only non-test hits of attack type 4 on this instance's enemy count; extra attacks are
		// counted in ExtraAttackFunc.
		if (!isTesting && _enemyInstance == enemyInstance && attackType == 4) {
			_currentAttackedNum++;
		}
	}

	private void ExtraAttackFunc(EnemyInstance enemyInstance, ref float aimPower, ref float damagePower, int element) {
		if (_enemyInstance == enemyInstance) {
			_currentAttackedNum++;
		}
	}

	/// <summary>
	/// Every instance runs this on each player attack, but only the first one since the last round
	/// end applies the buff. Only monsters that are attacking, with aim power above 0.1, are
	/// multiplied.
	/// </summary>
	private void PerformPlayerAttackFunc(){
		PlayerMonsterInstance[] playerMonsterInstanceArray = SkillInstance.GetPlayerMonstersByType(_type, _args, _playerMonsterInstance);
		
		if(!_buffedThisTurn){
			_buffedThisTurn = true;
			
			for(int i = 0; i < playerMonsterInstanceArray.Length; i++){
				if(playerMonsterInstanceArray[i].mData.mAimPower > .1f) {
					// The clamp keeps the multiplier within base and max, even after restore or
					// heavy stacking.
					float attackRateThisTime = UnityEngine.Mathf.Clamp(_currentAttackRate, _baseAttackRate, _maxAttackRate);
					
					playerMonsterInstanceArray[i].mData.mAimPower *= attackRateThisTime;
					
					playerMonsterInstanceArray[i].JumpDigital();
					Labyrinth.delayPlayerAttack = true;

					if(_playerMonsterInstance != null){
						AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
						_playerMonsterInstance.UsePassiveSkill();
					}
				}
			}
		}

		// These steps run in every instance, whether or not it applied the buff.
		SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
		RestoreGameplay.SaveGame(false);
	}

	/// <summary>
	/// The face hint is kept while another living enemy still has this status.
	/// </summary>
	public override void DeActivate () {
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.extraAttackEvent -= ExtraAttackFunc;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
			if (Labyrinth.BattleZoneEnemy[i] != _enemyInstance && !Labyrinth.BattleZoneEnemy[i].isDead) {
				Status statusTemp = Labyrinth.BattleZoneEnemy[i].GetStatus(typeof(IncreaseAttackIfAttackEnemyStatus));
				if (statusTemp != null) {
					return;
				}
			}
		}
		SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
	}

	public override EnemyStatus New () {
		return new IncreaseAttackIfAttackEnemyStatus(_playerMonsterInstance, id, grouping, _type, _args, _baseAttackRate, _attackRate, _maxAttackRate);
	}

	/// <summary>
	/// Rounds to one decimal for display, so a clamped 1.47 gives 1.5.
	/// </summary>
	public float GetAttackRate() {
		return (float)Math.Round((double)UnityEngine.Mathf.Clamp(_currentAttackRate, _baseAttackRate, _maxAttackRate), 1);
	}

	/// <summary>
	/// Writes tag 119, then the rates × 10000 truncated, so 1.23456 saves as 12345.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 119;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)(_currentAttackRate * 10000);
		saveArray[saveArrayCounter++] = (int)(_baseAttackRate * 10000);
		saveArray[saveArrayCounter++] = (int)(_maxAttackRate * 10000);
		saveArray[saveArrayCounter++] = (int)(_attackRate * 10000);
	}
}
