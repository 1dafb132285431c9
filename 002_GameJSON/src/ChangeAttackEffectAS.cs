/*
 * Swaps the attack effect property of a selected set of player monsters for one override, and puts
 * each monster's previous property back at the end of the first whole round in which a move was
 * made. Activate picks the monsters, plays a ready sound when the override is a Reigan effect,
 * applies the override and subscribes the restore handler; the handler undoes the swap and
 * unsubscribes. Save writes an activated flag and the caster's array index. Load reads them back
 * and calls Activate with that caster, so the monsters and their previous properties are taken
 * again at load time.
 */
using System.Xml.XPath;
using UnityEngine;
using G = Gem;
using OBDEZA;

public class ChangeAttackEffectAS : ActiveSkill {

	PlayerMonsterGetType _type;
	int[] _args;
	MonsterEffectProperty _overrideProperty;
	PlayerMonsterInstance[] avaiblePlayerMonsterInstance;
	MonsterEffectProperty[] playerOriProperty;

	bool _activated;
	PlayerMonsterInstance _caster;
	public ChangeAttackEffectAS(PlayerMonsterGetType type, int[] args, MonsterEffectProperty overrideProperty){
		_type = type;
		_args = args;
		_overrideProperty = overrideProperty;
	}

	

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		avaiblePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonster);
		if(avaiblePlayerMonsterInstance != null && avaiblePlayerMonsterInstance.Length > 0){
			// Entry i holds monster i's property from before the override, so the restore loop can
			// match them by index.
			playerOriProperty = new MonsterEffectProperty[avaiblePlayerMonsterInstance.Length];
			switch(_overrideProperty.GetAttackEffectType()){
				case MonsterAttackEffectType.Reigan:
					AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_ready),true,false);
					break;
			}
			for(int i = 0; i < avaiblePlayerMonsterInstance.Length; i++){
				playerOriProperty[i] = avaiblePlayerMonsterInstance[i].GetMonsterEffectProperty();
				avaiblePlayerMonsterInstance[i].OverrideEffectProperty(_overrideProperty);
			}
			SkillInstance.endWholeRoundEvent += this.EndWholeRoundEvent;
			_activated = true;
			_caster = playerMonster;
		}
		
	}
	void EndWholeRoundEvent()
	{
		// A round without a move keeps the override and the subscription, so the restore waits for
		// the first round with haveMoved.
		if(Puzzle.protectedData.haveMoved && avaiblePlayerMonsterInstance != null && avaiblePlayerMonsterInstance.Length > 0){
			for(int i = 0; i < avaiblePlayerMonsterInstance.Length; i++){
				avaiblePlayerMonsterInstance[i].OverrideEffectProperty(playerOriProperty[i]);
			}
			SkillInstance.endWholeRoundEvent -= this.EndWholeRoundEvent;
			_activated = false;
		}
	}

	

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Layout: one flag slot, then, only while active, one slot with the caster's index or -1;
		// Load reads the same slots in the same order.
		saveArray[saveArrayCounter++] = _activated ? 1 : 0;
		if(_activated){
			if(_caster != null){
				saveArray[saveArrayCounter++] = _caster.arrayIndex;
			}else{
				saveArray[saveArrayCounter++] = -1;
			}
		}	
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		this._activated = saveArray[saveArrayCounter++] == 1;
		if(_activated){
			int i = saveArray[saveArrayCounter++];
			if(i != -1){
				_caster = Labyrinth.LevelPlayerMonster[i];
				this.Activate(_caster);
			}
				
		}
	}
}
