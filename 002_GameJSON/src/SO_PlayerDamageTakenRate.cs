/*
 * Scales the damage the player takes while active. A nonzero rate, either fixed or read from a
 * FloatInterface on each hit, multiplies incoming damage through alterToPlayerDamageEvent; a rate
 * of exactly zero instead replaces the damage with _minDamage through alterToPlayerDamage3Event.
 * An optional element list limits which hits are scaled, and damage reduced over a round can fire
 * an active skill once it passes a threshold. A share-rate instance applies its rate only if no
 * instance has applied one since the static RateChanged flag was last cleared.
 */
using UnityEngine;

public class SO_PlayerDamageTakenRate : SkillOutcome
{
	private readonly bool _isUpdateKiller;
	/// <summary>
	/// The elements the scaling applies to; an empty array means every element.
	/// </summary>
	private OBDEZA.MIntParam[] _element;
	
	private bool _useShareRate; 
	/// <summary>
	/// Static, so shared by every instance: SharedMaxRate only ever grows through the constructors,
	/// and RateChanged is cleared when alterToPlayerDamage0Event fires and at the end of a whole
	/// round in which gems were moved.
	/// </summary>
	private static float SharedMaxRate = 0;
	private static bool RateChanged = false;

	OBDEZA.MFloatParam _e_playerDamageTakenRate = new OBDEZA.MFloatParam();
	private FloatInterface _overrideDamageTakenRate;
	private float _minDamage;
	
	#region all save param
	private float _playerDamageTakenRate
	{
		get
		{
			return _e_playerDamageTakenRate.Value;
		}
		set{
			_e_playerDamageTakenRate.Value = value;}
	}
	#endregion
	
	public SO_PlayerDamageTakenRate (FloatInterface overrideDamageTakenRate, bool isUpdateKiller = false, int[] element=null , float exceedReducedDamage=0f, int triggerASID=0, bool useShareRate = false, float maxShareRate = 0f,float minDamage=0f)
	{
		// -1 sends _Activate down the multiply path; the real rate is copied from the interface on
		// each hit.
		_playerDamageTakenRate = -1f;
		_overrideDamageTakenRate = overrideDamageTakenRate;
		_isUpdateKiller = isUpdateKiller;
		_useShareRate = useShareRate;
		if (_useShareRate) {
			SharedMaxRate = Mathf.Max (SharedMaxRate, maxShareRate);
		}

		if (element == null) {
			_element = new OBDEZA.MIntParam[0];
		} else {
			_element = new OBDEZA.MIntParam[element.Length];
			for (int i = 0; i < _element.Length; i++) {
				_element [i] = new OBDEZA.MIntParam ();
				_element [i].Value = element[i];
			}
		}

		_exceedReducedDamage = exceedReducedDamage;
		_triggerASID = triggerASID;
		_minDamage = minDamage;
	}
	
	public SO_PlayerDamageTakenRate (float playerDamageTakenRate, bool isUpdateKiller = false, int[] element=null, float exceedReducedDamage=0f, int triggerASID=0, bool useShareRate = false, float maxShareRate = 0f,float minDamage=0f)
	{
		_playerDamageTakenRate = playerDamageTakenRate;
		_overrideDamageTakenRate = null;
		_isUpdateKiller = isUpdateKiller;
		_useShareRate = useShareRate;
		if (_useShareRate) {
			SharedMaxRate = Mathf.Max (SharedMaxRate, maxShareRate);
		}
		if (element == null) {
			_element = new OBDEZA.MIntParam[0];
		} else {
			_element = new OBDEZA.MIntParam[element.Length];
			for (int i = 0; i < _element.Length; i++) {
				_element [i] = new OBDEZA.MIntParam ();
				_element [i].Value = element[i];
			}
		}

		_exceedReducedDamage = exceedReducedDamage;
		_triggerASID = triggerASID;
		_minDamage = minDamage;
	}

	OBDEZA.MFloatParam _e_exceedReducedDamage = new OBDEZA.MFloatParam();
	OBDEZA.MIntParam _e_triggerASID = new OBDEZA.MIntParam();
	private float _exceedReducedDamage {
		get {
			return _e_exceedReducedDamage.Value;
		}
		set {
			_e_exceedReducedDamage.Value = value;}
	}
	private int _triggerASID {
		get {
			return _e_triggerASID.Value;
		}
		set {
			_e_triggerASID.Value = value;
		}
	}

	OBDEZA.MFloatParam _e_reducedDamage = new OBDEZA.MFloatParam();
	private float _reducedDamage {
		get {
			return _e_reducedDamage.Value;
		}
		set {
			_e_reducedDamage.Value = value;}
	}	



	protected override void _Activate ()
	{
		if (_overrideDamageTakenRate != null) {
			_overrideDamageTakenRate.Activate(null);
		}

		// Exactly zero selects the replace-with-minimum handler instead of the multiplying one.
		if (_playerDamageTakenRate == 0f) {
			SkillInstance.alterToPlayerDamage3Event += AlterToPlayerDamage3Func;
		} else {
			SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
			SkillInstance.alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
		}
		if(_isUpdateKiller)
		{
			Labyrinth.CalculateDisplayKiller();
		}

		// Reset so that each activation starts summing reduced damage from zero.
		_reducedDamage = 0f;
		if (_exceedReducedDamage > 0) {
			SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
		}
		SkillInstance.endWholeRoundEvent += EndWholeRoundEvent;
	}

	void AlterToPlayerDamage0Func(ref float damage,EnemyInstance enemyInstance, int element,bool directAttack,ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting){
		RateChanged = false;
	}

	void EndWholeRoundEvent(){
		if (Puzzle.protectedData.haveMoved) {
			RateChanged = false;
		}
	}
	
	protected override void _DeActivate ()
	{
		if (_overrideDamageTakenRate != null) {
			_overrideDamageTakenRate.DeActivate();
		}
		SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
		SkillInstance.alterToPlayerDamage3Event -=AlterToPlayerDamage3Func;
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundEvent;
		SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;

		if(_isUpdateKiller)
		{
			Labyrinth.CalculateDisplayKiller();
		}
	}
	
	private void functionCalledPlayerTakeDamage(ref float damage,EnemyInstance enemyInstance,int element,bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect,bool isTesting)
	{
		if (_overrideDamageTakenRate != null) {
			_playerDamageTakenRate = _overrideDamageTakenRate.Value;
		}

		// Increasing rates of 1 or more are skipped when the hit ignores increases; reducing rates
		// below 1 are checked against the passive and active ignore rules below.
		if (ignoreIncreaseDamage && _playerDamageTakenRate >= 1) {
			return;
		}
		
		if (_isValidDelegate()==false)
		{
			return;
		}

		if (_playerDamageTakenRate < 1f && _isPassiveSkill && IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage)){
			return;
		}

		if (_playerDamageTakenRate < 1f && !_isPassiveSkill && IgnoreDamageType.IsIgnoreReduceDamageForActiveSkill(ignoreReduceDamage)){
			return;
		}

		// Only hits that come from an enemy with data are scaled; all other damage passes through
		// unchanged.
		if (enemyInstance != null && enemyInstance.mData!=null)
		{
			if (IsElementValidForAmendDamage(element) == false)
			{
				return;
			}
			
			// Hits marked isTesting are still scaled, but record no passive use, sound or
			// reduced-damage total.
			if (isTesting==false)
			{
				if (_isPassiveSkill && _caster!=null)
				{
					_caster.UsePassiveSkill();
				}

				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
				if (_exceedReducedDamage > 0)
				{
					// Sums the amount removed: damage -200 at rate 0.3 adds 200 minus 60, so 140.
					_reducedDamage+=Mathf.Abs(damage)-Mathf.Abs(damage)*_playerDamageTakenRate;
				}
			}

			float damageVar = _playerDamageTakenRate;
			// Any instance that applies its rate sets RateChanged, so a later share-rate instance
			// on the same hit multiplies by 1.
			if (_useShareRate && RateChanged) {
				damageVar = 1;
			} else {
				RateChanged = true;
			}

			damage = damage*damageVar;
		}
	}
	
	private void AlterToPlayerDamage3Func(ref float damage,EnemyInstance enemyInstance,int element,bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect,bool isTesting)
	{
		if (IsElementValidForAmendDamage(element) == false)
		{
			return;
		}
		
		if (isTesting==false)
		{
			if (_isPassiveSkill)
			{
				_caster.UsePassiveSkill();
			}
			
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
			if (_exceedReducedDamage > 0)
			{
				// The whole incoming damage, signed as received, counts toward the total before it
				// is replaced.
				_reducedDamage+=damage;
			}
		}
		
		// The damage becomes _minDamage whatever the incoming amount; its default is 0.
		damage = _minDamage;
	}
	
	bool IsElementValidForAmendDamage(int element)
	{
		if (_element.Length > 0)
		{
			// Unwraps the stored params into plain ints so they can be searched.
			int[] elementTemp = new int[_element.Length];
			for (int i = 0; i < elementTemp.Length; i++) {
				elementTemp[i] = _element[i].Value;
			}
			if (elementTemp.Contains(element) == false)
			{
				return false;
			}
		}
		return true;
	}

	void BeforeEndWholeRoundFunc(){
		// With a threshold of 500 and 620 reduced this round, the configured active skill is cast
		// by this caster; the total resets every round either way.
		if (_exceedReducedDamage > 0 && _reducedDamage > _exceedReducedDamage) {
			if (_triggerASID > 0) {
				ActiveSkill a = ActiveSkill.SkillInit (_triggerASID);
				if (a != null) {
					a.Activate (_caster);
				}
			}	
		}
		_reducedDamage = 0;
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// One slot: the attack count of a FloatBaseOnEnemyAttackCount override, or -1 otherwise; a
		// null array writes nothing and leaves the counter alone, matching Load.
		if (saveArray == null)
			return;
		
		if (_overrideDamageTakenRate != null && _overrideDamageTakenRate is FloatBaseOnEnemyAttackCount) {
			saveArray [saveArrayCounter++] = ((FloatBaseOnEnemyAttackCount)_overrideDamageTakenRate).GetAttackCount();
		} else {
			saveArray [saveArrayCounter++] = -1;
		}
	}
	public override void Load (int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray == null)
			return;
		
		int a;
		a = saveArray [saveArrayCounter++];
		// -1 means nothing was saved; a count is restored only if the override is still of that
		// type.
		if (a != -1) {
			if (_overrideDamageTakenRate != null && _overrideDamageTakenRate is FloatBaseOnEnemyAttackCount) {
				((FloatBaseOnEnemyAttackCount)_overrideDamageTakenRate).SetAttackCount(a);
			}
		}
	}
}
