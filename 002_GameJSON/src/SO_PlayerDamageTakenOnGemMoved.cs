/*
 * Damages the player each time a gem is moved while active, with a sound and a blood burst on the
 * moved gem. The amount is fixed or a fraction of max HP, with an optional survival cap and an
 * optional SkillCondition gate. A red effect on the HP bar is created at activation and destroyed
 * two seconds after deactivation or after gameplay exits. If a hit takes HP to zero or below, the
 * puzzle timer is ended and all damage displays are finished.
 */
using UnityEngine;

public class SO_PlayerDamageTakenOnGemMoved : SkillOutcome 
{
	private readonly bool _isAbsoluteValue;
	private readonly bool _isContinuous;
	private readonly bool _isCanSurvive;
	private SkillCondition _conditionToGiveDamage;

	public GameObject BloodEffect;
	public GameObject HpBarRedEffectPrefab;
	public GameObject HpBarRedEffectInstance;
	
	OBDEZA.MFloatParam _e_theValue = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_minusPlayerHP = new OBDEZA.MFloatParam();

	public SO_PlayerDamageTakenOnGemMoved(float theValue, bool isAbsoluteValue = true, bool isContinuous = false, bool isCanSurvive = false, SkillCondition conditionToGiveDamage = null)
	{
		_theValue = theValue;
		_isAbsoluteValue = isAbsoluteValue;
		_isContinuous = isContinuous;
		_isCanSurvive = isCanSurvive;
		_conditionToGiveDamage = conditionToGiveDamage;

		// Prefabs load once per instance; the Instantiate call in _Activate depends on
		// HpBarRedEffectPrefab having loaded.
		BloodEffect = Resources.Load("EnemyPartBreakEffect/BodyBloodBrustSmall") as GameObject;
		HpBarRedEffectPrefab = Resources.Load("BossPoisonHPEffectRED") as GameObject;
	}
	
	#region save part 
	private float _theValue
	{
		get
		{
			return _e_theValue.Value;
		}
		set{
			_e_theValue.Value = value;}
	}
	
	private float _minusPlayerHP
	{
		get
		{
			return _e_minusPlayerHP.Value;
		}
		set{
			_e_minusPlayerHP.Value = value;}
	}
	#endregion

	protected override void _Activate()
	{
		if (_conditionToGiveDamage != null) {
			_conditionToGiveDamage.Activate(_caster);
		}
		// Placed at the recover effect's x and y but 0.1 in front of the HP bar in z, then
		// parented to the bar so it moves with it.
		HpBarRedEffectInstance = Instantiate (HpBarRedEffectPrefab, new Vector3 (Labyrinth.instance.HPRecoverEffect.transform.position.x, Labyrinth.instance.HPRecoverEffect.transform.position.y, Labyrinth.newHPBarT.position.z - 0.1f), Quaternion.identity) as GameObject;
		HpBarRedEffectInstance.transform.parent = Labyrinth.newHPBarT;
		SkillInstance.exitGameplayEvent += DestroyEffect;
		SkillInstance.movingGemEvent += MoveGemFunc;
	}

	/// <summary>
	/// Lets the red effect be removed when gameplay exits even if this outcome is never
	/// deactivated; skipEnd is left as it is.
	/// </summary>
	void DestroyEffect(ref bool skipEnd){
		if (HpBarRedEffectInstance != null) {
			Destroy (HpBarRedEffectInstance, 2);
		}
	}

	protected override void _DeActivate()
	{
		if (_conditionToGiveDamage != null) {
			_conditionToGiveDamage.DeActivate();
		}
		if (HpBarRedEffectInstance != null) {
			Destroy (HpBarRedEffectInstance, 2);
		}
		SkillInstance.exitGameplayEvent -= DestroyEffect;
		SkillInstance.movingGemEvent -= MoveGemFunc;
	}
	
	private void MoveGemFunc(int xIndex, int yIndex,ref bool instantStop)
	{
		if (_isContinuous)
		{
			GiveDamage(xIndex, yIndex);
		}
		else
		{
                // A one-shot instance deactivates after the first move, even when the condition
                // blocked the damage.
                GiveDamage(xIndex, yIndex);
                DeActivate();
		}
	}
	
	private void GiveDamage(int xIndex, int yIndex)
	{
		if (_conditionToGiveDamage != null && !_conditionToGiveDamage.IsValid()) {
			return;
		}

		if (_isAbsoluteValue)
		{
			_minusPlayerHP = _theValue;
		}
		else
		{
			_minusPlayerHP = _theValue * PlayerData.mMaxHP;
		}

		if (_isCanSurvive)
		{
			float hp = PlayerData.mCurrentHP;
			if (Mathf.Abs(Mathf.Floor(_minusPlayerHP)) >= Mathf.Floor(hp))
			{
				// With less than 2 HP, floor(hp) is 1 and the amount becomes 0, so the check below
				// skips the hit entirely.
				_minusPlayerHP = -(Mathf.Floor(hp) - 1);
			}
		}
		
		if (_minusPlayerHP != 0)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_petrify));
			// Gems are indexed row by row on a board six wide, so x 2 and y 3 gives slot 20; the
			// blood burst is destroyed after two seconds.
			Destroy (Instantiate (BloodEffect, Puzzle.protectedInstance.puzzleGems [xIndex + yIndex * 6].myT.position + new Vector3 (0, 0, 0) - new Vector3 (0, 0, 1f), Quaternion.identity) as GameObject, 2);
			SkillInstance.alterPlayerHPEvent += alterPlayerHPFunc;
                Labyrinth.instance.MinusPlayerHP(_minusPlayerHP, false);
			SkillInstance.alterPlayerHPEvent -= alterPlayerHPFunc;
			
			if (PlayerData.mCurrentHP <= 0)
			{
				// Once HP has run out, the timer is pushed below zero and all pending damage
				// displays are ended.
				Puzzle.timeBar.timeLeft = -1;
				Labyrinth.playerDamageDisplayHandler.EndAllDamage();
			}
		}
	}
	
	private void alterPlayerHPFunc(ref float magnitude, bool forceHeal = false)
	{
		magnitude = _minusPlayerHP;
	}

	public float GetTheValue(){
		return _theValue;
	}

	public bool GetIsAbsoluteValue(){
		return _isAbsoluteValue;
	}

	public bool GetIsContinuous(){
		return _isContinuous;
	}

	public bool GetIsCanSurvive(){
		return _isCanSurvive;
	}
}
