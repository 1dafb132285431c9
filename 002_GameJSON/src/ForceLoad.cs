/*
 * Restores enemy effects from free-save records at load time. Load walks a fixed list of two save
 * IDs and fetches each ID's records through RestoreGameplay.GetFreeSaveDatas. It skips IDs that
 * return null and sends every record to that ID's handler. The bomb-gem handler finds the
 * attribute, partly reactivates it and keeps the outer attribute in forceLoadedEnemyAttribute. The
 * other handler reactivates a WillNotDisappearTrait from its record.
 */
using System.Collections.Generic;

public class ForceLoad  {
	/// <summary>
	/// Load only appends to this static list, and nothing in this class clears it.
	/// </summary>
	public static List<EnemyAttribute> forceLoadedEnemyAttribute=new List<EnemyAttribute>();
	
	private static UniqueFreeSaveID[] forceLoadID=new UniqueFreeSaveID[]{
		UniqueFreeSaveID.BombGemV2EA
		,UniqueFreeSaveID.SO_BossCannotDie
	};
	
	public static void Load(){
		for(int i=0;i<forceLoadID.Length;i++){
			int[][] saveDatas=RestoreGameplay.GetFreeSaveDatas(forceLoadID[i]);
			if(saveDatas!=null){
				switch(forceLoadID[i]){
					case UniqueFreeSaveID.BombGemV2EA:
						for(int j=0;j<saveDatas.Length;j++){
							BombGemV2EA(saveDatas[j]);
						}
						break;
					case UniqueFreeSaveID.SO_BossCannotDie:
						for(int j=0;j<saveDatas.Length;j++){
							SO_BossCannotDie(saveDatas[j]);
						}
						break;
				}
			}
		}
	}
	
	private static void BombGemV2EA(int[] saveData){
		// saveData[0] is the id passed to SkillInit, and the whole record later goes to
		// PartialActivate.
		EnemyAttribute enemyAttribute=EnemyAttribute.SkillInit(saveData[0]);
		BombGemV2EA bombGemV2EA=enemyAttribute as BombGemV2EA;
		// When the attribute is not itself a BombGemV2EA, the search goes into a
		// MultiEnemyAttributeEA's members, including ChangeRoundByRoundEA members within it, or
		// into a ChangeRoundByRoundEA's array. The first match wins.
		if(bombGemV2EA==null){
			if(enemyAttribute is MultiEnemyAttributeEA){
				MultiEnemyAttributeEA multiEnemyAttributeEA=(MultiEnemyAttributeEA)(enemyAttribute);
				for(int i=0;i<multiEnemyAttributeEA._enemyAttributes.Length;i++){
					if(multiEnemyAttributeEA._enemyAttributes[i] is BombGemV2EA){
						bombGemV2EA=(BombGemV2EA)multiEnemyAttributeEA._enemyAttributes[i];
						break;
					}else if(multiEnemyAttributeEA._enemyAttributes[i] is ChangeRoundByRoundEA){
						EnemyAttribute[] enemyAttributeArray=((ChangeRoundByRoundEA)(multiEnemyAttributeEA._enemyAttributes[i]))._enemyAttributeArray;
						for(int ii=0;ii<enemyAttributeArray.Length;ii++){
							if(enemyAttributeArray[ii] is BombGemV2EA){
								bombGemV2EA=(BombGemV2EA)enemyAttributeArray[ii];
								break;
							}
						}
						if(bombGemV2EA!=null){
							break;
						}
					}
				}
			}else if(enemyAttribute is ChangeRoundByRoundEA){
				EnemyAttribute[] enemyAttributeArray=((ChangeRoundByRoundEA)(enemyAttribute))._enemyAttributeArray;
				for(int i=0;i<enemyAttributeArray.Length;i++){
					if(enemyAttributeArray[i] is BombGemV2EA){
						bombGemV2EA=(BombGemV2EA)enemyAttributeArray[i];
						break;
					}
				}
			}
		}
		bombGemV2EA.PartialActivate(saveData);
		// The outer attribute is stored, not the inner one that was activated.
		forceLoadedEnemyAttribute.Add(enemyAttribute);
	}
	private static void SO_BossCannotDie(int[] saveData){
		new WillNotDisappearTrait().partialActivate(saveData);
	}
}
