/*
 * Attack skill that plays a staged effect sequence and then damages all enemies, optionally
 * spending a share of the player's current HP. Activate stores the caster and either runs
 * ActualActivate at once or hooks it to the before-end-of-round event. ActualActivate resets the
 * spent HP, resolves the element and damage percent, and starts DamagetoEnemy, which charges HP,
 * hits all enemies _attackTime times, and saves the game. Numeric settings live in OBDEZA
 * parameter wrappers behind properties. The damage type picks the base: spent HP, caster attack,
 * current HP times the spend percent, or each enemy's current HP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine;
using G = Gem;

public class UseHPToDamageSkill_V3 : ActiveSkill
{

	bool _considerDefence;
	bool _ignoreElement;
	float _consumeHPPercent { get { return _e_consumeHPPercent.Value; } set { _e_consumeHPPercent.Value = value; } }
	OBDEZA.MFloatParam _e_consumeHPPercent = new OBDEZA.MFloatParam();
	int _damageType { get { return _e_damageType.Value; } set { _e_damageType.Value = value; } }
	OBDEZA.MIntParam _e_damageType = new OBDEZA.MIntParam();
	int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
	int _attackTime { get { return _e_attackTime.Value; } set { _e_attackTime.Value = value; } }
	OBDEZA.MIntParam _e_attackTime = new OBDEZA.MIntParam();
	float _consumeHP { get { return _e_consumeHP.Value; } set { _e_consumeHP.Value = value; } }
	OBDEZA.MFloatParam _e_consumeHP = new OBDEZA.MFloatParam();
	GameObject lightBall;
	FloatInterface _overrideDamagePercent;
	float _damagePercent;
	PlayerMonsterInstance _caster;
	int _activateTime;

	/// <summary>
	/// An element of -1 stands for the caster's element; it is resolved on the first cast and then
	/// kept in _element for later casts.
	/// </summary>
	public UseHPToDamageSkill_V3(int element, float consumeHPPercent, FloatInterface overrideDamagePercent, int damageType = 0, bool considerDefence = true, bool ignoreElement = false, int attackTime = 1, int activateTime = 0)
	{

		isAttackSkill = true;

		this._element = element;

		_overrideDamagePercent = overrideDamagePercent;

		_considerDefence = considerDefence;

		this._consumeHPPercent = consumeHPPercent;

		this._ignoreElement = ignoreElement;
					
		this._damageType = damageType;

		this._attackTime = attackTime;

		this._activateTime = activateTime;
	}

	public override bool CheckCanUse()
	{
		// A negative percent spends no HP, so the skill is always usable; otherwise the player
		// needs at least 2 current HP.
		if(this._consumeHPPercent < 0){
			return true;
		}

		if(PlayerData.mCurrentHP < 2){
			return false;
		}  

		return true;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{	
		_caster = playerMonster;
		// activateTime 0 attacks at once; activateTime 1 schedules the attack for the end of the
		// whole round; any other value sets the caster and does nothing else.
		switch(_activateTime){
		case 0:
			ActualActivate();
			break;
		case 1:
			SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
			break;
		}
	}

	void BeforeEndWholeRoundFunc()
	{
		ActualActivate();
	}

	void ActualActivate()
	{
		GUILibObject.DisableGUIButton();

		// Reset so damage type 3 counts only the HP spent by this cast.
		_consumeHP = 0;

		if(this._element == -1){
			this._element = _caster.mData.mElement;
		}
		// The damage percent is read at each cast, so a value that follows the team is current.
		if(_overrideDamagePercent != null){
			_overrideDamagePercent.Activate(_caster);
			// Without an override, _damagePercent keeps its earlier value, which starts at 0.
			_damagePercent = _overrideDamagePercent.Value;
			_overrideDamagePercent.DeActivate();
		}
		lightBall = UnityEngine.Object.Instantiate(Resources.Load ("LaserBean/LiftBall"), Labyrinth.newHPBar.decor_Sprite.transform.position, Quaternion.identity) as GameObject; 
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useHPToDamageSkill),true,false);
		CoroutineControl.instance.StartCoroutine(DamagetoEnemy(_caster));   
	}

	IEnumerator DamagetoEnemy(PlayerMonsterInstance playerMonster)
	{
		// Timeline: 0.3 s then recolour the ball, 0.25 s then the circle, 0.6 s then the burst and
		// HP charge, then the hits.
		yield return new WaitForSeconds(0.3f);

		// Element 2 gets its own colour and the _Fire prefabs; every other element uses the
		// default ones.
		if(_element==2){
			lightBall.GetComponent<ParticleSystem>().startColor=new Color32(255,113,70,255);
		}else{
			lightBall.GetComponent<ParticleSystem>().startColor=new Color32(91,170,255,255);
		}


		yield return new WaitForSeconds(0.25f);
			
		GameObject mahojin = null;
		if(_element == 2){
			mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin_Fire"
                    ), BriviriaParticleBank.instance.EffectPos_T.position, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject; 

		}else{
			mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin"
                    ), BriviriaParticleBank.instance.EffectPos_T.position, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject; 

		}
		mahojin.transform.Translate(0,0.3f,0.75f);	

		yield return new WaitForSeconds(0.6f);
		if(_element==2){
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"), Labyrinth.newHPBar.decor_Sprite.transform.position+new Vector3(0,0,-10), Quaternion.identity) as GameObject,0.6f);
		}else{
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb"), Labyrinth.newHPBar.decor_Sprite.transform.position+new Vector3(0,0,-10), Quaternion.identity) as GameObject,0.6f);
		}
		UnityEngine.Object.Destroy(lightBall,0.05f);

		// Example: percent 0.5 with 1000 current HP stores _consumeHP 500 and passes -500 to
		// MinusPlayerHP.
		if(_consumeHPPercent >= 0){
			this._consumeHP = _consumeHPPercent * PlayerData.mCurrentHP;
			Labyrinth.instance.MinusPlayerHP(-_consumeHPPercent * PlayerData.mCurrentHP, false, false);
		}

		// attack

		GameObject bomb = null;

		// AddBlock and RemoveBlock bracket the whole hit loop.
		SkillInstance.AddBlock(this);
        	        for(int j=0;j<_attackTime;j++)
                	{
				if(_element==2){
					bomb = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"
                    ), BriviriaParticleBank.instance.EffectPos_T.position, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject; 
				}else{
					bomb = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup"
                    ), BriviriaParticleBank.instance.EffectPos_T.position, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject; 
				}
				bomb.transform.Translate(0,0.3f,0.15f);
		                UnityEngine.Object.Destroy (bomb, 1.95f);

				if(_damageType == 3)
				{
					// Type 3: base is the HP just spent, e.g. 500 spent × percent 2 = 1000 per
					// hit; the seventh argument is true only on the last hit.
					SkillInstance.lab.DamageAllEnemy(_consumeHP * _damagePercent, this._element, playerMonster, _considerDefence, false, _ignoreElement, j==_attackTime-1 ? true : false, 8);
				}else if(_damageType == 1)
				{
					// Type 1: base is the caster's attack, e.g. attack 800 × percent 1.5 = 1200.
					SkillInstance.lab.DamageAllEnemy(_damagePercent * playerMonster.mData.mAttack, this._element, playerMonster,_considerDefence,  false, _ignoreElement, j==_attackTime-1 ? true : false, 8);
				}
				else if(_damageType == 0)
				{
					// Type 0 reads PlayerData.mCurrentHP after the charge above, times percent and
					// spend share, e.g. 400 × 2 × 0.5 = 400.
					SkillInstance.lab.DamageAllEnemy(_damagePercent * PlayerData.mCurrentHP * _consumeHPPercent, this._element, playerMonster, _considerDefence, false, _ignoreElement, j==_attackTime-1 ? true : false, 8);
				}else{
					// Every other type gives each enemy current HP × percent, e.g. 3000 × 0.1 =
					// 300, and hooks _ChangeHurtHP for just this call.
					float[] damage = new float[Labyrinth.BattleZoneEnemy.Count];
					for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++){
						damage[i] = Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP * _damagePercent;
					}
					SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;
					SkillInstance.lab.DamageAllEnemy(damage, this._element, playerMonster, _considerDefence, false, _ignoreElement, j==_attackTime-1 ? true : false, 8);
					SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
				}
			
                	AudioController.sfx.Play(Sound1.instance.bigAttackEffect[playerMonster.mData.mElement],true,false);
			// With more than one hit, each hit, including the last, is followed by a 0.5 s wait.
			if(_attackTime > 1)
                        	yield return new WaitForSeconds(0.5f);
                }
		SkillInstance.RemoveBlock(this);    
		mahojin.GetComponent<UseHpAttack_1>().StopEffect();
		UnityEngine.Object.Destroy(mahojin, 0.5f);
		GUILibObject.EnableGUIButton();

		// The game is saved after the GUI buttons are re-enabled.
		RestoreGameplay.SaveGame(false);
	}                  

	void _ChangeHurtHP (PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		if (this._damageType == 2) {
			// For type 2, both ref values are set to the enemy's current HP × percent, replacing
			// what the after-defence step produced.
			damage = oldDamage = enemyInstance.mData.mCurrentHP * _damagePercent;
		}
	}
}
