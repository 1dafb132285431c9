/*
 * Two enemy attributes make the damage an enemy takes depend on how close the player's combo count
 * in a round comes to a randomly drawn goal count. EmptyEnemyAttribute does nothing.
 * ActualActivate runs from Load, or from _Activate for a new enemy. It subscribes the handlers to
 * SkillInstance events and builds a ring of stone pictures with particle effects, one per goal
 * combo. During play, EatComboEvent counts combos and dims stones, EnemyDamage scales hits by the
 * distance from the goal, and EnemyAttack adds or cancels enemy attacks. The round-end handlers
 * draw the next goal. The ring is animated by swapping appear, idle and disappear handlers on
 * UpdateControl.myEvent, and the disappear phase is where a pending goal becomes the active one.
 * DamageWithFixedComboV2A keeps the stones hidden until the player first moves gems in a round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random=UnityEngine.Random;
using UnityEngine.UI;

/// <summary>
/// An attribute with no behaviour: activating and deactivating it change nothing.
/// </summary>
public class EmptyEnemyAttribute : NewEnemyAttribute
{
	public EmptyEnemyAttribute() {}
	protected override void _Activate() {}
	protected override void _DeActivate() {}
}


public class DamageWithFixedComboA : NewEnemyAttribute {

	
	/// <summary>
	/// Counts combos eaten in the current round, held through OBDEZA.MIntParam and read and written
	/// only through the _comboAte property below. It is reset to 0 at each counted round end.
	/// </summary>
	private OBDEZA.MIntParam __comboAte = new OBDEZA.MIntParam (0);
	private int _comboAte {
		get {
			return __comboAte.Value;
		}
	
		set {
			__comboAte.Value = value;
		}
	}

	private readonly bool _isLv2;
		
	/// <summary>
	/// Two materials share one texture: the 0.6 alpha material marks stones still to be earned, and
	/// the 0.2 alpha one marks stones already eaten.
	/// </summary>
	private Material ruinMaterial;
	private Material ruinMaterial20;
	private int _minGoalCombo;
	private int _maxGoalCombo;
	private int _goalCombo;
	/// <summary>
	/// The goal drawn at round end waits here until UpdateDisappear copies it into _goalCombo. This
	/// value, not _goalCombo, is what Save writes.
	/// </summary>
	private int _newGoalCombo;
	private readonly float _goalMinus2ComboDamagePercent;
	private readonly float _goalMinus1ComboDamagePercent;
	private readonly float _goalComboDamagePercent;
	private readonly float _goalPlus1ComboDamagePercent;
	private readonly float _goalPlus2ComboDamagePercent;
	private Transform[] ruinStonesT;
	private GameObject[] ruinStonesGO;
	private Renderer[] ruinStonesR;
	private Transform ruinStoneParent;
	private GameObject particleEffectGO;
	/// <summary>
	/// Stays true from a round end until eventCalledBeforeNewGemMoveDown fires. When
	/// _countDropCombo is false, only combos counted while it is true advance the count.
	/// </summary>
	private bool _duringFirstDetect = true;
	private readonly bool _countDropCombo;
	private bool _goalAchieved;
	
	public DamageWithFixedComboA (int minGoalCombo, int maxGoalCombo, float goalMinus2ComboDamagePercent, float goalMinus1ComboDamagePercent, float goalComboDamagePercent, float goalPlus1ComboDamagePercent, float goalPlus2comboDamagePercent, bool isLv2 = false, bool countDropCombo = true) {
		_minGoalCombo = minGoalCombo;
		// Stored one above the given maximum. It is the upper argument to RandLib.Range and the
		// size of the stone arrays, so every goal up to maxGoalCombo has a stone at indices
		// 0..maxGoalCombo.
		_maxGoalCombo = maxGoalCombo + 1;
		_goalMinus2ComboDamagePercent = goalMinus2ComboDamagePercent;
		_goalMinus1ComboDamagePercent = goalMinus1ComboDamagePercent;
		_goalComboDamagePercent = goalComboDamagePercent;
		_goalPlus1ComboDamagePercent = goalPlus1ComboDamagePercent;
		_goalPlus2ComboDamagePercent = goalPlus2comboDamagePercent;
		_isLv2 = isLv2;
		_countDropCombo = countDropCombo;
	}

	public bool GoalAchieved () {
		return _goalAchieved;
	}

	/// <summary>
	/// Writes a leading 1, then the pending goal, and advances the shared counter by two.
	/// </summary>
	public override void Save (int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = _newGoalCombo;
	}

	/// <summary>
	/// With no saved data, _goalCombo stays at its default 0, so for minGoalCombo 2 the check in
	/// ActualActivate sees 0 &lt; 2 and draws a fresh goal. A saved goal of 4 with minimum 2 passes
	/// that check and is kept unless the enemy is new.
	/// </summary>
	public override void Load (int[] saveArray) {
		
		if (saveArray == null) {
			_newGoalCombo = _minGoalCombo > 0 ? _minGoalCombo : 1;
		} else {
			_newGoalCombo = _goalCombo = saveArray[0];
		}
		ActualActivate ();
		// This one-shot handler rerolls the goal at the first round end after a restore.
		// EndWholeRoundFunc is also subscribed by ActualActivate.
		if (RestoreGameplay.reduceEnemyRound) {
			SkillInstance.endWholeRoundEvent += EndWholeRoundFuncFromRestore;
		}
	}
	
	public void ActualActivate () {
		
		particleEffectGO = Resources.Load("BossComboEffectFire") as GameObject;
		// A new enemy always draws a goal. A restored one keeps its saved goal unless that goal is
		// below the minimum.
		if (RestoreGameplay.useNewEnemy || _goalCombo < _minGoalCombo) {
			_newGoalCombo = _goalCombo = RandLib.Range(_minGoalCombo, _maxGoalCombo);
		}
		if (RestoreGameplay.useNewEnemy) {
			_enemyInstance.mData.mReadyRound = _enemyInstance.mData.mTotalReadyRound = 1;
			_enemyInstance.UpdateRoundDisplay();
		} else {
			_enemyInstance.mData.mTotalReadyRound = 1;
		}
		
		SkillInstance.eatComboEvent += EatComboEvent;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += EnemyDamage;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.separateEnemyAttackEvent += EnemyAttack;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		
		// The ring's centre is placed at half the GUI width, in the second background depth layer.
		ruinStoneParent = new GameObject().transform;
		ruinStoneParent.position = new Vector3(GUILibObject.width / 2f, -0.93f, GUILib.getLayerZPos(GUIDepthLayer.background2));
		
		ruinStonesT = new Transform[_maxGoalCombo];
		ruinStonesGO = new GameObject[_maxGoalCombo];
		ruinStonesR = new Renderer[_maxGoalCombo];
		
		ruinMaterial = new Material(ShaderLib.normalShader);
		if (_isLv2) {
			ruinMaterial.mainTexture = (Texture) Resources.Load("comboBoss/" + 3 + "_T64_RGBA4");
		} else {
			ruinMaterial.mainTexture = (Texture) Resources.Load("comboBoss/" + 3 + "b_T64_RGBA4");
		}
		ruinMaterial.color = new Color(1, 1, 1, 0.6f);
		
		ruinMaterial20 = new Material(ShaderLib.normalShader);
		ruinMaterial20.mainTexture = ruinMaterial.mainTexture;
		ruinMaterial20.color = new Color(1, 1, 1, 0.2f);
		
		// Stones are built for every possible goal, not only the current one, so a later round
		// with a larger goal needs no new objects. Each starts at x 1000 until UpdateAppear places
		// it.
		for (int i = 0; i < _maxGoalCombo; i++) {
			ruinStonesT[i] = GUILib.addPic(0, 0, 0.06f, ruinMaterial, new Float4(0, 0, 1, 1));
			
			GameObject effect = GameObject.Instantiate(particleEffectGO) as GameObject;
			effect.transform.parent = ruinStonesT[i];
			ruinStonesGO[i] = effect;
			
			ruinStonesR[i] = ruinStonesT[i].GetComponent<Renderer>();
			effect.transform.localPosition = new Vector3(0, -0.1f, -0.2f);
			
			ruinStonesT[i].parent = ruinStoneParent;
			ruinStonesT[i].localPosition = new Vector3(1000, 0.75f, 0);
		}
		// Parenting under skillEffectDestoryWhenDeactivateT ties the ring's lifetime to that
		// transform as well as to _DeActivate.
		ruinStoneParent.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

		// Stones beyond the current goal are hidden. For example, with goal 3 and _maxGoalCombo 6,
		// indices 3, 4 and 5 get neither an effect nor a renderer.
		for (int i = _goalCombo; i < _maxGoalCombo; i++) {
			ruinStonesGO[i].SetActive(false);
			ruinStonesR[i].enabled = false;
		}
		
		// distanceFromCenter starts at 0, so the first appearance grows the ring outward from its
		// centre.
		UpdateControl.myEvent += UpdateAppear;
	}

	
	/// <summary>
	/// A restored enemy is activated through Load instead, so this path only covers new enemies.
	/// </summary>
	protected override void _Activate (){
		if (RestoreGameplay.useNewEnemy) {
			ActualActivate ();
		}
	}

	protected override void _DeActivate (){
		SkillInstance.eatComboEvent -= EatComboEvent;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= EnemyDamage;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.endBattleZoneEvent -= DeActivate;
		SkillInstance.exitGameplayEvent -= DeActivate;
		SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFuncFromRestore;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		// Checked because ActualActivate, which creates the parent, may never have run.
		if (ruinStoneParent != null) {
			GameObject.Destroy(ruinStoneParent.gameObject);
		}
		UpdateControl.myEvent -= UpdateDisappear;
		UpdateControl.myEvent -= UpdateAppear;
		UpdateControl.myEvent -= MyUpdate;
	}

	void EnemyAttack (EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack) {
		// Hitting the goal exactly cancels this enemy's attack.
		if (enemyInstance == _enemyInstance && _comboAte == _goalCombo) {
			enemyStillPerformAttack = false;
			return;
		}
		// Extra attacks are one less than the miss, with the miss capped at the goal. With goal 4
		// and 1 combo the miss is 3, giving 2 extra attacks and 0.4 s more separation. With 10
		// combos the miss is 6, capped to 4, giving 3 extra. Missing by one gives 0 extra, so the
		// enemy attacks normally.
		int numAdditionalAttack = Mathf.Abs(_goalCombo - _comboAte);
		if (numAdditionalAttack > _goalCombo) {
			numAdditionalAttack = _goalCombo;
		}
		numAdditionalAttack--;
		if (enemyInstance == _enemyInstance && numAdditionalAttack != 0) {
			additionalSeparateTime += 0.2f * numAdditionalAttack;
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(numAdditionalAttack));
			return;
		}
	}

	/// <summary>
	/// Waits 0.2 s before each extra attack, matching the time added in EnemyAttack. An enemy that
	/// is dead, dying or hidden is skipped, but the loop still runs to the end.
	/// </summary>
	private IEnumerator StartAdditionalEnemyAttack (int comboDifference) {
		for (int i = 0; i < comboDifference; i++) {
			yield return new WaitForSeconds(0.2f);
			if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided) {
				Labyrinth.instance.EnemyStartAttack(_enemyInstance);
			}
		}
	}
	
	/// <summary>
	/// Idle phase: the ring turns at 30 degrees per second. Each stone's world rotation is then
	/// reset so the pictures stay upright while they orbit.
	/// </summary>
	void MyUpdate () {
		ruinStoneParent.Rotate(0, 0, -30 * Time.deltaTime);
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].rotation = Quaternion.identity;
		}
	}
	
	private float distanceFromCenter;
	
	/// <summary>
	/// Grows the radius by 1.0 per second and clamps at 0.75, which takes about 0.75 s, then hands
	/// over to MyUpdate.
	/// </summary>
	void UpdateAppear () {
		distanceFromCenter += 1.0f * Time.deltaTime;
		if (distanceFromCenter > 0.75f) {
			distanceFromCenter = 0.75f;
			UpdateControl.myEvent -= UpdateAppear;
			UpdateControl.myEvent += MyUpdate;
		}
		// Stones are spaced evenly around the ring. With goal 4, stone i is turned 0, 90, 180 and
		// 270 degrees about the centre. When the goal is 0 the loop body never runs, so the
		// division is never used.
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].localPosition = new Vector3(0, distanceFromCenter, 0);
			ruinStonesT[i].RotateAround(ruinStoneParent.position, Vector3.back, (360f / _goalCombo) * i);
		}
		ruinStoneParent.Rotate(0, 0, -360 * Time.deltaTime);
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].rotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Shrinks the radius twice as fast as UpdateAppear grows it: from 0.75 this takes about 0.375
	/// s.
	/// </summary>
	void UpdateDisappear () {
		distanceFromCenter -= 2.0f * Time.deltaTime;
		if (distanceFromCenter < 0) {
			distanceFromCenter = 0;
			// The pending goal becomes active only here, once the ring has collapsed. Before that,
			// counting and damage still compare against the previous goal.
			_goalCombo = _newGoalCombo;
			for (int i = 0; i < _goalCombo; i++) {
				ruinStonesR[i].enabled = true;
				ruinStonesR[i].sharedMaterial = ruinMaterial;
				ruinStonesGO[i].SetActive(true);
			}
			for (int i = _goalCombo; i < _maxGoalCombo; i++) {
				ruinStonesR[i].enabled = false;
				ruinStonesGO[i].SetActive(false);
			}
			UpdateControl.myEvent += UpdateAppear;
			UpdateControl.myEvent -= UpdateDisappear;
		}
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].localPosition = new Vector3(0, distanceFromCenter, 0);
			ruinStonesT[i].RotateAround(ruinStoneParent.position, Vector3.back, (360f / _goalCombo) * i);
		}
		ruinStoneParent.Rotate(0, 0, -360 * Time.deltaTime);
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].rotation = Quaternion.identity;
		}
	}
	
	
	/// <summary>
	/// Runs once per combo. The first goal combos dim the stone at their index and stop its effect.
	/// The next goal combos relight stones from index 0 again. With goal 3, combos 1–3 dim stones
	/// 0–2, combos 4–6 relight stones 0–2, and later combos change no stone.
	/// </summary>
	void EatComboEvent (int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		if (!_duringFirstDetect && !_countDropCombo) {
			return;
		}
		if (_comboAte < _goalCombo) {
			ruinStonesR[_comboAte].sharedMaterial = ruinMaterial20;
			ruinStonesGO[_comboAte].SetActive(false);
		} else if (_comboAte < _goalCombo * 2) {
			ruinStonesR[_comboAte - _goalCombo].sharedMaterial = ruinMaterial;
			ruinStonesGO[_comboAte - _goalCombo].SetActive(true);
		}
		_comboAte++;
		
		// True only at an exact hit. Overshooting sets it back to false.
		if (_comboAte == _goalCombo) {
			_goalAchieved = true;
		} else {
			_goalAchieved = false;
		}
	}
	
	/// <summary>
	/// Rescales a hit on this enemy after defence. Both damage and oldDamage get the same factor.
	/// </summary>
	void EnemyDamage (PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1) {
		
		// A blocking comboShield attribute turns this scaling off entirely.
		if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.comboShield)) {
			return;
		}
		if (enemyInstance == _enemyInstance) {
			bool hasAtLeastOneDamage = false;
			if (damage > 1f) {
				hasAtLeastOneDamage = true;
			}
			
			// Attacks of type 1 are always capped at 1, whatever the combo count.
			if (AttackType.IsAttackType(1, attackType)) {
				if (damage > 1f) {
					damage = oldDamage = 1f;
				}
			} else if (_comboAte == _goalCombo) {
				oldDamage *= _goalComboDamagePercent;
				damage *= _goalComboDamagePercent;
			} else if (_comboAte == _goalCombo - 1) {
				damage *= _goalMinus1ComboDamagePercent;
				oldDamage *= _goalMinus1ComboDamagePercent;
			} else if (_comboAte == _goalCombo - 2) {
				damage *= _goalMinus2ComboDamagePercent;
				oldDamage *= _goalMinus2ComboDamagePercent;
			} else if (_comboAte == _goalCombo + 1) {
				damage *= _goalPlus1ComboDamagePercent;
				oldDamage *= _goalPlus1ComboDamagePercent;
			} else if (_comboAte == _goalCombo + 2) {
				damage *= _goalPlus2ComboDamagePercent;
				oldDamage *= _goalPlus2ComboDamagePercent;
			} else {
				if (damage > 1f) {
					damage = oldDamage = 1f;
				}
			}
			// A hit that was above 1 is never scaled below 1. For example, 4 damage times a 0.1
			// percentage gives 0.4, which is raised back to 1.
			if (hasAtLeastOneDamage && damage < 1f) {
				damage = oldDamage = 1f;
			}
		}
	}
	
	/// <summary>
	/// Skipped when the player made no move this round or the enemy has no HP left, so the goal and
	/// count carry over.
	/// </summary>
	void EndWholeRoundFunc () {
		if (!Puzzle.protectedData.haveMoved || _enemyInstance.mData.mCurrentHP <= 0f) {
			return;
		}
		// Starts the ring collapse at the full 0.75 radius. All three phase handlers are removed
		// first so that none is subscribed twice.
		_newGoalCombo = RandLib.Range(_minGoalCombo, _maxGoalCombo);
		_goalAchieved = false;
		_comboAte = 0;
		distanceFromCenter = 0.75f;
		UpdateControl.myEvent -= UpdateDisappear;
		UpdateControl.myEvent -= UpdateAppear;
		UpdateControl.myEvent -= MyUpdate;
		UpdateControl.myEvent += UpdateDisappear;
		_duringFirstDetect = true;
	}

	/// <summary>
	/// Same reset as EndWholeRoundFunc but without the move or HP checks, and it unsubscribes
	/// itself so it runs only once.
	/// </summary>
	void EndWholeRoundFuncFromRestore () {
		_goalAchieved = false;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFuncFromRestore;
		_newGoalCombo = RandLib.Range(_minGoalCombo, _maxGoalCombo);
		_comboAte = 0;
		distanceFromCenter = 0.75f;
		UpdateControl.myEvent -= UpdateDisappear;
		UpdateControl.myEvent -= UpdateAppear;
		UpdateControl.myEvent -= MyUpdate;
		UpdateControl.myEvent += UpdateDisappear;
		_duringFirstDetect = true;
	}

	void FirstGemMoveDownFunc () {
		_duringFirstDetect = false;
	}
}

/// <summary>
/// The same goal and damage rules as DamageWithFixedComboA. Here the stones stay hidden after each
/// round end until the player's first gem move of the next round, and there is no goal-achieved
/// flag.
/// </summary>
public class DamageWithFixedComboV2A : NewEnemyAttribute {

	private OBDEZA.MIntParam __comboAte = new OBDEZA.MIntParam (0);
	private int _comboAte {
		get {
			return __comboAte.Value;
		}
	
		set {
			__comboAte.Value = value;
		}
	}

	private Material ruinMaterial20;
	private readonly bool _countDropCombo;
	/// <summary>
	/// True from activation or round end until eventCalledBeforeNewGemMoveDown fires. It gates
	/// counting when _countDropCombo is false.
	/// </summary>
	private bool duringFirstDetect;
	private bool _isLv2;
	private Material ruinMaterial;
	private int _minGoalCombo;
	private int _maxGoalCombo;
	private int _goalCombo;
	private int _newGoalCombo;
	private float _goalMinus2ComboDamagePercent;
	private float _goalMinus1ComboDamagePercent;
	private float _goalComboDamagePercent;
	private float _goalPlus1ComboDamagePercent;
	private float _goalPlus2ComboDamagePercent;
	private Transform[] ruinStonesT;
	private GameObject[] ruinStonesGO;
	private Renderer[] ruinStonesR;
	private Transform ruinStoneParent;
	private GameObject particleEffectGO;
	/// <summary>
	/// Lets StartMoveGemFunction reveal the ring only once per round. It is re-armed at every round
	/// end.
	/// </summary>
	private bool canStartMoveGem = true;
	
	public DamageWithFixedComboV2A (int minGoalCombo, int maxGoalCombo, float goalMinus2ComboDamagePercent, float goalMinus1ComboDamagePercent, float goalComboDamagePercent, float goalPlus1ComboDamagePercent, float goalPlus2comboDamagePercent, bool isLv2 = false, bool countDropCombo = true) {
		_minGoalCombo = minGoalCombo;
		_maxGoalCombo = maxGoalCombo + 1;
		_goalMinus2ComboDamagePercent = goalMinus2ComboDamagePercent;
		_goalMinus1ComboDamagePercent = goalMinus1ComboDamagePercent;
		_goalComboDamagePercent = goalComboDamagePercent;
		_goalPlus1ComboDamagePercent = goalPlus1ComboDamagePercent;
		_goalPlus2ComboDamagePercent = goalPlus2comboDamagePercent;
		_isLv2 = isLv2;
		_countDropCombo = countDropCombo;
	}
	
	public override void Save (int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = _newGoalCombo;
	}
	
	public override void Load (int[] saveArray) {
		if (saveArray == null) {
			_newGoalCombo = _minGoalCombo > 0 ? _minGoalCombo : 1;
		} else {
			_newGoalCombo = _goalCombo = saveArray[0];
		}
		ActualActivate ();
		if (RestoreGameplay.reduceEnemyRound) {
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunctionFromRestore;
		}
	}
	
	protected override void _Activate (){
		if (RestoreGameplay.useNewEnemy) {
			ActualActivate ();
		}
	}
	
	/// <summary>
	/// Unlike DamageWithFixedComboA, the flags are reset here, and the ring is not animated until
	/// the first gem move.
	/// </summary>
	public void ActualActivate () {
		duringFirstDetect = true;
		canStartMoveGem = true;
		particleEffectGO = Resources.Load("BossComboEffectFire") as GameObject;
		if (RestoreGameplay.useNewEnemy) {
			_enemyInstance.mData.mReadyRound = _enemyInstance.mData.mTotalReadyRound = 1;
			_enemyInstance.UpdateRoundDisplay();			
		} else {
			_enemyInstance.mData.mTotalReadyRound = 1;
		}
		if (RestoreGameplay.useNewEnemy || _goalCombo < _minGoalCombo) {
			_newGoalCombo = _goalCombo = RandLib.Range(_minGoalCombo, _maxGoalCombo);
		}
		SkillInstance.eatComboEvent += EatComboEvent;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += EnemyDamage;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunction;
		SkillInstance.startMoveGemEvent += StartMoveGemFunction;
		SkillInstance.separateEnemyAttackEvent += EnemyAttack;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		
		ruinStoneParent = new GameObject().transform;
		ruinStoneParent.position = new Vector3(GUILibObject.width / 2f, -0.93f, GUILib.getLayerZPos(GUIDepthLayer.background2));
		
		ruinStonesT = new Transform[_maxGoalCombo];
		ruinStonesGO = new GameObject[_maxGoalCombo];
		ruinStonesR = new Renderer[_maxGoalCombo];
		
		ruinMaterial = new Material(ShaderLib.normalShader);
		if (_isLv2) {
			ruinMaterial.mainTexture = (Texture) Resources.Load("comboBoss/" + 3 + "_T64_RGBA4");
		} else {
			ruinMaterial.mainTexture = (Texture) Resources.Load("comboBoss/" + 3 + "b_T64_RGBA4");
		}
		ruinMaterial.color = new Color(1, 1, 1, 0.6f);
		
		ruinMaterial20 = new Material(ShaderLib.normalShader);
		ruinMaterial20.mainTexture = ruinMaterial.mainTexture;
		ruinMaterial20.color = new Color(1, 1, 1, 0.2f);
		
		for (int i = 0; i < _maxGoalCombo; i++) {
			ruinStonesT[i] = GUILib.addPic(0, 0, 0.06f, ruinMaterial, new Float4(0, 0, 1, 1));
			
			GameObject effect = GameObject.Instantiate(particleEffectGO) as GameObject;
			effect.transform.parent = ruinStonesT[i];
			ruinStonesGO[i] = effect;
			
			ruinStonesR[i] = ruinStonesT[i].GetComponent<Renderer>();
			effect.transform.localPosition = new Vector3(0, -0.1f, -0.2f);
			
			ruinStonesT[i].parent = ruinStoneParent;
			// Every stone starts hidden, including those within the goal.
			ruinStonesGO[i].SetActive(false);
			ruinStonesR[i].enabled = false;
		}
		ruinStoneParent.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
	}
	
	protected override void _DeActivate (){
		SkillInstance.eatComboEvent -= EatComboEvent;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= EnemyDamage;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunction;
		SkillInstance.startMoveGemEvent -= StartMoveGemFunction;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunctionFromRestore;
		SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
		GameObject.Destroy(ruinStoneParent.gameObject);
		UpdateControl.myEvent -= UpdateDisappear;
		UpdateControl.myEvent -= UpdateAppear;
		UpdateControl.myEvent -= MyUpdate;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
	}
	
	void EnemyAttack (EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack) {
		if (enemyInstance == _enemyInstance && _comboAte == _goalCombo) {
			enemyStillPerformAttack = false;
			return;
		}
		int numAdditionalAttack = Mathf.Abs(_goalCombo - _comboAte);
		if (numAdditionalAttack > _goalCombo) {
			numAdditionalAttack = _goalCombo;
		}
		numAdditionalAttack--;
		if (enemyInstance == _enemyInstance && numAdditionalAttack != 0) {
			additionalSeparateTime += 0.2f * numAdditionalAttack;
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(numAdditionalAttack));
			return;
		}
	}
	
	private IEnumerator StartAdditionalEnemyAttack (int comboDifference) {
		for (int i = 0; i < comboDifference; i++) {
			yield return new WaitForSeconds(0.2f);
			if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided) {
				Labyrinth.instance.EnemyStartAttack(_enemyInstance);
			}
		}
	}
	
	void MyUpdate () {
		ruinStoneParent.Rotate(0, 0, -30 * Time.deltaTime);
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].rotation = Quaternion.identity;
		}
	}
	
	private float distanceFromCenter;
	
	/// <summary>
	/// Grows at 2.0 per second, so it reaches 0.75 in about 0.375 s, twice as fast as in
	/// DamageWithFixedComboA.
	/// </summary>
	void UpdateAppear () {
		distanceFromCenter += 2.0f * Time.deltaTime;
		if (distanceFromCenter > 0.75f) {
			distanceFromCenter = 0.75f;
			UpdateControl.myEvent -= UpdateAppear;
			UpdateControl.myEvent += MyUpdate;
		}
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].localPosition = new Vector3(0, distanceFromCenter, 0);
			ruinStonesT[i].RotateAround(ruinStoneParent.position, Vector3.back, (360f / _goalCombo) * i);
		}
		ruinStoneParent.Rotate(0, 0, -360 * Time.deltaTime);
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].rotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// When the ring has collapsed, it adopts the pending goal and hides every stone. Nothing is
	/// shown again until StartMoveGemFunction runs.
	/// </summary>
	void UpdateDisappear () {
		distanceFromCenter -= 2.0f * Time.deltaTime;
		if (distanceFromCenter < 0f) {
			distanceFromCenter = 0;
			_goalCombo = _newGoalCombo;
			for (int i = 0; i < _maxGoalCombo; i++) {
				ruinStonesR[i].enabled = false;
				ruinStonesGO[i].SetActive(false);
			}
			UpdateControl.myEvent -= UpdateDisappear;
		}
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].localPosition = new Vector3(0, distanceFromCenter, 0);
			ruinStonesT[i].RotateAround(ruinStoneParent.position, Vector3.back, (360f / _goalCombo) * i);
		}
		ruinStoneParent.Rotate(0, 0, -360 * Time.deltaTime);
		for (int i = 0; i < _goalCombo; i++) {
			ruinStonesT[i].rotation = Quaternion.identity;
		}
	}
	
	void FirstGemMoveDownFunc () {
		duringFirstDetect = false;
	}
	
	/// <summary>
	/// Same stone dimming and relighting as DamageWithFixedComboA, without tracking an exact hit.
	/// </summary>
	void EatComboEvent (int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		if (!_countDropCombo && !duringFirstDetect) {
			return;
		}
		if (_comboAte < _goalCombo) {
			ruinStonesR[_comboAte].sharedMaterial = ruinMaterial20;
			ruinStonesGO[_comboAte].SetActive(false);
		} else if (_comboAte < _goalCombo * 2) {
			ruinStonesR[_comboAte - _goalCombo].sharedMaterial = ruinMaterial;
			ruinStonesGO[_comboAte - _goalCombo].SetActive(true);
		}
		_comboAte++;
	}
	
	void EnemyDamage (PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1) {
		
		if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.comboShield)) {
			return;
		}
		if (enemyInstance == _enemyInstance) {
			bool hasAtLeastOneDamage = false;
			if (damage > 1f) {
				hasAtLeastOneDamage = true;
			}
			
			if (AttackType.IsAttackType(1, attackType)) {
				if (damage > 1f) {
					damage = oldDamage = 1f;
				}
			} else if (_comboAte == _goalCombo) {
				oldDamage *= _goalComboDamagePercent;
				damage *= _goalComboDamagePercent;
			} else if (_comboAte == _goalCombo - 1) {
				damage *= _goalMinus1ComboDamagePercent;
				oldDamage *= _goalMinus1ComboDamagePercent;
			} else if (_comboAte == _goalCombo - 2) {
				damage *= _goalMinus2ComboDamagePercent;
				oldDamage *= _goalMinus2ComboDamagePercent;
			} else if (_comboAte == _goalCombo + 1) {
				damage *= _goalPlus1ComboDamagePercent;
				oldDamage *= _goalPlus1ComboDamagePercent;
			} else if (_comboAte == _goalCombo + 2) {
				damage *= _goalPlus2ComboDamagePercent;
				oldDamage *= _goalPlus2ComboDamagePercent;
			} else {
				if (damage > 1f) {
					damage = oldDamage = 1f;
				}
			}
			if (hasAtLeastOneDamage && damage < 1f) {
				damage = oldDamage = 1f;
			}
		}
	}

	/// <summary>
	/// A new goal is drawn only if the player moved. The count, the collapse animation and the
	/// re-armed flags apply on every round end, including when the enemy has no HP.
	/// </summary>
	void EndWholeRoundFunction () {
		if (Puzzle.protectedData.haveMoved) {
			_newGoalCombo = RandLib.Range(_minGoalCombo, _maxGoalCombo);
		}
		_comboAte = 0;
		distanceFromCenter = 0.75f;
		UpdateControl.myEvent -= UpdateDisappear;
		UpdateControl.myEvent -= UpdateAppear;
		UpdateControl.myEvent -= MyUpdate;
		UpdateControl.myEvent += UpdateDisappear;
		// The object returned by SkillInstance.AddBlock is destroyed 0.2 s after it is created.
		GameObject.Destroy(SkillInstance.AddBlock(), 0.2f);
		canStartMoveGem = true;
		duringFirstDetect = true;
	}

	/// <summary>
	/// One-shot restore path: it adopts the saved pending goal at once, with no collapse animation,
	/// and re-arms the per-round flags.
	/// </summary>
	void EndWholeRoundFunctionFromRestore () {
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunctionFromRestore;
		_goalCombo = _newGoalCombo;
		canStartMoveGem = true;
		duringFirstDetect = true;
	}
	
	/// <summary>
	/// On the first gem move of a round, it shows stones 0..goal−1 at full material and starts
	/// UpdateAppear from the radius that the collapse left behind.
	/// </summary>
	void StartMoveGemFunction () {
		if (canStartMoveGem) {
			canStartMoveGem = false;
			for (int i = 0; i < _goalCombo; i++) {
				ruinStonesGO[i].SetActive(true);
				ruinStonesR[i].enabled = true;
				ruinStonesR[i].sharedMaterial = ruinMaterial;
			}
			UpdateControl.myEvent -= UpdateDisappear;
			UpdateControl.myEvent += UpdateAppear;
		}
	}
}
