/*
 * Buffs the caster's ability by a multiplier that grows at the end of each round in which the
 * caster attacked, up to a cap, and can take a share of the player's max HP each round. Turning on
 * applies an SO_IncreaseAbility at the start percent and subscribes to the attack and end-of-round
 * events. After each move the outcome is replaced by one at the new percent, and the face hint
 * turns red once the cap is reached. Turning off removes the outcome and resets the percent and
 * the cap flag.
 */
using UnityEngine;

public class HurtSelfIncreaseSelfAttackOnOff : OnOffActiveSkill{
	public SkillOutcome extraSkillOutcome;

	private OBDEZA.MFloatParam mCurrentDamagePercent = new OBDEZA.MFloatParam (0);
	private OBDEZA.MFloatParam mIncreaseRate = new OBDEZA.MFloatParam (0);
	private OBDEZA.MFloatParam mStartDamagePercent = new OBDEZA.MFloatParam (0);
	private OBDEZA.MFloatParam mMaxDamagePercent = new OBDEZA.MFloatParam (0);
	private OBDEZA.MFloatParam mHurtPercent = new OBDEZA.MFloatParam (0);

	private SkillOutcome increaseAttributeSO;
	/// <summary>
	/// True while the current percent equals the cap; turns the caster's face hint red in
	/// SetFaceHint.
	/// </summary>
	private bool haveReachedMaxPercent = false;

	private float currentDamagePercent{ get { return mCurrentDamagePercent.Value; } set { mCurrentDamagePercent.Value = value; } }
	private float increaseRate{ get { return mIncreaseRate.Value; } set { mIncreaseRate.Value = value; } }
	private float startDamagePercent{ get { return mStartDamagePercent.Value; } set { mStartDamagePercent.Value = value; } }
	private float maxDamagePercent{ get { return mMaxDamagePercent.Value; } set { mMaxDamagePercent.Value = value; } }
	private float hurtPercent{ get { return mHurtPercent.Value; } set { mHurtPercent.Value = value; } }

	private bool _checkedGetRuntimeInfo = false;
	private bool isActivated = false;
	private PlayerMonsterInstance caster;

	/// <summary>
	/// Without an icon, ICON078 is used.
	/// </summary>
	public HurtSelfIncreaseSelfAttackOnOff(float startDamagePercent, float maxDamagePercent, float increaseRate, float hurtPercent = 0, IconIndex icon = IconIndex.NONE, SkillOutcome extraSOCalledEachTurn = null) : base(PlayerMonsterGetType.WHOLE_TEAM, null){
		onOffASGroup = OnOffASGroup.HurtSelfIncreaseSelfAttackOnOff;
		activeSkillType = ActiveSkillType.BUFF;

		onIconIndex = (icon == IconIndex.NONE) ? IconIndex.ICON078 : icon;

		this.startDamagePercent = startDamagePercent;
		this.maxDamagePercent = maxDamagePercent;
		this.increaseRate = increaseRate;
		this.hurtPercent = hurtPercent;
		this.extraSkillOutcome = extraSOCalledEachTurn;
		SetRuntimeInfoType(SkillInstance.RuntimeInfoType.CURRENT_MULTIPLIER);
	}

	protected override void ActivateToOn (PlayerMonsterInstance playerMonster){
		caster = playerMonster;
		currentDamagePercent = startDamagePercent;
		// The outcome is kept so it can be deactivated before it is replaced or when the skill
		// turns off.
		increaseAttributeSO = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, currentDamagePercent);
		increaseAttributeSO.Activate(null, caster);
		isActivated = true;
		SkillInstance.performPlayerAttack3Event += SetFaceHint;
		SkillInstance.beforeEndWholeRoundEvent += EndWholeRound_IncreaseAttack;
	}

	protected override void ActivateToOff(){
		increaseAttributeSO.DeActivate();
		increaseAttributeSO = null;
		currentDamagePercent = startDamagePercent;
		haveReachedMaxPercent = false;
		isActivated = false;
		if(extraSkillOutcome != null){
			extraSkillOutcome.DeActivate();
		}
		SkillInstance.performPlayerAttack3Event -= SetFaceHint;
		SkillInstance.beforeEndWholeRoundEvent -= EndWholeRound_IncreaseAttack;
	}

	private void SetFaceHint(){
		if(caster.mData.mAimPower > 0){
			SkillInstance.DisplayPlayerFaceHint(caster);
			if(haveReachedMaxPercent){
				SkillInstance.SetPlayerFaceHintColor(caster, new Color(1, 0, 0));
			}
		}
	}

	/// <summary>
	/// Runs only after the player moved. Example with start 1.0, rate 0.5 and cap 2.0: rounds with
	/// an attack give 1.5, 2.0, 2.0. The HP change passed on is the max HP times hurtPercent,
	/// negated, for example 1000 × 0.05 = 50.
	/// </summary>
	private void EndWholeRound_IncreaseAttack(){
		if(Puzzle.protectedData.haveMoved){
			if(extraSkillOutcome != null){
				extraSkillOutcome.Activate();
			}
			if(hurtPercent > 0){
				Labyrinth.instance.MinusPlayerHP(-PlayerData.mMaxHP * hurtPercent, true, false);
			}
			SkillInstance.UnDisplayPlayerFaceHint(caster);
			if(caster.HadAttack()){
				currentDamagePercent = Mathf.Min(currentDamagePercent + increaseRate, maxDamagePercent);
				// The old outcome is deactivated before the new one is activated, so the two
				// bonuses are not applied together.
				increaseAttributeSO.DeActivate();
				
				increaseAttributeSO = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, currentDamagePercent);
				increaseAttributeSO.Activate(null, caster);
				if(currentDamagePercent == maxDamagePercent){
					haveReachedMaxPercent = true;
				}else{
					haveReachedMaxPercent = false;
				}
			}
		}
	}

	/// <summary>
	/// Whole numbers get ".0" appended, so 2 becomes "2.0" while 1.5 stays "1.5"; when off, the
	/// result is "1.0".
	/// </summary>
	public override string GetRuntimeInfo(){
		if(isActivated){
			float f = currentDamagePercent;
			if(f % 1 == 0f)
				return f.ToString() + ".0";
			else
				return f.ToString();
		}else{
			return "1.0";
		}
	}


		/// <summary>
		/// The percent is stored as truncated hundredths, so 1.57 becomes 157 and any finer digits
		/// are lost.
		/// </summary>
		public override void _Save(int[] _intArray, ref int _intArrayCounter){
			_intArray[_intArrayCounter ++] = (int) (currentDamagePercent * 100);
			_intArray[_intArrayCounter ++] = haveReachedMaxPercent ? 1 : 0;
		}

		/// <summary>
		/// Needs the skill to be on already, since increaseAttributeSO and caster are used; the
		/// outcome is rebuilt at the loaded percent.
		/// </summary>
		public override void _Load(int[] _intArray, ref int _intArrayCounter){

			currentDamagePercent = _intArray[_intArrayCounter++]/100f;
			haveReachedMaxPercent = _intArray[_intArrayCounter++] == 1 ? true : false;

			increaseAttributeSO.DeActivate();
			increaseAttributeSO = null;
			increaseAttributeSO = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, currentDamagePercent);
			increaseAttributeSO.Activate(null, caster);
		}


}
