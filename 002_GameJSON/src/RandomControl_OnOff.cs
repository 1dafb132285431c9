/*
 * While on, each entry into a battle zone may arm a trigger and disable the GUI buttons, with
 * probability _chance and only when RestoreGameplay.useNewEnemy is set. When an enemy then
 * appears, the buttons are re-enabled and a DelayEnemyAttackRound_AS lasting _noOfTurns turns is
 * activated for the caster, if it can be used.
 */
using UnityEngine;
using OBDEZA;

public class RandomControl_OnOff : OnOffActiveSkill {
	readonly float _chance;
	readonly int _noOfTurns;
	
	bool _isCanTrigger;
	
	ActiveSkill _controlSkill;
	private PlayerMonsterInstance _playerMonsterInstance;
	
	public RandomControl_OnOff(int id,float chance, int noOfTurns, 
		IconIndex onSkillIconIndex=IconIndex.NONE,IconIndex controlSkillIconIndex=IconIndex.NONE) 
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
			
		_chance=chance;
		_noOfTurns = noOfTurns;
		onOffASGroup=OnOffASGroup.RandomControl;
		onIconIndex = onSkillIconIndex;
		
		activeSkillType = 1; 

		// Built once at construction and reused for every trigger.
		_controlSkill = new DelayEnemyAttackRound_AS(0,_noOfTurns,strRefIndex:826,iconIndex:controlSkillIconIndex);
	}

	
	#region ON/OFF skill
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		_playerMonsterInstance=playerMonster;
		SkillInstance.enterBattleZoneEvent+=EnterBattleZoneFunc;
		SkillInstance.enemyAppearedEvent+=EnemyAppearedFunc;
	}

	protected override void ActivateToOff() {
		SkillInstance.enterBattleZoneEvent-=EnterBattleZoneFunc;
		SkillInstance.enemyAppearedEvent-=EnemyAppearedFunc;
	}
	
	#endregion
	
	#region random cond
	void EnterBattleZoneFunc() {
		// Triggers when the roll is below the chance, so a higher chance value makes triggering
		// more likely.
		if (RestoreGameplay.useNewEnemy && RandLib.Range(0.0f, 1.0f,4)<_chance) {
			_isCanTrigger = true;
			
			GUILibObject.DisableGUIButton();
		}
	}

	void EnemyAppearedFunc() {
		if (_isCanTrigger) {
			GUILibObject.EnableGUIButton();

			if (_controlSkill.CheckCanUse()) {
				_controlSkill.Activate(_playerMonsterInstance);
			}
		}
		
		// Cleared on every appearance, armed or not, so one successful roll affects only the next
		// enemy appearance.
		_isCanTrigger = false;
	}
	#endregion

}
