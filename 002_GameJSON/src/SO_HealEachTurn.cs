/*
 * Heals the player once per round while active, at the start of the player round or of the enemy
 * round depending on the flags. The amount is a base value plus an optional FloatInterface value
 * times a rate, can be scaled by the caster's recovery stat, and is split evenly in coop. Validity
 * is normally checked on every tick; with saveSkillValidOnActivated it is sampled once at
 * activation, written by Save, and after Load used in place of the live check.
 */
using UnityEngine;

public class SO_HealEachTurn : SkillOutcome 
{
	private readonly bool _isHealAtStartProcessPlayerRoundEvent;
	private readonly bool _isMultiplier;
	private FloatInterface _floatInterface;
	/// <summary>
	/// When true, the heal runs at the start of the player round without updating the HP bar, and
	/// _isHealAtStartProcessPlayerRoundEvent is ignored.
	/// </summary>
	private bool _atAlterPlayerHPEvent;

	/// <summary>
	/// Snapshot state: _backFromRestore is set only by Load, and once set the handlers trust
	/// _validFromRestore instead of calling _isValidDelegate.
	/// </summary>
	bool _saveSkillValidOnActivated;
	bool _backFromRestore;
	bool _validFromRestore;

	public SO_HealEachTurn(float healValue, bool isHealAtStartProcessPlayerRoundEvent = false, bool isMultiplier = false,bool atAlterPlayerHPEvent = false, bool saveSkillValidOnActivated = false)
	{
		_healValue = healValue;
		_isHealAtStartProcessPlayerRoundEvent = isHealAtStartProcessPlayerRoundEvent;
		_isMultiplier = isMultiplier;
		_atAlterPlayerHPEvent = atAlterPlayerHPEvent;

		_saveSkillValidOnActivated = saveSkillValidOnActivated;
	}

	public SO_HealEachTurn(float baseHealValue, FloatInterface floatInterface, float healRate,  bool isHealAtStartProcessPlayerRoundEvent = false, bool isMultiplier = false, bool atAlterPlayerHPEvent = false, bool saveSkillValidOnActivated = false)
	{
		_healValue = baseHealValue;
		_floatInterface = floatInterface;
		_healRate = healRate;
		_isHealAtStartProcessPlayerRoundEvent = isHealAtStartProcessPlayerRoundEvent;
		_isMultiplier = isMultiplier;
		_atAlterPlayerHPEvent = atAlterPlayerHPEvent;

		_saveSkillValidOnActivated = saveSkillValidOnActivated;
	}

	OBDEZA.MFloatParam _e_healValue = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_healRate = new OBDEZA.MFloatParam();
	private float _healValue {
		get {
			return _e_healValue.Value;
		}
		set {
			_e_healValue.Value = value;
		}
	}
	private float _healRate {
		get {
			return _e_healRate.Value;
		}
		set {
			_e_healRate.Value = value;
		}
	}
	
	private float HealValue {
		get {
			// Base plus bonus: base 100, an interface value of 5 and a rate of 20 give 200;
			// without an interface it is the base alone.
			return _healValue + (_floatInterface == null ? 0 : _floatInterface.Value * _healRate);
		}
	}
	
	protected override void _Activate()
	{
		if (_floatInterface != null) {
			_floatInterface.Activate(null);
		}

		if (_atAlterPlayerHPEvent) {
			SkillInstance.startProcessPlayerRoundEvent += AlterToPlayerDamage4Event;
		} else {
			if (_isHealAtStartProcessPlayerRoundEvent)
			{
				SkillInstance.startProcessPlayerRoundEvent += StartProcessEnemyRoundFunc;
			}
			else
			{
				SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyRoundFunc;
			}
		}

		// Not sampled while restoring, so in that case the snapshot comes from Load.
		if (_saveSkillValidOnActivated && !RestoreGameplay.isRestoring) {
			_validFromRestore = _isValidDelegate();
		}
	}

	public void AlterToPlayerDamage4Event(){
		if (_saveSkillValidOnActivated && _backFromRestore) {
			if (!_validFromRestore) {
				return;	
			}
		} else {
			if (_isValidDelegate () == false) {
				return;
			}
		}
		
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_recoverHP));
		
		float healValue = HealValue;
		
		// In multiplier mode HealValue is a factor on the caster's recovery, so recovery 300 times
		// 1.5 heals 450; with no caster the heal is 0.
		if (_isMultiplier)
		{
			healValue = 0f;
			if (_caster!=null)
			{
				healValue = _caster.mData.mRecover*HealValue;
			}
		}

		// Coop splits the heal evenly, so 450 among 3 players gives 150 each; the count check
		// keeps a zero count from dividing.
		if (Game.runtimeData.isCoopMode && CoopModeController.instance.playerCount > 0) { 
			healValue/=CoopModeController.instance.playerCount;
		}
		Labyrinth.playerHealingDisplayHandler.GetHeal(healValue);
	}
	
	protected override void _DeActivate()
	{
		if (_floatInterface != null) {
			_floatInterface.DeActivate();
		}

		// Removes the handler from all three events whatever the flags chose, since removing a
		// handler that is not attached does nothing.
		SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessEnemyRoundFunc;
		SkillInstance.startProcessPlayerRoundEvent -= AlterToPlayerDamage4Event;
	}
	
	private void StartProcessEnemyRoundFunc()
	{
		if (_saveSkillValidOnActivated && _backFromRestore) {
			if (!_validFromRestore) {
				return;	
			}
		} else {
			if (_isValidDelegate () == false) {
				return;
			}
		}
		
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_recoverHP));
		
		float healValue = HealValue;
		
		if (_isMultiplier)
		{
			healValue = 0;
			if (_caster!=null)
			{
				healValue = _caster.mData.mRecover*HealValue;
			}
		}

		if (Game.runtimeData.isCoopMode && CoopModeController.instance.playerCount > 0) { 
			healValue/=CoopModeController.instance.playerCount;
		}
		Labyrinth.playerHealingDisplayHandler.GetHeal(healValue);
		// Animates the HP bar to the post-heal fraction with a floor of 0.01: 500 HP plus a 100
		// heal at 1000 max gives 0.6.
		Labyrinth.newHPBar.ChangeTo( ((PlayerData.mCurrentHP+healValue)/PlayerData.mMaxHP) < 0.01f ? 0.01f : (PlayerData.mCurrentHP+healValue)/PlayerData.mMaxHP,0.4f);
	}
	
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// Uses exactly one save slot, 1 for valid and 0 otherwise, so Load must read the same slot
		// in the same order.
		saveArray [saveArrayCounter++] = (_validFromRestore==true?1:0);
	}
	public override void Load (int[] saveArray, ref int saveArrayCounter)
	{
		_validFromRestore = saveArray[saveArrayCounter++] == 1 ? true : false;
		_backFromRestore = true;
	}
}
