/*
 * Pre-emptive enemy attribute that makes its enemy strike once on entering battle, shown by a
 * spinning particle effect in the enemy's element colour. An optional skill outcome is activated
 * the first time the enemy's separate attack event fires, and the game is saved at that point.
 * Save and Load keep the attack flag plus the outcome's own data, and on Load the outcome is
 * reapplied if the attack had already happened.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveStrike_OutComeAfterHit : PreEmptive_EA {
	GameObject effect_prefab = Resources.Load("BossResources/PreemptiveStrikePS") as GameObject;
	ParticleSystem effectPS;
	Transform effectT;
	Vector3 oriEffectPos;
	readonly float _damage;
	readonly float _settedDamage;
	readonly bool _usePlayerHpPercentage;
	int _attackTime;

	SkillOutcome _skillOutcomeAfterHit;
	
	public PreEmptiveStrike_OutComeAfterHit(float damage = 1f, int attackTime = 1, float settedDamage = 0f, bool usePlayerHpPercentage = false, SkillOutcome skillOutcomeAfterHit = null) {
		_damage = damage;
		_settedDamage = settedDamage;
		_usePlayerHpPercentage = usePlayerHpPercentage;
		_attackTime = attackTime;

		_skillOutcomeAfterHit = skillOutcomeAfterHit;
	}

	protected override void SecondActivate(EnemyInstance enemyInstance) {
		enemyInstance.DisplayBossIcon(IconIndex.ICON084);
	}

	protected override void EnterBattleZoneFunction() {
		Labyrinth.instance.preEmptiveStrikeEnemy.Add(_enemyInstance);
		if (_attackTime <= 1) {
			_attackTime = 1;
		}
	CoroutineControl.instance.StartCoroutine(EnemyAttack(0.1f));
		// Only hooks the outcome trigger when gameState is 0; otherwise the outcome is not
		// activated by this path.
		if (RestoreGameplay.gameState == 0) {
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
		}
	}
	
	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack) {
		if (enemyInstance == _enemyInstance) {
			if (_skillOutcomeAfterHit != null) {
				_skillOutcomeAfterHit.Activate(null, _enemyInstance);
				RestoreGameplay.SaveGame();
			}
			// Unsubscribing here makes the outcome fire at most once per battle entry.
			SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
		}
	}
	IEnumerator EnemyAttack(float waitTime) {
		// Holds off while the boss-kill HP bar effect is still playing.
		while (Labyrinth.instance.KillBossHPBarEffectPlaying) {
			yield return new WaitForSeconds(Time.deltaTime);
		}
		effectPS = (Instantiate(effect_prefab) as GameObject).GetComponent<ParticleSystem>();
		effectPS.startColor = Element.ELEMENTCOLOR[_enemyInstance.mData.mElement];
		GUI3DLib.changeDepth(4.5f);
		effectT = GUI3DLib.addGO(_enemyInstance.centerX, _enemyInstance.centerY, effectPS.transform);
		oriEffectPos = effectT.position;
		UpdateControl.myEvent += UpdateRotation;

		yield return CoroutineControl.wait1;
		Destroy(effectT.gameObject);
		UpdateControl.myEvent -= UpdateRotation;
		if (RestoreGameplay.gameState == 0) {
			// With the HP option, for example, HP 400, _damage 0.5 and _settedDamage 20 give 220.
			// Otherwise, an attack of 100 with _damage 1.5 gives 150. A _damage of exactly 1 uses
			// the default attack and ignores _settedDamage.
			if (_usePlayerHpPercentage) {
				Labyrinth.instance.EnemyStartAttack(_enemyInstance, PlayerData.mCurrentHP * _damage + _settedDamage);
			}
			else {
				if (_damage == 1f) {
					Labyrinth.instance.EnemyStartAttack(_enemyInstance);
				}
				else {
					Labyrinth.instance.EnemyStartAttack(_enemyInstance, _enemyInstance.mData.mAttack * _damage + _settedDamage);
				}
			}
		}

		yield return new WaitForSeconds(0.5f);
		Labyrinth.playerDamageDisplayHandler.EndAllDamage();
		if (Labyrinth.IsAllEnemyDead()) {
			GUILibObject.DisableGUIButton();
		}
		ReturnControlToPlayer();
	}

	void UpdateRotation() {
		effectT.RotateAround(oriEffectPos, Vector3.forward, 360f*Time.deltaTime);
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		// Reserves a slot for the element's length, then fills it with the count of entries
		// written after it; for example, the flag plus 3 outcome entries gives 4.
		var elementStart = saveArrayCounter++;

		var current = saveArrayCounter;
		saveArray[saveArrayCounter++] = alreadyAttacked;
		
		if (_skillOutcomeAfterHit != null) {
			_skillOutcomeAfterHit.Save(saveArray, ref saveArrayCounter);
		}

		saveArray[elementStart] = saveArrayCounter - current;
	}

	public override void Load(int[] saveArray) {
		base.Load(saveArray);
		
		if (_skillOutcomeAfterHit != null &&
		    alreadyAttacked > 0) {
			// Outcome data is read from index 1 of the given array onward.
			var currentLoadCounter = 1;
			if (_skillOutcomeAfterHit is SO_EnemyAttribute) {
				_skillOutcomeAfterHit.Activate(null, _enemyInstance);
			}
			_skillOutcomeAfterHit.Load(saveArray, ref currentLoadCounter);
		}
	}
	
	protected override void SecondDeActivate() {
		if (_skillOutcomeAfterHit != null) {
			_skillOutcomeAfterHit.ForceDeActivate();
		}
	}
}
