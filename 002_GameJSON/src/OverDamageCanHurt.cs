/*
 * A boss attribute that ignores hits on its enemy that are weaker than _targetDamage by setting
 * them to zero. It shows an ice flower field that fades in when any player has aim power, breaks
 * on a hit at or above the threshold, and fades out and resets at round end.
 */
using UnityEngine; 

public class OverDamageCanHurt : NewEnemyAttribute {

	public IceFlowerField iceFlowerField; 

	OBDEZA.MIntParam _e_targetDamage = new OBDEZA.MIntParam(); 
	int _targetDamage{
		get{
			return _e_targetDamage.Value; 
		}
		set{
			_e_targetDamage.Value = value; 
		}
	}

	public OverDamageCanHurt(int targetDamage){
		_targetDamage = targetDamage; 
	}

	override protected void _Activate(){
		_enemyInstance.DisplayBossIcon(IconIndex.ICON087);
		GameObject go = Instantiate(Resources.Load("OverDamageCanHurt/IceFlowerFieldEffect"),_enemyInstance.monsterFaceT.position,Quaternion.Euler(_enemyInstance.myT.eulerAngles)) as GameObject; 
		// Scale is a quarter of heightPortion but never above 1.
		float s = _enemyInstance.mData.heightPortion/4; 
		if(s > 1){
			s = 1f; 
		}
		go.transform.localScale = new Vector3(s,s,s); 
		iceFlowerField = go.GetComponent<IceFlowerField>(); 
		iceFlowerField.Init();
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction; 
		SkillInstance.performPlayerAttackEvent += ShowEffect; 
		SkillInstance.endWholeRoundEvent += FadeOutEffect; 
	}

	override protected void _DeActivate(){
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction; 
		SkillInstance.performPlayerAttackEvent -= ShowEffect; 
		SkillInstance.endWholeRoundEvent -= FadeOutEffect; 
	}

	void _theFunction(PlayerMonsterInstance attacker,ref float damage, ref float oldDamage, int element,EnemyInstance enemyInstance,bool isTesting = false,int attackType = -1){
		if(_enemyInstance == null){
			DeActivate(); 
			return; 
		}

		if(enemyInstance == _enemyInstance){
			// With a target of 5000, a 4999 hit becomes 0 and a 5000 hit passes and breaks the
			// field. Hits where both damage and oldDamage are at most 1 are left unchanged.
			if(_targetDamage > damage){
				if(damage > 1 || oldDamage > 1){
					oldDamage = damage = 0; 
					// This one-shot handler lets the zeroed damage stay zero; it removes itself
					// after its first call.
					SkillInstance.alterToEnemyDamageCanZeroEvent += CanZeroFunc; 
				}
			}else{
				if(!isTesting){
					iceFlowerField.Break(); 
				}
			}
		}
	}

	void ShowEffect(){
		foreach(PlayerMonsterInstance pmI in Labyrinth.LevelPlayerMonster){
			// The field fades in once if at least one player monster has aim power above 0.
			if(pmI.mData.mAimPower > 0){
				iceFlowerField.FadeIn(); 
				break; 
			}
		}
	}

	void FadeOutEffect(){
		iceFlowerField.FadeOut(); 
		iceFlowerField.Reset(); 
	}

	void CanZeroFunc(ref bool canZero){
		canZero = true; 
		SkillInstance.alterToEnemyDamageCanZeroEvent -= CanZeroFunc; 
	}

}
