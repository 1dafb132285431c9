/*
 * Two boss attributes that hook the static SkillInstance battle events. The first starts its boss
 * at the maximum attack and defence multipliers. After a round in which the boss attacked, it
 * resets them to that maximum minus a per-round amount and redraws a field effect and an optional
 * percentage label. The second takes a share of the boss's max HP as self-damage when damage to
 * enemies finishes, and can zero incoming damage, showing a shield when its condition is a player
 * skill used this turn. Both subscribe in _Activate, unsubscribe in _DeActivate, and write state
 * through Save and Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Endless Blue For Bosses
public class BuffSelfAccumEndWholeRoundAndResetAfterAttackEA_ForDecrease_V2 : NewEnemyAttribute
{
	//Endless Blue
	private FieldAnimation _fieldAnimate;

	private GameObject fieldEffectGO;

	/// <summary>
	/// The five values from rate to size are the base values for the field animation. Each redraw
	/// adds a fixed step times a 0 to 1 ratio, so a ratio of 0 leaves the base values unchanged.
	/// </summary>
	private float rate = 1.2f;

	private float speed = 0.15f;

	private float alphaPercent = 0.3515625f;

	private float life = 2f;

	private float size = 20f;

	/// <summary>
	/// Holds every field animation this attribute created, so RemoveFieldAnimation can stop the one
	/// tied to a given enemy. _fieldAnimate only refers to the most recent one.
	/// </summary>
	private List<FieldAnimation> fieldAnimate = new List<FieldAnimation> ();

	/// <summary>
	/// The base per-round amounts are stored in MFloatParam wrappers and read through the two
	/// private properties below. The override interfaces, when set, replace those amounts in
	/// EndWholeRoundFunc.
	/// </summary>
	private OBDEZA.MFloatParam _e_buffAttackPercent = new OBDEZA.MFloatParam ();
	private OBDEZA.MFloatParam _e_buffDefencePercent = new OBDEZA.MFloatParam ();
	private FloatInterface _overridebuffAttackPercent;
	private FloatInterface _overridebuffDefencePercent;
	private float _currentAccumDefensePercent;
	private float _currentAccumAttackPercent;
	private float _maxAccumDefensePercent;
	private float _maxAccumAttackPercent;
	private bool _attackedThisTurn;
	private bool _showDefenseMagicCircle;
	private GameObject defenceEffect;
	private DefenceMagicCycle defenceMC;
	private tk2dTextMesh _effectTextNumber;
	private bool _defenseIsPercentReduction;

	//Endless Blue
	public BuffSelfAccumEndWholeRoundAndResetAfterAttackEA_ForDecrease_V2 (float buffAttackPercent = 1f, float buffDefencePercent = 1f, FloatInterface overridebuffAttackPercent = null, FloatInterface overridebuffDefencePercent = null, float maxAccumAttackPercent = 999f, float maxAccumDefensePercent = 999f, bool showDefenseMagicCircle = false, bool defenseIsPercentReduction = false)
	{
		_defenseIsPercentReduction = defenseIsPercentReduction;
		_showDefenseMagicCircle = showDefenseMagicCircle;
		_buffAttackPercent = buffAttackPercent;
		_buffDefencePercent = buffDefencePercent;
		_overridebuffAttackPercent = overridebuffAttackPercent;
		_overridebuffDefencePercent = overridebuffDefencePercent;
		// Both current values start at their maximum, so the first _Activate multiplies attack and
		// defence by the full maximum before any round has passed.
		_currentAccumAttackPercent = maxAccumAttackPercent;
		_currentAccumDefensePercent = maxAccumDefensePercent;
		_maxAccumDefensePercent = maxAccumDefensePercent;
		_maxAccumAttackPercent = maxAccumAttackPercent;
	}

	/// <summary>
	/// Reads and writes go through the wrapper's Value, so callers never touch the stored float
	/// directly.
	/// </summary>
	private float _buffAttackPercent {
		get { 
			return _e_buffAttackPercent.Value;
		}
		set {
			_e_buffAttackPercent.Value = value;
		}
	}

	private float _buffDefencePercent {
		get { 
			return _e_buffDefencePercent.Value;
		}
		set {
			_e_buffDefencePercent.Value = value;
		}
	}

	//Endless Blue
	private void SetDefenseMagicCircleEffect ()
	{
		// The circle and the label are placed at the enemy's effect position. The label sits 0.1
		// in front of the circle on z, so it draws over it.
		defenceEffect = UnityEngine.Object.Instantiate (Resources.Load ("DefenceMagicCycle/DefenceMagicCycle1"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
		defenceMC = defenceEffect.GetComponent<DefenceMagicCycle> ();

		defenceMC.transform.Translate (0f, 0f, -0.2f);
		// The scale follows the monster's height portion. For example, a heightPortion of 2 gives
		// a uniform scale of 0.5.
		defenceMC.transform.localScale = new Vector3 (_enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f);
		defenceMC.Init (3, 6);

		_effectTextNumber = (UnityEngine.Object.Instantiate (Resources.Load ("BossResources/BossSkillGenericText"), new Vector3 (_enemyInstance.effectPos.x, _enemyInstance.effectPos.y, defenceMC.transform.position.z - 0.1f), Quaternion.identity) as GameObject).GetComponent<tk2dTextMesh> ();

		UpdateTextEffect ();
	}

	private void HideTextEffect ()
	{
		if (_effectTextNumber != null) {
			_effectTextNumber.gameObject.SetActive (false);
		}
	}

	private void ShowTextEffect ()
	{
		if (_effectTextNumber != null) {
			_effectTextNumber.gameObject.SetActive (true);
		}
	}

	private void UpdateTextEffect ()
	{
		if (!_showDefenseMagicCircle) {
			return;
		}
		// Clamps the stored defence value to 0..max as a side effect, even though it is only
		// displayed here.
		_currentAccumDefensePercent = Mathf.Clamp (_currentAccumDefensePercent, 0, _maxAccumDefensePercent);
		if (_effectTextNumber != null) {
			// The text shows the part above 1 as a percentage rounded to the nearest 5. For
			// example, 1.3 gives (0.3*20)=6, then 5*6 = "30%". A value of 1.12 gives 2.4, which
			// rounds to 2, so the label reads "10%".
			_effectTextNumber.text = (5 * (int)Mathf.Round ((_currentAccumDefensePercent - 1) * 20)).ToString () + "%";
			_effectTextNumber.Commit ();
		}
	}

	//Endless Blue
	private void AlterToEnemyDamageFunc (PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		// Only applies in percent-reduction mode, only to hits on this boss, and not to attackType
		// 1. Damage is scaled by 2 minus the current value, so 1.5 halves it and 2 removes it.
		if (enemyInstance == _enemyInstance && _defenseIsPercentReduction && attackType != 1) {
			damage = damage * ((2 - _currentAccumDefensePercent));
			// When the factor is effectively zero, DamageZero is hooked so the damage pipeline is
			// allowed to end at zero. The hook is added once for each such hit.
			if ((2 - _currentAccumDefensePercent) < 0.0001f) {
				SkillInstance.alterToEnemyDamageCanZeroEvent += DamageZero;
			}
		}
	}


	private void DamageZero (ref bool canZero)
	{
		canZero = true;
		// Unsubscribes itself while the factor is still near zero, so each subscription handles a
		// single check.
		if ((2 - _currentAccumDefensePercent) < 0.0001f) {
			SkillInstance.alterToEnemyDamageCanZeroEvent -= DamageZero;
		}
	}

	//Endless Blue
	protected override void _Activate ()
	{
		if (_overridebuffAttackPercent != null) {
			_overridebuffAttackPercent.Activate (null);
		}
		// The defence override is given the enemy instance before it is activated.
		if (_overridebuffDefencePercent != null) {
			_overridebuffDefencePercent.SetEnemyInstance (_enemyInstance);
			_overridebuffDefencePercent.Activate (null);
		}  
		if (_enemyInstance != null) {
			_enemyInstance.DisplayBossIcon (IconIndex.ICON018);
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
			SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
			_enemyInstance.dieEvent += RemoveFieldAnimation;
			// Attack is always multiplied here. Defence goes through the defence manager only when
			// it is not in percent-reduction mode; in that mode, AlterToEnemyDamageFunc scales the
			// damage instead.
			_enemyInstance.mData.mAttackManager.Multiply (_currentAccumAttackPercent, this);
			if (!_defenseIsPercentReduction) {
				_enemyInstance.mData.mDefenceManager.Multiply (_currentAccumDefensePercent, this);
			}
			InitFieldAnimation (_enemyInstance);
			if (_showDefenseMagicCircle) {
				SetDefenseMagicCircleEffect ();
			}
		}
		// InitEffect uses defenceMC, which SetDefenseMagicCircleEffect only creates when
		// _enemyInstance is not null.
		if (RestoreGameplay.useNewEnemy && _showDefenseMagicCircle) {
			InitEffect ();
		}

		RestoreGameplay.SaveGame (false);
	}

	//Endless Blue
	private void SeparateEnemyAttackFunc (EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
	{
		// Only attacks by this boss count. The flag is read at the end of the round, and the game
		// is saved at once so a restore keeps it.
		if (enemyInstance == _enemyInstance) {
			_attackedThisTurn = true;
			RestoreGameplay.SaveGame (false);
		}
	}

	//Endless Blue
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		int saveArrayCounterStart = saveArrayCounter;
		// The first slot holds how many values follow: 4, or 5 once the attack count of a
		// FloatBaseOnEnemyAttackCount override is appended and the first slot is rewritten. Floats
		// are stored in fixed point, so 1.2345 becomes 12345, with any remainder truncated.
		saveArray [saveArrayCounter++] = 4;
		saveArray [saveArrayCounter++] = (int)(_currentAccumAttackPercent * 10000.0f);
		saveArray [saveArrayCounter++] = (int)(_currentAccumDefensePercent * 10000.0f);
		saveArray [saveArrayCounter++] = _attackedThisTurn ? 1 : 0;
		saveArray [saveArrayCounter++] = _showDefenseMagicCircle ? 1 : 0;
		if (_overridebuffDefencePercent != null && _overridebuffDefencePercent is FloatBaseOnEnemyAttackCount) {
			saveArray [saveArrayCounterStart] = 5;
			saveArray [saveArrayCounter++] = ((FloatBaseOnEnemyAttackCount)_overridebuffDefencePercent).GetAttackCount ();
		}
	}

	//Endless Blue
	private void InitEffect ()
	{
		defenceMC.Display (3);
	}

	//Endless Blue
	public override void Load (int[] saveArray)
	{
		// Indices 0 to 4 line up with the values Save writes after its leading count.
		_currentAccumAttackPercent = saveArray [0] / 10000.0f;
		_currentAccumDefensePercent = saveArray [1] / 10000.0f;
		_attackedThisTurn = saveArray [2] == 1 ? true : false;
		_showDefenseMagicCircle = saveArray [3] == 1 ? true : false;
		if (_overridebuffDefencePercent != null && _overridebuffDefencePercent is FloatBaseOnEnemyAttackCount) {
			((FloatBaseOnEnemyAttackCount)_overridebuffDefencePercent).SetAttackCount (saveArray [4]);
		}
		// Both multipliers are cleared first. They are re-applied only if the boss had not yet
		// attacked this turn when saved.
		_enemyInstance.mData.mAttackManager.Remove (this);
		_enemyInstance.mData.mDefenceManager.Remove (this);
		if (!_attackedThisTurn) {
			_enemyInstance.mData.mAttackManager.Multiply (_currentAccumAttackPercent, this);
			if (!_defenseIsPercentReduction) {
				_enemyInstance.mData.mDefenceManager.Multiply (_currentAccumDefensePercent, this);
			}
		}
		if (_showDefenseMagicCircle) {
			InitEffect ();
			UpdateTextEffect ();
		}

		// dt is the larger of the attack and defence current-to-max ratios. It scales the field
		// animation: at dt 0.5, speed is 0.575, rate 2.85, life 1.5 and size 21.75.
		float dt = _currentAccumAttackPercent / _maxAccumAttackPercent > _currentAccumDefensePercent / _maxAccumDefensePercent ? _currentAccumAttackPercent / _maxAccumAttackPercent : _currentAccumDefensePercent / _maxAccumDefensePercent;
		_fieldAnimate.SetSpeedAndAlpha (speed + 0.85f * dt, alphaPercent + 0.5078125f * dt, rate + 3.3f * dt, life - dt, size + 3.5f * dt);
	}

	//Endless Blue
	protected override void _DeActivate ()
	{
		// Other enemies in the battle zone are cleaned up too. Their managers are only touched
		// when the matching base amount differs from 1.
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
			EnemyInstance eInstance = Labyrinth.BattleZoneEnemy [i];
			if (eInstance != null && eInstance != _enemyInstance) {
				if (_buffAttackPercent != 1f) {
					eInstance.mData.mAttackManager.Remove (this);
				}
				if (_buffDefencePercent != 1f) {
					eInstance.mData.mDefenceManager.Remove (this);
				}
				eInstance.dieEvent -= RemoveFieldAnimation;
				RemoveFieldAnimation (eInstance);
			}
		}

		if (_enemyInstance != null) {
			_enemyInstance.mData.mAttackManager.Remove (this);
			_enemyInstance.mData.mDefenceManager.Remove (this);
			_enemyInstance.dieEvent -= RemoveFieldAnimation;
			RemoveFieldAnimation (_enemyInstance);
		}

		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;

		if (_showDefenseMagicCircle) {
			// The circle and its label are destroyed after a 1 second delay rather than at once.
			defenceMC.Remove (0);
			UnityEngine.Object.Destroy (defenceEffect, 1f);
			UnityEngine.Object.Destroy (_effectTextNumber.gameObject, 1f);
		}
	}

	//Endless Blue
	void EndWholeRoundFunc ()
	{
		// Nothing changes at the end of a round in which the player did not move.
		if (!Puzzle.protectedData.haveMoved) {
			return;
		}

		float value;
		if (_overridebuffAttackPercent != null) {
			value = _overridebuffAttackPercent.Value;
		} else {
			value = _buffAttackPercent;
		}

		float valueD;
		if (_overridebuffDefencePercent != null) {
			valueD = _overridebuffDefencePercent.Value;
		} else {
			valueD = _buffDefencePercent;
		}

		// Values do not build up over rounds. After an attack, each value restarts from its
		// maximum minus the per-round amount and is clamped to 0..max. For example, a max of 2 and
		// an amount of 0.2 give 1.8. Entries keyed to this instance are removed before the new
		// factor is registered.
		if (_attackedThisTurn) {
			_currentAccumAttackPercent = _maxAccumAttackPercent;
			_currentAccumDefensePercent = _maxAccumDefensePercent;
			_attackedThisTurn = false;
			_currentAccumAttackPercent -= value;
			_currentAccumDefensePercent -= valueD;
			_enemyInstance.mData.mAttackManager.Remove (this);
			_enemyInstance.mData.mDefenceManager.Remove (this);
			_currentAccumAttackPercent = Mathf.Clamp (_currentAccumAttackPercent, 0, _maxAccumAttackPercent);
			_currentAccumDefensePercent = Mathf.Clamp (_currentAccumDefensePercent, 0, _maxAccumDefensePercent);
			_enemyInstance.mData.mAttackManager.Multiply (_currentAccumAttackPercent, this);
			if (!_defenseIsPercentReduction) {
				_enemyInstance.mData.mDefenceManager.Multiply (_currentAccumDefensePercent, this);
			}

			float dt = _currentAccumAttackPercent / _maxAccumAttackPercent > _currentAccumDefensePercent / _maxAccumDefensePercent ? _currentAccumAttackPercent / _maxAccumAttackPercent : _currentAccumDefensePercent / _maxAccumDefensePercent;
			_fieldAnimate.SetSpeedAndAlpha (speed + 0.85f * dt, alphaPercent + 0.5078125f * dt, rate + 3.3f * dt, life - dt, size + 3.5f * dt);

			UpdateTextEffect ();
		}

		// Saves at the end of every round in which the player moved, whether or not the boss
		// attacked.
		RestoreGameplay.SaveGame (false);
	}

	private void InitFieldAnimation (EnemyInstance enemyInstance)
	{
		// The effect is placed at the enemy's x and z, at the shared enemy foot height, and
		// rotated to match BriviriaParticleBank's effect transform.
		fieldEffectGO = (GameObject)((UnityEngine.Object)UnityEngine.Object.Instantiate (Resources.Load ("LittleHPMoreAttackEffect"), new Vector3 (enemyInstance.effectPos.x, SkillEffect.enemyFootY, enemyInstance.effectPos.z), Quaternion.Euler (BriviriaParticleBank.instance.EffectPos_T.eulerAngles)));
		// GetComponentsInChildren lists the root's own Transform first, so index 1 is the first
		// child in traversal order, which must hold the FieldAnimation.
		this._fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform> () [1].GetComponent<FieldAnimation> ();
		_fieldAnimate.enabled = true; 
		_fieldAnimate.ChangeColor ();
		_fieldAnimate.powerFiled_PS.Play ();
		fieldEffectGO.transform.Translate (0f, 0f, 1f);
		// Parenting under this transform ties the effect's lifetime to it.
		fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		// The effect starts at full intensity (dt 1): speed 1.0, alpha 0.859375, rate 4.5, life 1
		// and size 23.5.
		float dt = 1f;
		_fieldAnimate.SetSpeedAndAlpha (speed + 0.85f * dt, alphaPercent + 0.5078125f * dt, rate + 3.3f * dt, life - dt, size + 3.5f * dt);
		_fieldAnimate.SetEnemyInstance (enemyInstance);
		fieldAnimate.Add (_fieldAnimate);
	}

	private void RemoveFieldAnimation (EnemyInstance enemyInstance)
	{
		// Only the first animation matching the enemy is stopped. Mode 2 is set and its particles
		// are stopped. The break right after Remove keeps the loop from stepping over the
		// shortened list.
		for (int i = 0; i < fieldAnimate.Count; i++) {
			FieldAnimation fa = fieldAnimate [i];
			if (fa != null && fa.GetEnemyInstance () == enemyInstance) {
				fa.mode = 2;
				if (fa.powerFiled_PS != null) {
					fa.powerFiled_PS.Stop ();
				}
				fieldAnimate.Remove (fa);
				break;
			}
		}
	}
}

//Blood Red for Bosses
public class DamageSelf_EA_V2 : NewEnemyAttribute
{
	/// <summary>
	/// An int percentage of max HP, taken as self-damage each time enemy damage finishes.
	/// </summary>
	private readonly int _percentPerRound;
	private bool _canBeDamaged;
	private GameObject bloodEffect;
	private readonly int _effectType;
	private readonly int[] _elements;
	private SkillCondition _SCToTriggerDamage;
	private DamageWithFixedComboA _damageWithFixedComboA;
	private SkillCondition _SCToTriggerDefence;
	private GameObject sheild_preb;
	private GameObject sheild;
	private Vector3 _enemyPosGUI;

	public DamageSelf_EA_V2 (int percentPerRound, bool canBeDamaged, int effectType = 1, SkillCondition SCToTriggerDamage = null, DamageWithFixedComboA damageWithFixedComboA = null, SkillCondition SCToTriggerDefence = null)
	{
		_percentPerRound = percentPerRound;
		_canBeDamaged = canBeDamaged;
		_SCToTriggerDamage = SCToTriggerDamage;
		_damageWithFixedComboA = damageWithFixedComboA;
		_effectType = effectType;
		_SCToTriggerDefence = SCToTriggerDefence;
	}

	public DamageSelf_EA_V2 (int[] elements, int percentPerRound, bool canBeDamaged, int effectType = 1, SkillCondition SCToTriggerDamage = null, DamageWithFixedComboA damageWithFixedComboA = null, SkillCondition SCToTriggerDefence = null)
	{
		_percentPerRound = percentPerRound;
		_canBeDamaged = canBeDamaged;
		_damageWithFixedComboA = damageWithFixedComboA;
		_SCToTriggerDamage = SCToTriggerDamage;
		_effectType = effectType;
		_elements = elements;
		_SCToTriggerDefence = SCToTriggerDefence;
	}

	protected override void _Activate ()
	{
		if (_SCToTriggerDamage != null) {
			_SCToTriggerDamage.Activate (_enemyInstance);
		}
		if (_SCToTriggerDefence != null) {
			_SCToTriggerDefence.Activate (_enemyInstance);
			// The shield visuals and their events are only set up for this condition type. The GUI
			// position is worked out once here and reused for every shield spawn.
			if (_SCToTriggerDefence is SC_PlayerMonsterHasActivatedSkillThisTurn) {
				sheild_preb = Resources.Load ("SheildEffectSet") as GameObject;
				_enemyPosGUI = GUILib.cameraPosToGUICameraPos (_enemyInstance.effectPos);
				SkillInstance.afterSkillCancelEvent += AfterSkillCancelEvent;
				SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
				SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRound;
				SkillInstance.displayExtraGemEvent += HideSheildFunc;
				SkillInstance.hideExtraGemEvent += ShowSheildFunc;
			}
		}

		// The icon is shown without a null check on _enemyInstance, unlike the first class.
		_enemyInstance.DisplayBossIcon (IconIndex.ICON102);

		// Only effect type 1 loads a prefab. Any other value leaves bloodEffect null for the Hurt
		// call.
		switch (_effectType) {
		case 1:
			bloodEffect = Resources.Load ("BloodLost") as GameObject;
			break;
		}

		// Because the int is compared with 0.001, any percentage of 1 or more enables self-damage,
		// and 0 or less disables it.
		if (_percentPerRound >= 0.001f) {
			SkillInstance.finishDamageEnemyEvent += FinishDamageEnemyFunc;
		}
		// When the boss can't be damaged, the after-defence hook zeroes hits that pass the element
		// and condition filters.
		if (!_canBeDamaged) {
			SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
		}
	}

	protected override void _DeActivate ()
	{
		if (_SCToTriggerDamage != null) {
			_SCToTriggerDamage.DeActivate ();
		}
		if (_SCToTriggerDefence != null) {
			_SCToTriggerDefence.DeActivate ();
		}
		if (sheild != null) {
			UnityEngine.Object.Destroy (sheild);
		}

		SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
		SkillInstance.afterSkillCancelEvent -= AfterSkillCancelEvent;
		SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRound;
		SkillInstance.displayExtraGemEvent -= HideSheildFunc;
		SkillInstance.hideExtraGemEvent -= ShowSheildFunc;
	}

	private void HideSheildFunc ()
	{
		if (sheild != null) {
			sheild.gameObject.SetActive (false);
		}
	}

	private void ShowSheildFunc ()
	{
		if (sheild != null) {
			sheild.gameObject.SetActive (true);
		}
	}

	private void AfterSkillCancelEvent ()
	{
		// Removing before adding leaves a single subscription whether or not the handler was
		// already attached.
		SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
		SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
	}

	private void FinishDamageEnemyFunc (ref float delayTime)
	{
		// Self-damage needs both the damage condition and the fixed-combo goal to pass. A null for
		// either counts as passing.
		if (_SCToTriggerDamage == null || _SCToTriggerDamage.IsValid ()) {
			if (_damageWithFixedComboA == null || _damageWithFixedComboA.GoalAchieved ()) {
				// _ChangeHurtHP is attached only for the length of this Hurt call, so it rewrites
				// only the damage produced by the self-hit. For example, 5% of 20000 max HP is
				// 1000.
				SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;
				Labyrinth.DoSingleAttackPredit (_enemyInstance.Hurt (_enemyInstance.mData.mMaxHP * (_percentPerRound / 100f), 0, null, false, bloodEffect, false, false, false, true, 8, true), _enemyInstance);
				SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
			}
		}
	}

	//Blood Red
	private void _ChangeHurtHP (PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		// Overrides whatever defence produced with the flat percentage of max HP. If that amount
		// matches the current HP within Mathf.Approximately, 1 is added, so 1000 against 1000 HP
		// becomes 1001.
		damage = oldDamage = _enemyInstance.mData.mMaxHP * (_percentPerRound / 100f);
		if (Mathf.Approximately (damage, enemyInstance.mData.mCurrentHP)) {
			damage += 1;
		}
	}

	//Blood Red for Bosses
	private void AlterToEnemyDamageAfterDefenceFunc (PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		if (this._enemyInstance == enemyInstance) {
			if (_SCToTriggerDefence == null || _SCToTriggerDefence.IsValid ()) {
				// A null element list blocks every element. Otherwise only the listed elements are
				// zeroed.
				if (_elements == null || Array.IndexOf (_elements, element) != -1) {
					damage = oldDamage = 0f;
				}
			}
		}
	}

	private void BeforeEndWholeRound ()
	{
		if (sheild != null && sheild.gameObject != null) {
			sheild.gameObject.SetActive (false);
		}
	}

	private void BeforeUseActiveSkillFunc (PlayerMonsterInstance activator)
	{
		if (_SCToTriggerDefence != null && _SCToTriggerDefence.IsValid ()) {
			// The shield is created on first use at the boss's GUI position. Later uses reactivate
			// it and reset alpha, stage, effect and material colour to the same starting values.
			if (sheild == null) {
				sheild = UnityEngine.Object.Instantiate (sheild_preb, new Vector3 (_enemyPosGUI.x, _enemyPosGUI.y, 0.0f), Quaternion.identity) as GameObject;
				sheild.GetComponent<SheildControl> ().alpha = 0.7f;
				sheild.GetComponent<SheildControl> ().stage = 0;
				sheild.GetComponent<SheildControl> ().SetEffect (0, false);
				sheild.transform.localScale = new Vector3 (sheild.transform.localScale.x, sheild.transform.localScale.y, sheild.transform.localScale.z);
				sheild.GetComponent<SheildControl> ().sheild_Mat.color = new Color (1, 1, 1, 0.7f);
			} else {
				sheild.gameObject.SetActive (true);
				sheild.GetComponent<SheildControl> ().alpha = 0.7f;
				sheild.GetComponent<SheildControl> ().stage = 0;
				sheild.GetComponent<SheildControl> ().SetEffect (0, false);
				sheild.GetComponent<SheildControl> ().sheild_Mat.color = new Color (1, 1, 1, 0.7f);
			}
		}
	}

	//Blood Red
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// The first slot holds how many values follow, 1 or 0, the same layout the first class
		// uses, so Load reads the validity at index 0.
		if (_SCToTriggerDefence != null && _SCToTriggerDefence is SC_PlayerMonsterHasActivatedSkillThisTurn) {
			saveArray [saveArrayCounter++] = 1;
			saveArray [saveArrayCounter++] = _SCToTriggerDefence.IsValid () ? 1 : 0;
		} else {
			saveArray [saveArrayCounter++] = 0;
		}
	}

	//Blood Red
	public override void Load (int[] saveArray)
	{
		if (_SCToTriggerDefence != null && _SCToTriggerDefence is SC_PlayerMonsterHasActivatedSkillThisTurn) {
			((SC_PlayerMonsterHasActivatedSkillThisTurn)_SCToTriggerDefence).SetVaild (saveArray [0] == 1 ? true : false);
			if (_SCToTriggerDefence != null && _SCToTriggerDefence.IsValid ()) {
				// A shield that was active when saved is restored by calling the same handler. The
				// activator argument is not used, so null is passed.
				BeforeUseActiveSkillFunc (null);
			}
		}
	}
}
