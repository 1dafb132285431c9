/*
 * A whole-team on/off skill: switching on activates a combo-count condition and an
 * ability-increase outcome, both built from the constructor's combo, attack and recover values,
 * and hooks deHP to every player attack. While the condition holds, each attack pulls the healing
 * display back by half the gap between its aim and off values. Both off paths run
 * commonDeactivate, which undoes the outcome, the condition and the hook. ActivateToOff also
 * releases managed attribute changes keyed by this skill, while ActivateToOffAction first applies
 * the gem-change skill to the monster stored at switch-on.
 */
using UnityEngine;
using OBDEZA;

public class ComboAttackOnOffAs : OnOffActiveSkill {

	MFloatParam _e_increaseAttackPercent = new MFloatParam();
	float _increaseAttackPercent{
		get{
			return _e_increaseAttackPercent.Value;
		}
		set{
			_e_increaseAttackPercent.Value = value;
		}
	}
	ActiveSkill _activeSkill;
	ModifyDefenceAttackRecoverAS nda = new ModifyDefenceAttackRecoverAS(0.75f,0.75f,1.25f);
	float _recoverPercent;
	int _combo;
	int _attack;
	SkillCondition _condition;
	SkillOutcome _outCome;
	PlayerMonsterInstance _playerMonster;
	float healValue;
	float initEatHeartHealValue;
	ChangeGemElementActiveSkillParent changeGem = new ChangeElementGemMayReActive(new int[]{1,2,3,4,5,6},new int[]{1,1,1,1,1,0},6,8,8,new int[]{},false,null,true);
	public ComboAttackOnOffAs(int combo = 0, bool _canOffAnyTime = false, int attack = 0,float recoverPercent = 1.0f) : base(PlayerMonsterGetType.WHOLE_TEAM, null) {
		_combo = combo;
		canOffAnyTime = _canOffAnyTime;
		onIconIndex = IconIndex.ICON240;
		_recoverPercent = recoverPercent;
		_attack = attack;
		activeSkillType = 1;
		onOffASGroup = OnOffActiveSkill.OnOffASGroup.ComboAttackOnOffAs;
		_condition = new SC_NumComboAte(combo,true,true,false,true,false,true,SC_NumComboAte.DisplayHintColor.NORMAL);
		_outCome = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM,null,attack,recoverPercent,1f);
	}

	public override bool CheckCanUse(){
		return true;
	}
	
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		_playerMonster = playerMonster;
		if(_activeSkill != null)_activeSkill.Activate(playerMonster);
		_condition.Activate(playerMonster);
		_outCome.Activate(_condition,playerMonster,false);
		// This must be paired with the removal in commonDeactivate; otherwise deHP keeps running
		// after switch-off and a later switch-on adds a second handler.
		SkillInstance.performPlayerAttackEvent += deHP;
	}
	
	void commonDeactivate(){
		_outCome.DeActivate();
		_condition.DeActivate();
		SkillInstance.performPlayerAttackEvent -= deHP;
	}
	
	protected override void ActivateToOff() {
		PlayerData.managedAttributeChange.DeActivate(this);
		commonDeactivate();
	}

	/// <summary>
	/// This relies on _playerMonster, which ActivateToOn sets; before any switch-on it is null.
	/// </summary>
	protected override void ActivateToOffAction(){
		changeGem.Activate(_playerMonster);
		commonDeactivate();
	}

	void deHP(){
		if(_condition.IsValid()){
			// Example: aim 100 and off 60 give 20, so GetHeal(-20) follows; when aim does not
			// exceed off, nothing changes.
			float offHeal = (Labyrinth.playerHealingDisplayHandler.aimDisplay - Labyrinth.playerHealingDisplayHandler.offDisplay) / 2f;
			Debug.Log(offHeal);
			if(offHeal >0){
				Debug.Log(-offHeal);
				Labyrinth.playerHealingDisplayHandler.GetHeal(-offHeal,false,false);
			}
		}
	}
	
	void ActivateToOnDelegate(){
		OBDEZA.MFloatParam [] recoverFloat = new OBDEZA.MFloatParam[Labyrinth.LevelPlayerMonster.Count];
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++){
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(-recoverFloat[i].Value, this);
			Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(recoverFloat[i].Value * _increaseAttackPercent, this);
		}
	}
	
	void ActivateToOffDelegate(){
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++){
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _recoverPercent;
		}
	}
}
